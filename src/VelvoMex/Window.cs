/*
 * Defines debug switches as single-bit values that combine into one mask, plus shared messages for
 * obsolete members.
 */
using UnityEngine;

namespace VelvoMex
{
    public enum DebugFlags
    {
        LOG_Minor = 0x1,
        LOG_ResourceLoad = 0x2,
        LOG_ResourceCashing = 0x4,
        LOG_CreateObjectPool = 0x8,
        LOG_IncreaseObjectPool = 0x10,
        /// <summary>
        /// Written in decimal from here on but still powers of two: 32 is 0x20, so each flag keeps
        /// its own bit, and LOG_Minor | GUI_FPS is 1025.
        /// </summary>
        LOG_Steam = 32,
        LOG_GoogleAnalytics = 64,
        SOUND_Error = 128,
        HOTKEY_SteamVR_PCInput = 256,
        HOTKEY_Cheat = 512,
        GUI_FPS = 1024,
        GUI_Gizmos = 2048
    }

    public static class DebugMessage
    {
        public const string OBSOLETE_METHOD = "This method is obsolete in this manager class.";
        public const string OBSOLETE_INDEXER = "This indexer is obsolete in this manager class.";
    }
}
