using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Read-only tables filled from the inspector; the IDatabase hooks below are empty because nothing
/// here is stored per player or changes at runtime.
/// </summary>
public class RareCatDatabase : IDatabase<RareCatDatabase>
{
    // =========================================================================
    // Inspector properties
    // =========================================================================
    [SerializeField]
    private GlobalProperty Property;

    // 유저가 획득한 외견 희귀 고양이 보상 보너스 정보
    [SerializeField]
    private RewardBonusInfo[] RewardBonus;

    // 외견 희귀 고양이의 기본 능력치 정보
    [SerializeField]
    private Dictionary<string, RareCatPropery> Info;

    // =========================================================================
    // Public properties
    // =========================================================================
    public GlobalProperty property { get { return Property; } }
    /// <summary>
    /// Keyed by rare cat key; callers indexing with a key not in the table get
    /// KeyNotFoundException.
    /// </summary>
    public Dictionary<string, RareCatPropery> info { get { return Info; } }

    // =========================================================================
    // IDatabase members
    // =========================================================================
    public override void Initialize()
    {
        // do nothing!
    }

    public override void ResetDatabase()
    {
        // do nothing!
    }

    public override void UpdateDatabase()
    {
        // do nothing!
    }

    // =========================================================================
    // Public struct
    // =========================================================================
    [System.Serializable]
    public struct GlobalProperty
    {
        /// <summary>
        /// Seconds between checks for whether a rare cat appears.
        /// </summary>
        public float rareCatAppearCheckCycle;   // 품종 고양이 출현 체크 주기
        public float rareCatDisappearTime;      // 출현한 품종 고양이가 사라지는 시간
    }

    /// <summary>
    /// One entry per rare cat; the three buff ratios apply together for rareCatBuffTime while the
    /// cat is present.
    /// </summary>
    [System.Serializable]
    public struct RareCatPropery
    {
        public float buffExpUpRatio;            // 출현한 품종 고양이가 갖는 경험치 증가 버프 배율
        public float buffCoinUpRatio;           // 출현한 품종 고양이가 갖는 코인 증가 버프 배율
        public float buffFurUpRatio;            // 출현한 품종 고양이가 갖는 털 증가 버프 배율

        /// <summary>
        /// Time in seconds between rewards from the egg, not a rate.
        /// </summary>
        public float rewardCycle;               // 알이 보상을 생산하는 주기(초)
        public float rareCatBuffTime;           // 품종 고양이의 버프 활성시간
    }

    /// <summary>
    /// Bonus amounts are double so large idle-game values do not overflow or lose whole units.
    /// </summary>
    [System.Serializable]
    public struct RewardBonusInfo
    {
        public double coin;
        public double fur;
        public double medal;
    }
}
