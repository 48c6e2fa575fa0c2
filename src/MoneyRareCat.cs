/*
 * Rare cat that, while its buff runs, drops a pooled MoneyBundle each reward cycle if it stands
 * within the middle 80% of the camera's width. The list tracks bundles until the callback given to
 * Init removes them, and moving camp returns any still listed to the pool. The summed RareAbility
 * totem bonuses shorten the cycle, which is recomputed after every drop.
 */
using System.Collections.Generic;
using VelvoMex;
using UnityEngine;
using UnityEngine.U2D;

public class MoneyRareCat : RareCat
{
    [SerializeField] private MoneyKind moneyKind;

    [Header("0이 제일 큼")]
    [Range(0,2)]
    [SerializeField] private int size;
    private float centerRangeMin;
    private float centerRangeMax;

    private long rewardCycleTicks;
    private List<MoneyBundle> fur = new List<MoneyBundle>(); // 일정 시간마다 돈 뿌리기.

    protected override bool buffEnd
    {
        get
        {
            // Adds the in-range condition to the base check, so the buff cannot end while the cat
            // is near a screen edge.
            return inRange && base.buffEnd;
        }
    }
    private bool inRange
    {
        get
        {
            return centerRangeMin < transform.position.x && transform.position.x < centerRangeMax;
        }
    }

    private void Start()
    {
        // Viewport x 0.1 and 0.9 are mapped to world x once, so later camera moves are not
        // reflected.
        centerRangeMin = MeowCamera.cam.ViewportToWorldPoint(new Vector3(0.1f, 0, 0)).x;
        centerRangeMax = MeowCamera.cam.ViewportToWorldPoint(new Vector3(0.9f, 0, 0)).x;

        rewardCycleTicks = CalcRewardCycleTicks();
    }

    protected override RareCatData NewRareCatData()
    {
        return new RareCatData(catInfo.key, AreaManager.inst.campLevel, utcTicks + (long)(property.rareCatBuffTime * 1e+7f));
    }

    protected override bool BuffUpdate()
    {
        // Time accrues even out of range, but each call drops at most once and carries only the
        // surplus beyond one cycle.
        remainElapsedTicks += utcTicks - lastTicks;
        if (remainElapsedTicks >= rewardCycleTicks && inRange)
        {
            remainElapsedTicks -= rewardCycleTicks;
            SprinkleMoney();
        }

        return base.BuffUpdate();
    }

    private void SprinkleMoney()
    {
        var value = Calculator.RareCatReward(rank, moneyKind);
        var bundle = ObjectPoolManager.inst.GetObjectComponent<MoneyBundle>("MoneyBundle");
        bundle.Init(new MoneyBundle.MoneyData(moneyKind, size, (int)value), true, transform.position, CampManager.inst.GetRandomRewardPoint(), (f) => { fur.Remove(f); });

        fur.Add(bundle);

        rewardCycleTicks = CalcRewardCycleTicks();
    }

    public override void ReadyToMoveCamp()
    {
        base.ReadyToMoveCamp();

        for (int i = 0; i < fur.Count; ++i)
            ObjectPoolManager.inst.Return(fur[i]);
        fur.Clear();
    }

    public long CalcRewardCycleTicks()
    {
        var usedTotems = CampManager.inst.GetUsedTotems(TotemKind.RareAbility);
        double rareCatUpRatio = 0d;

        for (int i = 0; i < usedTotems.Count; ++i)
        {
            var toTrTotem = Calculator.TotemFloatBonus(IDatabase<ItemDatabase>.inst.GetTotemInfo(usedTotems[i].key), IDatabase<UserDatabase>.inst.GetTotemCount(usedTotems[i].key));
            rareCatUpRatio += toTrTotem;
        }

        // For example, a 10 s rewardCycle with a total bonus of 0.2 gives 8e7 ticks, which is 8 s.
        return (long)(property.rewardCycle * 1e+7f * (1.0d - rareCatUpRatio));
    }
}
