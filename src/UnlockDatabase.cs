/*
 * Tracks which unlock keys the player has earned. The unlock definitions come from the inspector,
 * while the earned keys live in an UnlockRecord read from and written to Meow.Network.DataStore.
 * Initialize must run before any query, because it loads the record and builds the hash set that
 * IsUnlockKey reads. TryProcessUnlock adds new keys to both the record list and the set, then
 * notifies listeners with each key's definition. UpdateDatabase saves the record when the
 * inherited update flag is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UnlockDatabase : IDatabase<UnlockDatabase>
{
    // =========================================================================
    // Inspector members
    // =========================================================================
    [SerializeField]
    private Dictionary<string, UnlockInfo> Unlock;

    // =========================================================================
    // Private members
    // =========================================================================
    private UnityAction<string, UnlockInfo> onUnlock;
    [NonSerialized]
    public UnlockRecord record;
    /// <summary>
    /// Mirrors record.unlockKeys for constant-time lookups; UnlockKey adds to both so they stay in
    /// step, and this set is built only in Initialize.
    /// </summary>
    private HashSet<string> hashSet;

    // =========================================================================
    // Public properties
    // =========================================================================
    public Dictionary<string, UnlockInfo> unlockInfo { get { return Unlock; } }

    // =========================================================================
    // IDatabase members
    // =========================================================================
    public override void ResetDatabase()
    {
        record = UnlockRecord.Create(null);
        Meow.Network.DataStore.SetUnlockRecord(record);
    }

    public override void Initialize()
    {
        record = Meow.Network.DataStore.GetUnlockRecord();
        hashSet = new HashSet<string>(record.unlockKeys);
    }

    public override void UpdateDatabase()
    {
        if (isUpdated)
            Meow.Network.DataStore.SetUnlockRecord(record);
    }

    /// <summary>
    /// The strings are discarded; reading Name and Explain runs the string-table lookup for each
    /// entry whose message type is not String.
    /// </summary>
    public override void CheckDatabase()
    {
        foreach (var info in unlockInfo.Values)
        {
            string str;
            str = info.Name;
            str = info.Explain;
        }
    }

    public void AddUnlockEvent(UnityAction<string, UnlockInfo> onUnlock)
    {
        if (this.onUnlock == null)
            this.onUnlock = onUnlock;
        else
            this.onUnlock += onUnlock;
    }

    public void RemoveUnlockEvent(UnityAction<string, UnlockInfo> onUnlock)
    {
        this.onUnlock -= onUnlock;
    }

    /// <summary>
    /// A null array means no requirement and returns true, as does an empty one. Otherwise it stops
    /// at the first locked key, so with only "a" unlocked, {"a", "b"} returns false at "b".
    /// </summary>
    public bool IsUnlockKeys(string[] keys)
    {
        if (keys == null)
            return true;

        for (int i = 0; i < keys.Length; ++i)
        {
            if (!IsUnlockKey(keys[i]))
                return false;
        }

        return true;
    }

    public bool IsUnlockKey(string key) { return hashSet.Contains(key); }

    /// <summary>
    /// Appends without checking for an existing key. When a listener is registered, a key missing
    /// from the Unlock dictionary makes unlockInfo[key] throw after the key has already been
    /// recorded.
    /// </summary>
    private void UnlockKey(string key)
    {
        record.unlockKeys.Add(key);
        hashSet.Add(key);

        if (onUnlock != null)
            onUnlock(key, unlockInfo[key]);
    }

    private void UnlockKeys(string[] keys)
    {
        for (int i = 0; i < keys.Length; ++i)
            UnlockKey(keys[i]);
    }

    /// <summary>
    /// Null input is ignored and already unlocked keys are skipped. Since each unlock enters the
    /// set at once, a key repeated in the array, as in {"x", "x"}, is unlocked and announced only
    /// once.
    /// </summary>
    public void TryProcessUnlock(string[] checkKeys)
    {
        if (checkKeys == null)
            return;

        for (int i = 0; i < checkKeys.Length; ++i)
        {
            if (IsUnlockKey(checkKeys[i]))
                continue;

            UnlockKey(checkKeys[i]);
        }
    }

    // =========================================================================
    // Public structures
    // =========================================================================
    [Serializable]
    public struct UnlockInfo
    {
        // =====================================================================
        // Inspector members
        // =====================================================================
        [SerializeField]
        private string name;

        [SerializeField]
        private string explain;

        public string[] checkKeys;

        public UnlockMessage unlockMessage;

        public string unlockMessageValue;

        // =====================================================================
        // Public properties
        // =====================================================================
        public string Name
        {
            get
            {
                // With UnlockMessage.String the field holds display text; any other value treats
                // it as a string-table key.
                if (unlockMessage == UnlockMessage.String)
                    return name;

                return StringTableManager.inst.GetCurrentLanguageString(name);
            }
        }

        public string Explain
        {
            get
            {
                if (unlockMessage == UnlockMessage.String)
                    return explain;

                if (string.IsNullOrEmpty(explain))
                    return string.Empty;

                return StringTableManager.inst.GetCurrentLanguageString(explain);
            }
        }

        // =====================================================================
        // Public methods
        // =====================================================================
        public string GetGuideKey()
        {
            // Returns the first check key that GuideDatabase reports as a guide key, or an empty
            // string when none matches.
            for (int i = 0; i < checkKeys.Length; ++i)
            {
                if (IDatabase<GuideDatabase>.inst.IsGuideKey(checkKeys[i]))
                    return checkKeys[i];
            }

            return string.Empty;
        }
    }
}
