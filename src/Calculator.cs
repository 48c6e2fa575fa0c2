/*
 * Collects stateless game-balance formulas that read their tuning values from database singletons.
 * Most growth curves start from a level-1 base and apply a recurrence from level 2 up to the
 * requested level, so their cost is linear in the level. Reward helpers chain together: a rank
 * picks a level range from RankDatabase, AverageCatLevel takes its midpoint, and
 * SuccessResearchMoney or PlayerDamage at that level scales the reward. The nested static classes
 * expose per-level mastery parameters from MasteryDatabase.
 */
using System;
using UnityEngine;

public static class Calculator
{

    /// <summary>
    /// Cache of CatHP(Common, 800), filled on first use. A negative value means it has not been
    /// computed yet.
    /// </summary>
    private static double catHP_800 = -1;
    public static double ToyDamage(ItemDatabase.ToyInfo info, int toyLevel) // toyLevel : Lv1 ~ 
    {
        if (string.IsNullOrEmpty(info.key))
            return 0;

        // Linear in level: with defaultDmg 10 and incDmg 2, level 4 gives 10 + 2×3 = 16.
        double damage = info.defaultDmg + (info.incDmg * (toyLevel - 1));

        return Math.Round(damage, 3);
    }

    public static double PlayerDamage(int playerLevel)
    {
        var userInfo = IDatabase<UserDatabase>.inst.property;

        double damage = userInfo.defaultDamage;
        // Recurrence d(i) = (d(i-1) + i×levelPerDamage1) × levelPerDamage2. Level 1 or lower
        // returns defaultDamage unchanged.
        for (int i = 2; i <= playerLevel; ++i)
        {
            damage = (damage + (i * (double)userInfo.levelPerDamage1)) * userInfo.levelPerDamage2;
        }
        return Math.Round(damage, 3);
    }

    public static double DemandExp(int level) // level : Lv1 ~
    {
        if (level <= 0)
            return 0;

        var rewardInfo = IDatabase<RewardDatabase>.inst;
        double exp = rewardInfo.user.defaultExp;
        for (int i = 2; i <= level; ++i)
        {
            // Adds i×(i-1)×param1 and then multiplies by param2. With defaultExp 10, param1 1 and
            // param2 1, level 2 gives 12 and level 3 gives 18. The result is rounded to a whole
            // number.
            exp = (exp + ((double)(i * (i - 1)) * rewardInfo.user.param1)) * rewardInfo.user.param2;
        }
        return Math.Round(exp);
    }

    public static float CatAppearFrequency()
    {
        var database = IDatabase<CatDatabase>.inst.property;

        float minFreq = database.catAppearFrequencyMin;
        float maxFreq = database.catAppearFrequencyMax;

        return UnityEngine.Random.Range(minFreq, maxFreq);
    }

    public static double CatHP(CatGrade grade, int level) // level : Lv1 ~ 
    {
        if (catHP_800 < 0)
        {
            // Setting a non-negative value before the nested call stops that call from re-entering
            // this branch. The value is immediately replaced by the real level-800 result.
            catHP_800 = 1.371537157e+09;

            catHP_800 = CatHP(CatGrade.Common, 800);
        }

        var database = IDatabase<CatDatabase>.inst;
        // These arrays are indexed by (int)grade in the order common, uncommon, special, rare,
        // boss, so the CatGrade values must map to 0 to 4 in that order.
        double[] defaultHp = new double[5] { database.commonProperty.defaultHp, database.uncommonProperty.defaultHp, database.specialProperty.defaultHp, database.rareProperty.defaultHp, database.bossProperty.defaultHp };
        double[] perHp1 = new double[5] { database.commonProperty.levelPerHp1, database.uncommonProperty.levelPerHp1, database.specialProperty.levelPerHp1, database.rareProperty.levelPerHp1, database.bossProperty.levelPerHp1 };
        double[] perHp2 = new double[5] { database.commonProperty.levelPerHp2, database.uncommonProperty.levelPerHp2, database.specialProperty.levelPerHp2, database.rareProperty.levelPerHp2, database.bossProperty.levelPerHp2 };
        double[] perHp3 = new double[5] { database.commonProperty.levelPerHp3, database.uncommonProperty.levelPerHp3, database.specialProperty.levelPerHp3, database.rareProperty.levelPerHp3, database.bossProperty.levelPerHp3 };

        double hp;

        if (level <= 800)
        {
            hp = defaultHp[(int)grade];
            for (int i = 2; i <= level; ++i)
            {
                // Rounds to 3 decimals at every step, so the result can differ from a closed-form
                // value.
                hp = Math.Round((hp + (i * perHp1[(int)grade])) * perHp2[(int)grade], 3);
            }
        }
        else
        {
            // Above level 800, every grade starts from the cached Common level-800 HP and
            // multiplies by its own levelPerHp3 once per extra level. Level 802 gives catHP_800 ×
            // perHp3².
            hp = catHP_800;
            hp *= System.Math.Pow(perHp3[(int)grade], level - 800);
        }

        return hp;
    }

