/*
 * Enums for event repetition, trigger phase and update loop; each trailing Cnt equals its member
 * count.
 */
using UnityEngine;
namespace VelvoMex
{
    public enum EventCycle
    {
        Allways,
        Once,
        Cnt
    }

    public enum TriggerEventCycle
    {
        Enter,
        Stay,
        Exit,
        Cnt
    }

    public enum UpdateCycle
    {
        Update,
        LateUpdate,
        FixedUpdate,
        Cnt
    }
}
