/*
 * Combines static guide definitions, keyed by guide key, with a per-player GuideRecord loaded from
 * Meow.Network.DataStore. Initialize loads the record, and ResetDatabase stores a freshly created
 * record and reads it back. The record holds the set of opened guides and a single registered
 * guide. RegistGuide and RemoveGuide persist through UpdateDatabase, which saves only while
 * isUpdated is set. OpenedGuide changes only the in-memory record.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Networking;

public class GuideDatabase : IDatabase<GuideDatabase>
{
    #region Serialized Field
    [SerializeField]
    private Dictionary<string, GuideData> Info;
    #endregion

    #region Field
    /// <summary>
    /// Not part of the serialized data; it is filled at runtime from DataStore.
    /// </summary>
    [NonSerialized]
    public GuideRecord record;
    #endregion

    #region Property
    public Dictionary<string, GuideData> info
    {
        get { return Info; }
    }
    #endregion

    #region Struct
    [Serializable]
    public struct GuideData
    {
        public string key;
        public string[] checkKeys;
        public string[] unlockKeys;
        public string[] sprites;

        public string name
        {
            get { return StringTableManager.inst.GetCurrentLanguageString(key); }
        }

        /// <summary>
        /// The number of explain texts equals the number of sprites, and CheckDatabase walks
        /// indices 0 to count - 1.
        /// </summary>
        public int count
        {
            get { return sprites.Length; }
        }
    }
    #endregion

    #region IDatabase Method
    public override void Initialize()
    {
        record = Meow.Network.DataStore.GetGuideRecord();
    }
    public override void ResetDatabase()
    {
        Meow.Network.DataStore.SetGuideRecord(GuideRecord.Create());
        // Reads back from the store after saving, so record holds whatever DataStore returns for
        // the new record.
        record = Meow.Network.DataStore.GetGuideRecord();
    }
    public override void UpdateDatabase()
    {
        // isUpdated comes from the base class; while it is false, changes stay in memory only.
        if (isUpdated)
        {
            Meow.Network.DataStore.SetGuideRecord(record);
        }
    }
    public override void CheckDatabase()
    {
        foreach (var data in info.Values)
        {
            var name = data.name;
            for (int i = 0; i < data.count; i++)
            {
                GetExplainText(data.key, i);
            }
        }
    }
    #endregion

    #region Method
    public bool IsGuideKey(string key)
    {
        return info.ContainsKey(key);
    }

    public bool IsOpenedGuide(string key)
    {
        return record.openedGuide.Contains(key);
    }

    public void OpenedGuide(string key)
    {
        // The check keeps each key at most once in openedGuide.
        if (!IsOpenedGuide(key))
        {
            record.openedGuide.Add(key);
        }
    }

    public string GetExplainText(string key, int index)
    {
        // Explain keys are one-based; for example, key "g" with index 0 reads "g_explain1".
        return StringTableManager.inst.GetCurrentLanguageString($"{key}_explain{index + 1}");
    }

    public void RegistGuide(string key)
    {
        // Only one guide can be registered at a time, so a new key replaces the previous one.
        record.guide = key;

        UpdateDatabase();
    }

    public string GetRegistGuideKey()
    {
        return record.guide;
    }

    public bool IsRegistGuide(string key)
    {
        return record.guide == key;
    }

    public void RemoveGuide()
    {
        // Clearing to null means IsRegistGuide(null) now returns true.
        record.guide = null;

        UpdateDatabase();
    }
    #endregion
}
