/*
 * Holds tuning data for each boss in a typed field, plus a list of sphinx quiz entries. Each type
 * builds on BossInfo's hpRatio and researchRatio arrays and adds arrays for that boss's own
 * mechanics. Several bosses share one type: Mole, Tiger, Opera and Bartender use HitInfo, both
 * robots use CatRobotInfo, and Singer and Dancer use plain BossInfo. Player progress lives in
 * bossRecord as per-boss levels and per-key cooldown ticks, loaded from and saved to DataStore.
 */
using UnityEngine;

public class BossDatabase : IDatabase<BossDatabase>
{
    [System.Serializable]
    public class BossInfo
    {
        public float[] hpRatio;
        public float[] researchRatio;
    }

    public class ManekinekoInfo : BossInfo
    {
        public float[] faceChangeTime;
        public float[] armChangeTime;
    }

    public class MatryoshkaInfo : BossInfo
    {
        public int[] phase;
    }

    public class NinjaInfo : BossInfo
    {
        public float[] mirrorTime;
    }

    public class SpihinxInfo : BossInfo
    {
        public float[] quizChangeTime;
    }

    public class ExorcistInfo : BossInfo
    {
        public float[] wispRegenCycle;
        public float[] wispSpeed;
        public float[] hpRecovery;
    }

    public class TrainInfo : BossInfo
    {
        public float[] moveTime;
    }

    public class CatRobotInfo : BossInfo
    {
        public float[] speed;
    }

    public class WhisperInfo : BossInfo
    {
        public int[] resetCount;
    }

    public class HitInfo : BossInfo
    {
        public float[] hitTime;
    }

    public struct SpihinxQuizInfo
    {
        public string quiz;
        public string answer;
    }
	
    public class ThreeCatInfo : BossInfo
    {
        public float[] recovery;
    }

    public class SlimeInfo : BossInfo
    {
        public float[] splitCount;
    }

    public class ThiefInfo : BossInfo
    {
        public float[] tryGetHPTime;
    }

    public class SnowTigerinfo : BossInfo
    {
        public float[] campfireScale;
        public float[] spacing;
        public float[] turnOffSpeed;
        public float[] validFireSize;
        public float[] perfectFireMin;

        public float[] fireSize1;
        public float[] fireSize2;
    }
    

    public class BitCoinInfo : BossInfo
    {
        public float[] downSpeed;
        public float[] upSpeed;
        public float[] reload;
        public int[] coinCount;
        public double[] rewardRatio;
    }



    // 메네키네코
    [SerializeField]
    public ManekinekoInfo Manekineko;

    // 마트료시카
    [SerializeField]
    public MatryoshkaInfo Matryoshka;

    // 닌자
    [SerializeField]
    public NinjaInfo Ninja;

	// 두더지 보스
	[SerializeField]
	public HitInfo Mole;

    // 캣봇
    [SerializeField]
    public CatRobotInfo CatRobot;

    // 싱어
    [SerializeField]
    public BossInfo Singer;

    // 호랑이
    [SerializeField]
    public HitInfo Tiger;

    // Three Cat Band
    [SerializeField]
    public ThreeCatInfo ThreeCat;

    // 스핑크스
    [SerializeField]
    public SpihinxInfo Spihinx;

    // 고양이 기차
    [SerializeField]
    public TrainInfo Train;

    // 고양이 오페라 가수
    [SerializeField]
    public HitInfo Opera;

    // 무희 고양이
    [SerializeField]
    public BossInfo Dancer;

    // 슬라임 사제
    [SerializeField]
    public SlimeInfo Slime;

    // 캣봇 2
    [SerializeField]
    public CatRobotInfo CatRobot2;

    // 바텐더
    [SerializeField]
    public HitInfo Bartender;

    // 퇴마사
    [SerializeField]
    public ExorcistInfo Exorcist;

    // 귀신
    [SerializeField]
    public WhisperInfo Whisper;

    // 도둑
    [SerializeField]
    public ThiefInfo ThiefCat;

    // 눈고양이
    [SerializeField]
    public SnowTigerinfo SnowTiger;

    // 비트코인
    [SerializeField]
    public BitCoinInfo BitCoin;

    [SerializeField]
    public SpihinxQuizInfo[] SpihinxQuiz;

    /// <summary>
    /// Kept out of serialization; Initialize and ResetDatabase set it.
    /// </summary>
    [System.NonSerialized]
    public BossRecord bossRecord;

    public BossDatabase()
    {
    }

    public override void ResetDatabase()
    {
        // Replaces progress with a fresh record and saves it when isUpdated allows.
        bossRecord = BossRecord.Create(null);
        UpdateDatabase();
    }

    public override void Initialize()
    {
        bossRecord = Meow.Network.DataStore.GetBossRecord();
    }

    public override void UpdateDatabase()
    {
        if(isUpdated)
        {
            Meow.Network.DataStore.SetBossRecord(bossRecord);
        }
    }

    public int GetBossLevel(string bossKey)
    {
        if(bossRecord.bossLevel.ContainsKey(bossKey))
        {
            return bossRecord.bossLevel[bossKey];
        }
        // Unknown bosses report level 0.
        return 0;
    }

    public void AccumBossLevel(string bossKey, int value)
    {
        if(bossRecord.bossLevel.ContainsKey(bossKey))
        {
            // value is added to the stored level, so a negative value lowers it; a new key starts
            // at value itself.
            bossRecord.bossLevel[bossKey] += value;            
        }
        else
        {
            bossRecord.bossLevel.Add(bossKey, value);
        }
        UpdateDatabase();
    }

    public long GetAreaCatCoolDownTicks(string key)
    {
        if (bossRecord.coolDownTicks.ContainsKey(key))
        {
            return bossRecord.coolDownTicks[key];
        }
        // Keys that were never set report zero ticks.
        return 0;
    }

    public void SubtractAreaCatCoolDownTime(string key, long ticks)
    {
        if (bossRecord.coolDownTicks.ContainsKey(key))
        {
            // Keys not yet set stay absent. The result can drop below zero: 600 minus 800 gives
            // -200.
            bossRecord.coolDownTicks[key] -= ticks;
        }
    }

    public void SetAreaCatCoolDownTime(string key, long ticks)
    {
        if(bossRecord.coolDownTicks.ContainsKey(key))
        {
            bossRecord.coolDownTicks[key] = ticks;
        }
        else
        {
            // Neither cooldown setter calls UpdateDatabase, so these changes reach the store only
            // with a later save.
            bossRecord.coolDownTicks.Add(key, ticks);
        }
    }
}
