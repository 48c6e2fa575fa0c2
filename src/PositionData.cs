/*
 * Stores a single public sorting order value on its GameObject.
 */
using UnityEngine;

public class PositionData : MonoBehaviour
{
    public int sortingOrder;
}