    public static double SuccessResearchExp(CatGrade grade, int level)
    {
        var database = IDatabase<RewardDatabase>.inst;
        double exp = database.property.defaultExp;
        for (int i = 2; i <= level; ++i)
        {
            // Recurrence exp(i) = exp(i-1) × expParam2 + expParam1 × (i-1). The final value is
            // scaled by the grade's expRatio and rounded.
            exp = (exp * database.property.expParam2) + ((double)database.property.expParam1 * (i - 1));
        }

        return Math.Round(exp * database.cats[grade].expRatio);
    }

    public static double SuccessResearchMoney(CatGrade grade, int level)
    {
        var database = IDatabase<RewardDatabase>.inst;

        double money = database.property.defaultCoin;
        for (int i = 2; i <= level; ++i)
        {
            money = (money + ((double)database.property.incCoinParam1 * i)) * database.property.incCoinParam2;
        }

        // The coin total is also scaled by the grade's expRatio.
        return Math.Round(money * database.cats[grade].expRatio);
    }

    public static RangeInt CurrentAppearLevelRange(int areaLevel)
    {
        var rankInfo = IDatabase<RankDatabase>.inst.rankInfo;
        // areaLevel is 1-based and clamped into the table. A value of 0 or less uses the first
        // row, and values past the end use the last row.
        var info = rankInfo[Mathf.Clamp(areaLevel - 1, 0, rankInfo.Length - 1)];
        return new RangeInt(info.min, info.max);
    }

    public enum CalculateType { Add, Sub, MultiplyAdd, MultiplySub }
    public static double BuffPossessionBuffBonus(BuffKind kind, string[] keys, CalculateType type)
    {
        var database = IDatabase<ItemDatabase>.inst;
        double bonusRatio = 0;

        // Additive modes start from 0 and multiplicative modes start from 1. With an empty key
        // list, those starting values are returned.
        if (type == CalculateType.MultiplyAdd ||
            type == CalculateType.MultiplySub)
            bonusRatio = 1;

        for (int i = 0; i < keys.Length; ++i)
        {
            var info = database.GetInteriorInfo(keys[i]);

            // Only interiors whose possession buff matches kind contribute to the result.
            if (info.possessionBuff != kind)
                continue;



            switch (type)
            {
                case CalculateType.Add:
                    bonusRatio += info.possessionBuffData;
                    break;

                case CalculateType.Sub:
                    bonusRatio -= info.possessionBuffData;
                    break;

                case CalculateType.MultiplyAdd:
                    // Effects compound: two matching items of 0.1 each give 1 × 1.1 × 1.1 = 1.21.
                    bonusRatio *= 1 + info.possessionBuffData;
                    break;

                case CalculateType.MultiplySub:
                    bonusRatio *= 1 - info.possessionBuffData;
                    break;
            }
        }

        return bonusRatio;
    }

    public static double MiniGameReward(MiniGameKind kind, string key, int rank)
    {
        if (key == ItemNames.Coin)
        {
            // Coins equal the Common-grade research money at the rank's average cat level, times
            // the mini game's coinRatio.
            return SuccessResearchMoney(CatGrade.Common, AverageCatLevel(rank)) *
                IDatabase<MiniGameDatabase>.inst.reward[kind].coinRatio;
        }
        else if (key == ItemNames.Fur)
            return IDatabase<MiniGameDatabase>.inst.reward[kind].fur;
        else if (key == ItemNames.Medal)
            return IDatabase<MiniGameDatabase>.inst.reward[kind].medal;
        else if (IDatabase<ItemDatabase>.inst.IsSnackKey(key))
            return IDatabase<MiniGameDatabase>.inst.reward[kind].snack;

        Logger.LogError("정의되지 않은 SameCat 보상");
        // An unknown key is logged and a reward of 1 is returned.
        return 1;
    }

    public static int MasteryLevelUpPrice(MasteryKind kind, int level)
    {
        return IDatabase<MasteryDatabase>.inst.GetMasteryInfo(kind, level).cost;
    }


