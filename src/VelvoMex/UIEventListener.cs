using UnityEngine;

namespace VelvoMex
{
    /// <summary>
    /// The framework's UI event listener component. MeowAlert names it in an alias and uses
    /// none of it.
    /// </summary>
    public class UIEventListener : MonoBehaviour
    {
    }
}
