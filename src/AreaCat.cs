/*
 * Runs a stray cat whose difficulty comes from a boss entry. Init reads the stored boss level and
 * clamps it into researchLevel. InitStatus then scales the base HP and research time by that
 * level's ratios. Each research-phase override calls the base first and only acts when the base
 * reports an update. Those updates set boss cooldowns, show tips, queue a boss cat and raise the
 * boss level, and on a successful end they fire quests and scatter fur bundles. Subclasses supply
 * bossInfo and can turn off the fur reward through isRewardFur.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using CatDB = IDatabase<CatDatabase>;
using BossDB = IDatabase<BossDatabase>;
using TipDB = IDatabase<TipDatabase>;
using RankDB = IDatabase<RankDatabase>;
using AreaDB = IDatabase<AreaDatabase>;

public abstract class AreaCat : StrayCat
{
    /// <summary>
    /// Set in InitStatus from the user's no-hit damage ratio; protected so subclasses can read it.
    /// </summary>
    protected float _noHitDmgRatio;
    /// <summary>
    /// Number of portions the fur reward is cut into in EndUpdate.
    /// </summary>
    private const int DIVIDE_FLOCCUS = 5;

    private int _researchLevel;

    protected float _dmgRatio;
    protected bool _isDefaultTouchAnimated;
    protected float _elapsedTimeScale;
    protected BossDatabase bossDB;

    /// <summary>
    /// Gives the per-level hpRatio and researchRatio arrays, both indexed by researchLevel, which
    /// Init clamps against hpRatio's length.
    /// </summary>
    protected abstract BossDatabase.BossInfo bossInfo { get; }

    protected override float dmgRatio => _dmgRatio;
    protected override bool isDefaultTouchAnimated => _isDefaultTouchAnimated;
    protected sealed override float elapsedTimeScale => _elapsedTimeScale;
    /// <summary>
    /// The shadow sits 2.8 units below the cat's world position.
    /// </summary>
    protected override Vector3 shadowPos => base.transform.position + new Vector3(0f, -2.8f, 0f);
    protected override string bgmName => "Sound/Mr Hip Jazz Cat";
    protected int researchLevel => _researchLevel;

    protected virtual bool isRewardFur => true;


    protected override void Awake()
    {
        // Cached before base.Awake so the field is already set for anything that base.Awake
        // reaches.
        bossDB = BossDB.inst;
        base.Awake();
    }

    #region 소환

    public override void Init(CatDatabase.CatInfo info, int level, double hp)
    {
        base.Init(info, level, hp);
        // Example: a stored boss level of 7 with a five-entry hpRatio gives 4, and a negative
        // level gives 0.
        _researchLevel = Mathf.Clamp(BossDB.inst.GetBossLevel(catInfo.key), 0, bossInfo.hpRatio.Length - 1);
    }

    #endregion 소환


    #region 상태

    protected override void SetState(ResearchState state)
    {
        base.SetState(state);
        // Every state change resets the time scale to normal speed.
        _elapsedTimeScale = 1f;
    }

    #endregion 상태


    #region 연구

    protected override void InitStatus(double defaultHP, float defaultResearchTime)
    {
        _dmgRatio = 1f;
        _noHitDmgRatio = (float)UserManager.inst.CalcNoHitDamageRatio(true);
        // Example: defaultHP 1000 with hpRatio[researchLevel] of 1.5 starts the cat at 1500 HP;
        // the research time is scaled the same way.
        base.InitStatus(defaultHP * bossInfo.hpRatio[researchLevel], defaultResearchTime * bossInfo.researchRatio[researchLevel]);
    }

    protected override bool ResearchUpdate()
    {
        bool updated = base.ResearchUpdate();
        // Cooldown settings are multiplied by 1e7 to turn seconds into 100-nanosecond ticks, so 30
        // becomes 300,000,000.
        if (updated)
        {
            // 연구 도중 쿨타임 생성된것처럼 보이지 않기 위해 연구 시작 전과, 연구 완료후에 호출
            BossDB.inst.SetAreaCatCoolDownTime(catInfo.key, (long)(IDatabase<CatDatabase>.inst.property.bossCooltimeFail * 1e+7f));
        }

        return updated;
    }

    protected override bool ResearchSuccessUpdate()
    {
        bool updated = base.ResearchSuccessUpdate();
        if (updated)
        {
            long now = TimeManager.inst.utcNow.Ticks;
            Toast.inst.Show(Toast.Type.top, TipDB.inst.situationTip["Tip_BossResearch"].randomText, GetInstanceID());
            // The boss cat waits from now until now plus bossCatWaitTime in ticks; a wait of 60
            // adds 600,000,000 ticks.
            CatScheduleManager.inst.AddBossQueue(new BossCatData(catInfo.key, now, now + (long)(catDB.property.bossCatWaitTime * 1e+7f)), now);
            // Success uses bossCooltime, while the start and fail paths use bossCooltimeFail.
            BossDB.inst.SetAreaCatCoolDownTime(catInfo.key, (long)(IDatabase<CatDatabase>.inst.property.bossCooltime * 1e+7f));
            // A higher boss level makes the next Init pick a higher researchLevel, and so more HP
            // and research time, until the last ratio entry is reached.
            BossDB.inst.AccumBossLevel(catInfo.key, 1);
        }

        return updated;
    }

    protected override bool ResearchFailUpdate()
    {
        bool updated = base.ResearchFailUpdate();
        if (updated)
        {
            Toast.inst.Show(Toast.Type.top, TipDB.inst.situationTip["Tip_BossResearch2"].randomText, GetInstanceID());
            BossDB.inst.SetAreaCatCoolDownTime(catInfo.key, (long)(IDatabase<CatDatabase>.inst.property.bossCooltimeFail * 1e+7f));
        }
        
        return updated;
    }

    protected override bool EndUpdate()
    {
        bool updated = base.EndUpdate();
        if (updated)
        {
            if (researchSuccess)
            {
                QuestManager.inst.CheckQuestTarget("BOSS_RESEARCH_" + catInfo.key, 1);
                QuestManager.inst.CheckQuestTarget("BOSS_RESEARCH_ALL", 1);

                if (isRewardFur)
                {
                    // Camp levels start at 1, so level 1 maps to rank entry 0, and levels past the
                    // table use its last entry.
                    RankDatabase.RankInfo rankInfo = RankDB.inst.rankInfo[Mathf.Clamp(AreaDB.inst.campLevel - 1, 0, RankDB.inst.rankInfo.Length - 1)];
                    // Unity's int Random.Range excludes the maximum, so the result runs from
                    // rewardMin to rewardMax - 1.
                    int fur = Random.Range(rankInfo.rewardMin, rankInfo.rewardMax);
                    List<MoneyBundle.MoneyData> list = new List<MoneyBundle.MoneyData>();
                    // Each of the first four passes takes a fifth of what remains and the last
                    // pass takes the rest. For 100 fur that gives 20, 16, 12, 10 and 42, which sum
                    // to 100.
                    for (int i = 0; i < DIVIDE_FLOCCUS; i++)
                    {
                        if (DIVIDE_FLOCCUS - 1 > i)
                        {
                            int divideFur = fur / DIVIDE_FLOCCUS;
                            fur -= divideFur;
                            list.AddRange(MoneyBundle.CalcFurData(divideFur));
                        }
                        else
                        {
                            list.AddRange(MoneyBundle.CalcFurData(fur));
                        }
                    }

                    // Bundles land at random points between 20% and 80% of the viewport width and
                    // 30% to 55% of its height.
                    Vector2 minPos = MeowCamera.cam.ViewportToWorldPoint(
                        new Vector3(0.2f, 0.3f, 0f));
                    Vector2 maxPos = MeowCamera.cam.ViewportToWorldPoint(
                        new Vector3(0.8f, 0.55f, 0f));

                    for (int i = 0; i < list.Count; i++)
                    {
                        MoneyBundle bundle = ObjectPoolManager.inst.GetObjectComponent<MoneyBundle>("MoneyBundle");
                        // Passing false keeps the bundle's local transform, so bundles hang under
                        // the shared floccus root and not under the cat.
                        bundle.transform.SetParent(AreaManager.inst.floccusRoot, false);
                        bundle.Init(list[i], true,
                            new Vector2(Random.Range(minPos.x, maxPos.x),
                                Random.Range(minPos.y, maxPos.y)), null);
                    }
                }
            }
        }

        return updated;
    }

    #endregion 연구
}
