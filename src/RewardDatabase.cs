/*
 * Holds reward tuning data set in the inspector: global exp and coin parameters, one reward entry
 * per cat grade, and user exp parameters. These are exposed through read-only accessors. The
 * IDatabase hooks are empty, so nothing is loaded, reset or saved at runtime, and the values are
 * only read.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardDatabase : IDatabase<RewardDatabase>
{
    // =========================================================================
    // Inspector Fields
    // =========================================================================
    [SerializeField]
    private RewardProperty Property;

    /// <summary>
    /// Looked up by CatGrade; reading a grade that has no entry through the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    [SerializeField]
    private Dictionary<CatGrade, CatRewardInfo> Cats;

    [SerializeField]
    private UserExpInfo User;

    // =========================================================================
    // Public properties
    // =========================================================================
    public RewardProperty property { get { return Property; } }

    public Dictionary<CatGrade, CatRewardInfo> cats { get { return Cats; } }

    /// <summary>
    /// UserExpInfo is a struct, so this getter hands back a copy; changing its fields does not
    /// change the stored inspector value.
    /// </summary>
    public UserExpInfo user { get { return User; } }

    // =========================================================================
    // IDatabase members
    // =========================================================================
    public override void ResetDatabase() { }

    /// <summary>
    /// There is no runtime state to set up, reset or persist; all three hooks leave the inspector
    /// data untouched.
    /// </summary>
    public override void Initialize() { }

    public override void UpdateDatabase() { }

    // =========================================================================
    // Public struct
    // =========================================================================
    [System.Serializable]
    public struct CatRewardInfo
    {
        public float expRatio;
        public float coinRatio;
        public float animationTime;
        public int rewardMin;
        public int rewardMax;
        public float animationTimeRatio;    // 보상 애니메이션 시간에 영향을 주는 비율값
        public float rewardRatio;           // 고양이가 등급에 따라 보유한 최종 보상량 배율
    }

    [System.Serializable]
    public struct RewardProperty
    {
        public int defaultExp;
        public int defaultCoin;
        public float expParam1;
        public float expParam2;
        public float incCoinParam1;
        public float incCoinParam2;
    }

    [System.Serializable]
    public struct UserExpInfo
    {
        public int defaultExp;
        public float param1;
        public float param2;
    }
}
