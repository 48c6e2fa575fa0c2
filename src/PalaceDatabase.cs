/*
 * Stores gacha tuning data and draws gacha rewards. Each GachaKind has a price and cooldown entry,
 * a table of group weights, and a list of rewards tagged with a group. Initialize must run once
 * before any draw, because it registers the weight tables and groups each reward list by its
 * Group. A draw first picks a group by walking the weights against one random value, then picks
 * one reward from that group's list. Nothing here is persisted.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using VelvoMex;

public class PalaceDatabase : IDatabase<PalaceDatabase>
{
    /// <summary>
    /// Cnt counts the real kinds. Initialize registers tables only for the four kinds above it.
    /// </summary>
    public enum GachaKind
    {
        [Tooltip("광고 가챠")]
        Adgacha,
        [Tooltip("젤리 가챠(인테리어)")]
        Jellygacha_Interior,
        [Tooltip("젤리 가챠(토템)")]
        Jellygacha_Totem,
        [Tooltip("젤리 가챠(랜덤박스)")]
        Jellygacha_Random,
        [Tooltip("종류 카운트")]
        Cnt
    }

    /// <summary>
    /// Per-kind tuning read through GetGachaInfo: the cooldown as a float and the price as a
    /// double.
    /// </summary>
    [Serializable]
    public struct GachaInfo
    {
        public GachaKind key;
        public float cooldownTime;
        public double price;
    }
    
    /// <summary>
    /// GetGachaInfo uses the indexer, so a kind with no entry here throws KeyNotFoundException.
    /// </summary>
    [SerializeField]
    private Dictionary<GachaKind, GachaInfo> Gacha_Info = new Dictionary<GachaKind, GachaInfo>();

    // <Group, Probability
    [SerializeField]
    private Dictionary<string, float> Adgacha_Probability = new Dictionary<string, float>();
    /// <summary>
    /// Each value is one slice of the random range. Slices are consumed in the dictionary's
    /// enumeration order, and the keys must match the Group values of the rewards.
    /// </summary>
    [SerializeField]
    private Dictionary<string, float> Jellygacha_Interior_Probability = new Dictionary<string, float>();
    [SerializeField]
    private Dictionary<string, float> Jellygacha_Totem_Probability = new Dictionary<string, float>();
    [SerializeField]
    private Dictionary<string, float> Jellygacha_Random_Probability = new Dictionary<string, float>();

    /// <summary>
    /// Group ties a reward to a weight entry. A reward whose Group has no weight entry is grouped
    /// at load but is never drawn.
    /// </summary>
    [Serializable]
    public struct GachaRewardInfo
    {
        public ItemKind itemKind;
        public string itemKey;
        public int rewardCount;

        public string Group;
    }

    [SerializeField]
    private List<GachaRewardInfo> Adgacha_Rewards = new List<GachaRewardInfo>();
    [SerializeField]
    private List<GachaRewardInfo> Jellygacha_Interior_Rewards = new List<GachaRewardInfo>();
    [SerializeField]
    private List<GachaRewardInfo> Jellygacha_Totem_Rewards = new List<GachaRewardInfo>();
    [SerializeField]
    private List<GachaRewardInfo> Jellygacha_Random_Rewards = new List<GachaRewardInfo>();

    /// <summary>
    /// Dictionary.Add throws ArgumentException for an existing key, so a second call fails. The
    /// weight dictionaries are registered by reference, which means later edits to the serialized
    /// fields show up in draws.
    /// </summary>
    public override void Initialize()
    {
        gachaProbabilityTable.Add(GachaKind.Adgacha, Adgacha_Probability);
        gachaProbabilityTable.Add(GachaKind.Jellygacha_Interior, Jellygacha_Interior_Probability);
        gachaProbabilityTable.Add(GachaKind.Jellygacha_Totem, Jellygacha_Totem_Probability);
        gachaProbabilityTable.Add(GachaKind.Jellygacha_Random, Jellygacha_Random_Probability);

        gachaRewardInfoTable.Add(GachaKind.Adgacha, new Dictionary<string, List<GachaRewardInfo>>());
        gachaRewardInfoTable.Add(GachaKind.Jellygacha_Interior, new Dictionary<string, List<GachaRewardInfo>>());
        gachaRewardInfoTable.Add(GachaKind.Jellygacha_Totem, new Dictionary<string, List<GachaRewardInfo>>());
        gachaRewardInfoTable.Add(GachaKind.Jellygacha_Random, new Dictionary<string, List<GachaRewardInfo>>());

        // The four loops are the same: each reward lands in the list for its Group, and a list is
        // created the first time its Group appears.
        foreach (GachaRewardInfo reward in Adgacha_Rewards)
        {
            Dictionary<string, List<GachaRewardInfo>> rewardFromGachaKind = gachaRewardInfoTable[GachaKind.Adgacha];

            if (!rewardFromGachaKind.ContainsKey(reward.Group))
                rewardFromGachaKind.Add(reward.Group, new List<GachaRewardInfo>());

            rewardFromGachaKind[reward.Group].Add(reward);
        }
        foreach (GachaRewardInfo reward in Jellygacha_Interior_Rewards)
        {
            Dictionary<string, List<GachaRewardInfo>> rewardFromGachaKind = gachaRewardInfoTable[GachaKind.Jellygacha_Interior];

            if(!rewardFromGachaKind.ContainsKey(reward.Group))
                rewardFromGachaKind.Add(reward.Group, new List<GachaRewardInfo>());

            rewardFromGachaKind[reward.Group].Add(reward);
        }
        foreach (GachaRewardInfo reward in Jellygacha_Totem_Rewards)
        {
            Dictionary<string, List<GachaRewardInfo>> rewardFromGachaKind = gachaRewardInfoTable[GachaKind.Jellygacha_Totem];

            if (!rewardFromGachaKind.ContainsKey(reward.Group))
                rewardFromGachaKind.Add(reward.Group, new List<GachaRewardInfo>());

            rewardFromGachaKind[reward.Group].Add(reward);
        }
        foreach (GachaRewardInfo reward in Jellygacha_Random_Rewards)
        {
            Dictionary<string, List<GachaRewardInfo>> rewardFromGachaKind = gachaRewardInfoTable[GachaKind.Jellygacha_Random];

            if(!rewardFromGachaKind.ContainsKey(reward.Group))
                rewardFromGachaKind.Add(reward.Group, new List<GachaRewardInfo>());

            rewardFromGachaKind[reward.Group].Add(reward);
        }
    }

    /// <summary>
    /// There is no player state to reset or save.
    /// </summary>
    public override void ResetDatabase() { }
    public override void UpdateDatabase() { }

    public GachaInfo GetGachaInfo(GachaKind gachaKind)
    {
        return Gacha_Info[gachaKind];
    }

    /// <summary>
    /// Rolls a group, then rolls a reward inside that group, logging each stage. Initialize must
    /// have run, or the table lookups throw.
    /// </summary>
    public GachaRewardInfo GetRandomGachaRewardInfo(GachaKind gachaKind)
    {
        float rand = UnityEngine.Random.value;

        Debug.LogFormat("Randomizing Gacha. GachaKind - {0}, Rand Value - {1}", gachaKind.ToString(), rand.ToString());

        //생각해보니 밑의 포문이 0 이나 1.0에서 뻑나서 같은 방식으로 rand 가 생성 되도록 다시 뽑는다.
        while (rand <= 0)   rand = UnityEngine.Random.value;

        string group = null;
        // Weights of A 0.2, B 0.5 and C 0.3 with a roll of 0.65 give 0.65 ≥ 0.2, which leaves
        // 0.45. Then 0.45 < 0.5, so B is picked.
        foreach (KeyValuePair<string, float> pair in gachaProbabilityTable[gachaKind])
        {
            if (rand < pair.Value) 
            {
                group = pair.Key;
                break;
            }
            rand -= pair.Value;
        }

        // If the roll still exceeds the remaining weights, for example because the weights sum
        // below 1, no group matches and an error is logged.
        if(group == null)
            Debug.LogErrorFormat("가챠 그룹 못찾음!!! : Kind - {0}", gachaKind.ToString());

        Debug.LogFormat("Randomizing Gacha.. GachaKind - {0}, Group - {1}", gachaKind.ToString(), group.ToString());

        GachaRewardInfo? reward = null;

        if(!gachaRewardInfoTable[gachaKind].ContainsKey(group))
            Debug.LogError(group);

        // The chosen group's reward list supplies one entry through its Random() extension.
        reward = gachaRewardInfoTable[gachaKind][group].Random();

        if(!reward.HasValue)
            Debug.LogErrorFormat("가챠 못찾음!!! : Kind - {0}, Group - {1}", gachaKind.ToString(), group.ToString());

        Debug.LogFormat("가챠!! : Kind - {0}, Group - {1}, ItemKind - {2}, ItemKey - {3}",
            JUtility.ColorString(gachaKind.ToString(), JLogger.green),
            JUtility.ColorString(group.ToString(), JLogger.green),
            JUtility.ColorString(reward.Value.itemKind.ToString(), JLogger.green),
            JUtility.ColorString(reward.Value.itemKey, JLogger.green));

        return reward.Value;
    }

    /// <summary>
    /// Both tables are filled only by Initialize. The first holds kind → group → weight, and the
    /// second holds kind → group → rewards.
    /// </summary>
    private Dictionary<GachaKind, Dictionary<string, float>> gachaProbabilityTable = new Dictionary<GachaKind, Dictionary<string, float>>();
    private Dictionary<GachaKind, Dictionary<string, List<GachaRewardInfo>>> gachaRewardInfoTable = new Dictionary<GachaKind, Dictionary<string, List<GachaRewardInfo>>>();
}
