/*
 * Keeps the minigame and catnip tuning tables together with one player's catnip record. The tables
 * are read-only properties over serialized fields: reward multipliers, per-rank reward rows,
 * catnip reward ratios, growth target times, product prices, and play and cooldown lengths.
 * Initialize loads the record from Meow.Network.DataStore, and the Get and Set methods change it
 * only in memory. UpdateDatabase writes the record back only while isUpdated is set. Getters
 * return 0 or false for a missing key, and setters insert the key or overwrite it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MiniGameDatabase : IDatabase<MiniGameDatabase>
{
    /// <summary>
    /// Reward multipliers per minigame. Like every table here it stays null until serialized data
    /// fills it.
    /// </summary>
    [SerializeField]
    private Dictionary<MiniGameKind, MinigameReward> RewardInfo = null; 

    /// <summary>
    /// One row per rank, with the rank as the array index. GetMaxRank takes the highest rank from
    /// the array length. This field is exposed as sameCat, Boxcat as sameBox and Puzzle2048 as
    /// puzzle2048.
    /// </summary>
    [SerializeField]
    RewardProbability[] Samecat = null;

    [SerializeField]
    RewardProbability[] Boxcat = null;

    [SerializeField]
    RewardProbability[] Puzzle2048 = null;

    /// <summary>
    /// Catnip reward ratios are keyed by SnackKind here, while the second table below uses plain
    /// string keys.
    /// </summary>
    [SerializeField]
    private Dictionary<SnackKind, CatnipRewardRatio> Catnip = null;

    [SerializeField]
    private Dictionary<string, Catnip2RewardRatio> Catnip2 = null;

    /// <summary>
    /// Target growth time for each flower stage. It is kept as a double, unlike the long tick
    /// values in the record.
    /// </summary>
    [SerializeField]
    private Dictionary<FlowerStep, CatnipTargetTime> CatnipFlowerStep = null;

    [SerializeField]
    private Dictionary<string, CatnipProductPrice> CatnipProductKind = null;

    /// <summary>
    /// Play length and cooldown length per minigame, both stored as long.
    /// </summary>
    [SerializeField]
    private Dictionary<MiniGameKind, MiniGamePlayTime> MiniGameTime = null;

    [Serializable]
    public struct MinigameReward
    {
        public float coinRatio;
        public float fur;
        public float medal;
        public float snack;
    }

    [Serializable]
    public struct RewardProbability
    {
        public float ratio;
        public float score;
        public float coin;
        public float fur;
        public float medal;
        public float snackDmg;
        public float snackCoin;
        public float snackExp;
        public float snackNoHitDmg;
        public float snackResearchTime;
        public float snackCatnip;
    }

    [Serializable]
    public struct CatnipRewardRatio
    {
        public string key;
        public float rewardRatio;
    }

    [Serializable]
    public struct Catnip2RewardRatio
    {
        public string key;
        public float rewardRatio;
    }

    [Serializable]
    public struct CatnipTargetTime
    {
        public string key; 
        public double targetTime;
    }

    [Serializable]
    public struct CatnipProductPrice
    {
        public string key;
        public int count;
        public double price;
    }

    [Serializable]
    public struct MiniGamePlayTime
    {
        public string key;
        public long playTime;
        public long cooldownTime;
    }
    
    /// <summary>
    /// Per-player state that is kept out of the serialized tables. It is null until Initialize or
    /// ResetDatabase runs, and every cooldown and catnip accessor below dereferences it.
    /// </summary>
    [NonSerialized] public CatnipRecord catnipRecord;
    

    public Dictionary<MiniGameKind, MinigameReward> reward    { get { return RewardInfo; } }
    public RewardProbability[] sameCat   { get { return Samecat; } }
    public RewardProbability[] sameBox   { get { return Boxcat; } }
    public RewardProbability[] puzzle2048 { get { return Puzzle2048; } }
    public Dictionary<SnackKind, CatnipRewardRatio> catnipRewardRatio { get { return Catnip; } }
    public Dictionary<string, Catnip2RewardRatio> catnip2RewardRatio { get { return Catnip2; } }
    public Dictionary<FlowerStep, CatnipTargetTime> catnipTargetTime { get { return CatnipFlowerStep; } }
    public Dictionary<string, CatnipProductPrice> catnipProductPrice {  get { return CatnipProductKind; } }
    public Dictionary<MiniGameKind, MiniGamePlayTime> miniGameTime { get { return MiniGameTime; } }
    #region Interface
    /// <summary>
    /// Replaces the record with a freshly created one, then asks UpdateDatabase to store it. The
    /// new record reaches DataStore only if isUpdated is set at that moment.
    /// </summary>
    public override void ResetDatabase()
    {
        catnipRecord = CatnipRecord.Create(null);
        UpdateDatabase();
    }

    public override void Initialize()
    {
        catnipRecord = Meow.Network.DataStore.GetCatnipRecord();
    }

    /// <summary>
    /// Writing is gated on isUpdated, so changes made through the setters stay in memory until this
    /// runs while the flag is true.
    /// </summary>
    public override void UpdateDatabase()
    {
        if (isUpdated)
            Meow.Network.DataStore.SetCatnipRecord(catnipRecord);
    }

    #endregion
    #region Room

    /// <summary>
    /// Returns the highest valid rank index: a table with 5 rows gives 4, and an empty table gives
    /// -1. Kinds without a table return 0.
    /// </summary>
    public int GetMaxRank(MiniGameKind kind)
    {
        switch (kind)
        {
            case MiniGameKind.SameCat:      return sameCat.Length - 1;
            case MiniGameKind.SameBox:      return sameBox.Length - 1;
            case MiniGameKind.Puzzle2048:   return puzzle2048.Length - 1;
            default: return 0;
        }
    }

    /// <summary>
    /// Uses the same string key that SetMinigameCoolDownTime stores under. An unknown key reads as
    /// 0 ticks.
    /// </summary>
    public long GetMinigameCoolDownTime(string key)
    {
        if (catnipRecord.coolDownTicks.ContainsKey(key))
            return (long)catnipRecord.coolDownTicks[key];

        return 0;
    }

    /// <summary>
    /// Does nothing for an unknown key and does not clamp, so 100 ticks minus 150 leaves -50.
    /// </summary>
    public void SubtractMinigameCoolDownTime(string key, long ticks)
    {
        if (catnipRecord.coolDownTicks.ContainsKey(key))
            catnipRecord.coolDownTicks[key] = (long)catnipRecord.coolDownTicks[key] - ticks;
    }

    /// <summary>
    /// Adds the key on first use and overwrites it afterwards, so this is the only way a cooldown
    /// entry is created.
    /// </summary>
    public void SetMinigameCoolDownTime(string kind, long ticks)
    {
        if (catnipRecord.coolDownTicks.ContainsKey(kind))
            catnipRecord.coolDownTicks[kind]  = ticks;
        else             
            catnipRecord.coolDownTicks.Add(kind, ticks);
    }

    #endregion

    #region Catnip
    /// <summary>
    /// The catnip accessors below share one pattern over int-keyed maps in the record. A missing
    /// slot reads as 0 or false, and a set either adds the slot or replaces its value.
    /// </summary>
    public int GetCatnipFlowerpotNumber(int key)
    {
        if (catnipRecord.flowerpotNumber.ContainsKey(key))
            return (int)catnipRecord.flowerpotNumber[key];

        return 0;
    }

    public void SetCatnipFlowerpotNumber(int key, int value)
    {
        if (catnipRecord.flowerpotNumber.ContainsKey(key))
            catnipRecord.flowerpotNumber[key] = value;
        else
            catnipRecord.flowerpotNumber.Add(key, value);
    }

    public int GetCatnipState(int key)
    {
        if (catnipRecord.catnipState.ContainsKey(key))
            return (int)catnipRecord.catnipState[key];

        return 0;
    }

    public void SetCatnipState(int key, int value)
    {
        if (catnipRecord.catnipState.ContainsKey(key))
            catnipRecord.catnipState[key] = value;
        else
            catnipRecord.catnipState.Add(key, value);
    }

    public bool GetCatnipSnackReady(int key)
    {
        if (catnipRecord.catnipSnackReady.ContainsKey(key))
            return (bool)catnipRecord.catnipSnackReady[key];

        return false;
    }

    public void SetCatnipSnackReady(int key, bool value)
    {
        if (catnipRecord.catnipSnackReady.ContainsKey(key))
            catnipRecord.catnipSnackReady[key] = value;
        else
            catnipRecord.catnipSnackReady.Add(key, value);
    }

    /// <summary>
    /// Begin time is read as a long. A slot that was never started reports 0.
    /// </summary>
    public long GetCatnipBeginTime(int key)
    {
        if (catnipRecord.catnipBeginTime.ContainsKey(key))
            return (long)catnipRecord.catnipBeginTime[key];

        return 0;
    }

    public void SetCatnipBeginTime(int key, long value)
    {
        if (catnipRecord.catnipBeginTime.ContainsKey(key))
            catnipRecord.catnipBeginTime[key] = value;
        else
            catnipRecord.catnipBeginTime.Add(key, value);
    }
    /// <summary>
    /// A single flag kept directly on the record, with no per-slot key.
    /// </summary>
    public bool GetCatnipFirstSnack()
    {
        return catnipRecord.firstSnack;
    }
    public void SetCatnipFirstSnack(bool value)
    {
        catnipRecord.firstSnack = value;
    }

    #endregion
}
