using System;
using VelvoMex;
using UnityEngine;

public static class RewardKinds
{
    public static readonly string[] values;
    static RewardKinds()
    {
        // These are enum names turned into strings, so renaming an enum member changes the saved
        // or looked-up reward key.
        values = new string[]
         {
            MoneyKind.coin.ToString(),
            MoneyKind.fur.ToString(),
            MoneyKind.medal.ToString(),
            SnackKind.Snack_Dmg.ToString(),
            SnackKind.Snack_Coin.ToString(),
            SnackKind.Snack_Exp.ToString(),
            SnackKind.Snack_NoHitDmg.ToString(),
            SnackKind.Snack_ResearchTime.ToString(),
            SnackKind.Snack_Catnip.ToString()
         };
    }
}

/// <summary>
/// 야영지정보에 대한 구조체
/// </summary>
[Serializable]
public struct CampData
{
    public string interiorKey; // 배치에 대한 키값
    public FunnyCatData[] cats; // 배치된 캣들의 키값
    public double floccus; // 플로까치

    /// <summary>
    /// floccus is stored as a double but passed in as an int.
    /// </summary>
    public CampData(string interiorKey, int floccus, params FunnyCatData[] data)
    {
        this.interiorKey = interiorKey;
        this.floccus = floccus;
        cats = data;
    }
}

/// <summary>
/// 희귀고양이 정보에 대한 구조체
/// </summary>
[Serializable]
public struct RareCatData
{
	public string catName;
	public int rank;
	public long expirationTicks;
	public BuffKind buffKind;
	public long remainElapsedTicks;

	public RareCatData(string catName, int rank, long expirationTicks, BuffKind buff = default, long remainElapsedTicks = 0)
	{
		this.catName = catName;
		this.rank = rank;
		this.expirationTicks = expirationTicks;
		this.buffKind = buff;
		this.remainElapsedTicks = remainElapsedTicks;
	}
}

[Serializable]
public struct BossCatData
{
	public string key;
	public long startTicks;
	public long expirationTicks;
	public BossCatData(string key, long startTicks, long expirationTicks)
	{
		this.key = key;
		this.startTicks = startTicks;
		this.expirationTicks = expirationTicks;
	}
}

/// <summary>
/// 야영지 뱃지 정보에 대한 구조체
/// </summary>
[Serializable]
public struct CampTotemData
{
    public int id;
    public string key;

    public CampTotemData(int id, string key)
    {
        this.id = id;
        this.key = key;
    }
}

/// <summary>
/// 야영 고양이의 정보에 대한 구조체
/// </summary>
[Serializable]
public struct FunnyCatData
{
    public string catKey; //고양이의 key
    public long startTicks; //시작 시간.
    public long prevTicks; //이전 시간.
    public long aniTicks; //애니메이션 시간.
    public long remainTicks; //남은 시간.
    public int areaLevel; // 현재 레벨
    public float remainFloccus; // 남아있는 양.
    public int totalRewardFloccus; // 최대 보상량.
    /// <summary>
    /// The flag is stored as an int rather than a bool.
    /// </summary>
    public int isRewarded; //보상을 받았는지?
    public double bonusRatio; // 보너스 비율

    public FunnyCatData(string catKey, int areaLevel, float remainFloccus, int totalRewardFloccus, long starTicks,
        long aniTicks, long prevTicks, long remainTicks, int isRewarded, double bonusRatio)
    {
        this.catKey = catKey;
        this.areaLevel = areaLevel;
        this.remainFloccus = remainFloccus;
        this.totalRewardFloccus = totalRewardFloccus;
        // The parameter is spelled starTicks, with no d, and this sets the field startTicks.
        startTicks = starTicks;
        this.aniTicks = aniTicks;
        this.prevTicks = prevTicks;
        this.remainTicks = remainTicks;
        this.isRewarded = isRewarded;
        this.bonusRatio = bonusRatio;
    }
}

/// <summary>
/// C#버전 UnityEngine.RangeInt
/// </summary>
[Serializable]
public struct RangeInt
{
    public RangeInt(int min, int max)
    {
        this.min = min;
        this.max = max;
    }

    /// <summary>
    /// 최소 값
    /// </summary>
    public int min;
    /// <summary>
    /// 최대 값
    /// </summary>
	public int max;
    /// <summary>
    /// 랜덤 값 생성.
    /// </summary>
    public int random { get { return UnityEngine.Random.Range(min, max); } }

    /// <summary>
    /// 같음 판단.
    /// </summary>
    public static bool operator == (RangeInt c1, RangeInt c2)
    {
        return c1.min == c2.min && c1.max == c2.max;
    }
    /// <summary>
    /// 다름 판단.
    /// </summary>
    public static bool operator != (RangeInt c1, RangeInt c2)
    {
        return !(c1 == c2);
    }
    
    /// <summary>
    /// Equals and GetHashCode use the default value-type behaviour, which also compares min and max
    /// field by field.
    /// </summary>
    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override string ToString()
    {
        return min + "," + max;
    }
}
