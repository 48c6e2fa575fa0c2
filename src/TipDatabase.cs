/*
 * Stores tip texts as string-table keys in three groups: a default array and two string-keyed
 * dictionaries for situations and buffs, plus the tip cycle timings. TipInfo resolves a key to the
 * current language through StringTableManager only when a text is requested, so a language change
 * shows on the next read. CheckDatabase walks every key of every group once to run those lookups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TipDatabase : IDatabase<TipDatabase>
{
    // =========================================================================
    // Inspector members
    // =========================================================================
    [SerializeField]
    private TipProperty Property;

    [SerializeField]
    private TipInfo[] Default;

    [SerializeField]
    private Dictionary<string, TipInfo> Situation;

    [SerializeField]
    private Dictionary<string, TipInfo> Buff;

    // =========================================================================
    // Public properties
    // =========================================================================
    public TipProperty property { get { return Property; } }
    public TipInfo[] defaultTip { get { return Default; } }
    public Dictionary<string, TipInfo> situationTip { get { return Situation; } }
    public Dictionary<string, TipInfo> buffTip { get { return Buff; } }

    // =========================================================================
    // IDatabase members
    // =========================================================================
    public override void Initialize() { }

    public override void ResetDatabase() { }

    public override void UpdateDatabase() { }

    /// <summary>
    /// Each GetText result is stored and thrown away; the assignments only force every key to be
    /// looked up, so each lookup runs once here rather than first at display time.
    /// </summary>
    public override void CheckDatabase()
    {
        string checkString;

        for (int i = 0; i < defaultTip.Length; ++i)
        {
            for (int j = 0; j < defaultTip[i].count; ++j)
                checkString = defaultTip[i].GetText(j);
        }

        foreach (var info in situationTip.Values)
        {
            for (int i = 0; i < info.count; ++i)
                checkString = info.GetText(i);
        }

        foreach (var info in buffTip.Values)
        {
            for (int i = 0; i < info.count; ++i)
                checkString = info.GetText(i);
        }
    }

    // =========================================================================
    // Public struct
    // =========================================================================
    [Serializable]
    public struct TipInfo
    {
        [SerializeField]
        private string[] text;

        // =====================================================================
        // Public properties
        // =====================================================================
        public int count { get { return text.Length; } }

        /// <summary>
        /// The int overload of Random.Range excludes its maximum, so with three texts the index is
        /// 0, 1 or 2; an empty text array leaves no valid index.
        /// </summary>
        public string randomText { get { return GetText(UnityEngine.Random.Range(0, count)); } }

        /// <summary>
        /// The index must lie from 0 to count - 1; the stored and serialized value is the key, not
        /// the translated text.
        /// </summary>
        public string GetText(int index) { return StringTableManager.inst.GetCurrentLanguageString(text[index]); }
    }

    [Serializable]
    public struct TipProperty
    {
        public float defaultTipCycle;
        public float questTipCycle;
        public float supportBoxTipCycle;
    }
}