    public static int GetTotemLevel(ItemDatabase.TotemInfo info, int count)
    {
        // Counts of 1 or less are treated as 1, which gives level 1.
        if (count <= 1)
            count = 1;

        // Level grows as ceil(count^0.65), capped at maxLevel. For example, 10 items give
        // ceil(4.47) = 5.
        return Mathf.Clamp((int)Mathf.Ceil(Mathf.Pow(count, 0.65f)), 1, info.maxLevel);
    }

    public static double TotemFloatBonus(ItemDatabase.TotemInfo info, int itemCount)
    {
        int level = Mathf.Clamp(GetTotemLevel(info, itemCount), 1, info.maxLevel);

        double value = info.floatValue;
        // Bonus is linear in level: floatValue plus upgradeValue for each level above 1.
        value += (info.upgradeValue * (level - 1));

        return Math.Round(value, 3);
    }

    public static double RareCatReward(int rank, MoneyKind kind)
    {
        if (kind == MoneyKind.coin)
            return SuccessResearchMoney(CatGrade.Common, AverageCatLevel(rank)) * 0.5;
        else if (kind == MoneyKind.fur)
            return 5;
        else if (kind == MoneyKind.medal)
            return 1;

        Logger.LogError("알수 없는 보상." + kind);
        return 0;
    }

    public static double SnankUseDamage(int rank)
    {
        double ratio = 0.15f;
        // Below rank 34, the ratio rises by 0.01 per rank of difference, so rank 30 gives 0.19.
        // Ranks of 34 and above stay at 0.15.
        if (rank < 34) // 블랙캣 랭크
        {
            ratio += ((34 - rank) * 0.01f);
        }

        return PlayerDamage(AverageCatLevel(rank)) * ratio;
    }
    public static double ToyLevelUpPrice(ItemDatabase.ToyInfo info, int nextLevel)
    {
        // Level 1 costs the purchase price, and level 2 costs defaultUpgrade because the loop does
        // not run.
        if (nextLevel == 1)
            return info.price;

        double price = info.defaultUpgrade;

        for (int i = 3; i <= nextLevel; ++i)
        {
            // From level 3 on, each step adds param1 × i, multiplies by param2, and rounds to a
            // whole number.
            price = Math.Round((price + (info.param1 * i)) * info.param2, 0);
        }

        return price;
    }

    public static double ResearchBonus(string[] catKeys, int[] count)
    {
        var database = IDatabase<BookDatabase>.inst;
        double researchBonus = 0;

        for (int i = 0; i < catKeys.Length; ++i)
        {
            // catKeys and count are parallel arrays, so count needs at least as many items as
            // catKeys.
            var bookInfo = database.GetCatLevel(catKeys[i], count[i]);

            researchBonus += database.GetBonusRatio(catKeys[i], bookInfo);
        }

        return researchBonus;
    }

    public static double SupportBoxReward(string itemKey, int rank)
    {
        if (ItemNames.Coin == itemKey)
        {
            return SuccessResearchMoney(CatGrade.Common, AverageCatLevel(rank)) *
                IDatabase<SupportDatabase>.inst.property.coinRewardRatio;
        }
        else if (ItemNames.Medal == itemKey)
            return 3;
        else if ("Fertilizer" == itemKey)
            return 15;
        else if (IDatabase<ItemDatabase>.inst.IsSnackKey(itemKey))
            return 1;

        Logger.LogError("정의되지 않은 지원상자 보상");
        return 1;
    }

    public static float AnimationTime(CatGrade grade, int rank)
    {
        var info = IDatabase<RewardDatabase>.inst.cats[grade];

        // Grows linearly with rank from the base time. With animationTime 2, ratio 0.1 and rank 3,
        // the result is 2 + 2×0.1×2 = 2.4.
        return info.animationTime + (info.animationTime * info.animationTimeRatio * (rank - 1));

    }

    public static RangeInt RewardFloccus(CatGrade grade, int areaLevel)
    {
        var info = IDatabase<RewardDatabase>.inst.cats[grade];
        // Each bound is multiplied by 1 + rewardRatio × (areaLevel - 1) and then rounded to an
        // int.
        return new RangeInt(Mathf.RoundToInt(info.rewardMin + (info.rewardMin * info.rewardRatio * (areaLevel - 1))),
            Mathf.RoundToInt(info.rewardMax + (info.rewardMax * info.rewardRatio * (areaLevel - 1))));
    }

    public static int AverageCatLevel(int rank)
    {
        RangeInt range = CurrentAppearLevelRange(rank);
        // Ceiling of the range midpoint: min 10 and max 15 give 12.5, which becomes 13.
        return Mathf.CeilToInt(((float)range.min + (float)range.max) / 2.0f);
    }

