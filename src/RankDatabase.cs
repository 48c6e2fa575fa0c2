/*
 * Holds a serialized array of rank brackets, each with a min/max range and a reward min/max,
 * exposed read-only. Its lifecycle methods do nothing.
 */
using System;
using UnityEngine;

public class RankDatabase : IDatabase<RankDatabase>
{
    [Serializable]
    public struct RankInfo
    {
        public int min;
        public int max;
        public int rewardMin;
        public int rewardMax;
    }

    [SerializeField]
    RankInfo[] Rank;

    public RankInfo[]   rankInfo    { get { return Rank; } }

    public override void ResetDatabase() { }
    public override void Initialize() { }
    public override void UpdateDatabase() { }
}
