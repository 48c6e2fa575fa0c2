/*
 * Marks whether something happens before or after a reference point.
 */
using UnityEngine;

namespace VelvoMex
{
    public enum BeforeAfter
    {
        Before,
        After
    }
    

}
