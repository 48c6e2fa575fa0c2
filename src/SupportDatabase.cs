/*
 * Holds support box and ad tuning read from the inspector. It passes the next support box time and
 * the next ad time for each AdKind straight through to Meow.Network.DataStore. The database keeps
 * no copy of these times, so each get reads the data store and each set writes it directly. The
 * IDatabase hooks are empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SupportDatabase : IDatabase<SupportDatabase>
{
    // =========================================================================
    // Inspector Fields
    // =========================================================================
    [SerializeField]
    private SupportProperty Property;

    /// <summary>
    /// Support box entries are keyed by string, and each entry also carries its own key field.
    /// </summary>
    [SerializeField]
    private Dictionary<string, SupportInfo> SupportBox;

    // =========================================================================
    // Public properties
    // =========================================================================

    public SupportProperty property { get { return Property; } }
    public Dictionary<string, SupportInfo> supportBoxes { get { return SupportBox; } }

    // =========================================================================
    // IDatabase members
    // =========================================================================
    public override void ResetDatabase() { }

    public override void Initialize() { }

    public override void UpdateDatabase() { }
    
    /// <summary>
    /// The support box time is passed as a float, while the ad times below use a DateTime per
    /// AdKind, so the two are stored in different forms.
    /// </summary>
    public float GetNextSupportBoxTime() { return Meow.Network.DataStore.GetNextSupportBoxTime(); }
    public void SetNextSupportBoxTime(float time) { Meow.Network.DataStore.SetNextSupportBoxTime(time); }

    public DateTime GetNextAdTime(AdKind kind) { return Meow.Network.DataStore.GetNextAdTime(kind); }
    public void SetNextAdTime(AdKind kind, DateTime time) { Meow.Network.DataStore.SetNextAdTime(kind, time); }

    [System.Serializable]
    public struct AdInfo
    {
        public string key;
        public float adRewardRatio;
    }

    public struct RewardInfo
    {
        public double coin;
        public double medal;
        public double snackDmg;
        public double snackCatnip;
        public double snackCoin;
        public double snackExp;
        public double snackNoHitDmg;
        public double snackResearchTime;
        public double fertilizer;


    }

    [System.Serializable]
    public struct SupportInfo
    {
        public string key;
        public ItemKind itemKind;
        public string[] unlockKeys;
        public float adRewardRatio;
        public float probability;
    }

    [System.Serializable]
    public struct SupportProperty
    {
        /// <summary>
        /// These are the lower and upper bounds of the support box period; this class only stores
        /// them and applies neither.
        /// </summary>
        public float supportBoxPeriodMin;
        public float supportBoxPeriodMax;
        public float supportBoxAdRewardCycle;

        public float fuelAdRewardCycle;

        public float jellyAdRewardCycle;
        public float jellyAdReward;

        public float fortuneAdRewardCycle;
        public float coinRewardRatio;
    }
}