    public static float EventScale(float progress)
    {
        // Very negative progress collapses to 0. Above that, negative progress decays
        // exponentially, so -100 gives about 0.368.
        if (progress < -10000)
            return 0;

        if (progress < 0.0f)
            return Mathf.Exp(progress / 100.0f);
        else if (progress > 0.0f)
            return 1f + 0.4f * Mathf.Log10(progress);
        else
            return 1f;
    }

    public static class MasteryFuel
    {
        public static float MaxFuel(int masteryLevel)
        {
            var masteryInfo = IDatabase<MasteryDatabase>.inst.GetMasteryInfo(MasteryKind.FuelTank, masteryLevel);

            var areaDatabase = IDatabase<AreaDatabase>.inst;

            // The base maximum comes from AreaDatabase. The FuelTank mastery entry for the given
            // level adds its param1.
            return areaDatabase.property.defaultMaxFuel + masteryInfo.param1;
        }

        public static float SecondPerIncFuel(int masteryLevel)
        {
            var areaDatabase = IDatabase<AreaDatabase>.inst;

            return areaDatabase.property.secondPerIncFuel + IDatabase<MasteryDatabase>.inst.GetMasteryInfo(MasteryKind.FuelTank, masteryLevel).param2;
        }
    }

    public static class MasterySnackBonus
    {
        public static float SnackBonus(SnackKind snackKind, int masteryLevel)
        {
            // Returns the SnackBonus mastery entry's param1 for the given level.
            return IDatabase<MasteryDatabase>.inst.GetMasteryInfo(MasteryKind.SnackBonus, masteryLevel).param1;
        }
    }

    public static class MasteryAutoHunt
    {
        public static bool IsAutoHunt(CatGrade grade, int level)
        {
            // Auto hunt unlocks Common at level 1, Uncommon at 2 and Special at 3. Rare and Boss
            // always return false.
            switch (grade)
            {
                case CatGrade.Common:
                    return level >= 1;

                case CatGrade.Uncommon:
                    return level >= 2;

                case CatGrade.Special:
                    return level >= 3;
            }

            return false;
        }

        public static bool IsSuccessResearch(int level)
        {
            return level >= 1;
        }

        public static float AppearTimeRatio(int level)
        {
            int secondLevel = 5;
            // Levels 5 and above read param1 from the level-5 entry, and level 4 reads it from the
            // level-4 entry. Lower levels return 1.
            if (level >= secondLevel)
                return IDatabase<MasteryDatabase>.inst.GetMasteryInfo(MasteryKind.AutoHunt, secondLevel).param1;

            int firstLevel = 4;
            if (level >= firstLevel)
                return IDatabase<MasteryDatabase>.inst.GetMasteryInfo(MasteryKind.AutoHunt, firstLevel).param1;

            return 1;
        }
    }

    public static class MasterySupportBonus
    {
        public static float SnackRatio(int level)
        {
            int attribute = 1;
            // Each support attribute unlocks at its own level and then reads param1 from that
            // fixed level's entry. Before unlocking, it returns 0.
            return level >= attribute ? IDatabase<MasteryDatabase>.inst.GetMasteryInfo(MasteryKind.SupportBonus, attribute).param1 : 0;
        }

        public static float AppearRatio(int level)
        {
            int attribute = 2;
            return level >= attribute ? IDatabase<MasteryDatabase>.inst.GetMasteryInfo(MasteryKind.SupportBonus, attribute).param1 : 0;
        }

        public static float RewardRatio(int level)
        {
            int attribute = 3;
            return level >= attribute ? IDatabase<MasteryDatabase>.inst.GetMasteryInfo(MasteryKind.SupportBonus, attribute).param1 : 0;
        }
    }

    public static class MasteryResearchTime
    {
        public static float ResearchTimeUp(int level)
        {
            return IDatabase<MasteryDatabase>.inst.GetMasteryInfo(MasteryKind.ResearchTime, level).param1;
        }
    }

    public static class MasteryCatnip
    {
        public static float SnackBonusRatio(int level)
        {
            return IDatabase<MasteryDatabase>.inst.GetMasteryInfo(MasteryKind.CatnipSnack, level).param1;
        }
    }

    public static class MasteryCritical
    {
        public static float CriticalProbability(int level)
        {
            // param1 of the Critical entry is the probability, and param2 is the damage ratio.
            return IDatabase<MasteryDatabase>.inst.GetMasteryInfo(MasteryKind.Critical, level).param1;
        }
        public static float CriticalDamageRatio(int level)
        {
            return IDatabase<MasteryDatabase>.inst.GetMasteryInfo(MasteryKind.Critical, level).param2;
        }
    }
}
