/*
 * Keeps the player's combat and economy modifiers, gathered from databases, camp interior buffs,
 * active snacks, totems and mastery levels, and turns them into final values in the Calc methods.
 * Calc results use whatever the last Update call cached, so a change elsewhere shows up only after
 * its Update runs. UpdateStatus refreshes every value with events suppressed and then raises the
 * listener once, while each single Update raises it only when callEvent is true. The component is
 * created before the first scene loads and survives scene changes.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class UserManager : MonoBehaviour
{
	public static UserManager inst
	{
		get;
		private set;
	}

	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	public static void Construct()
	{
		inst = new GameObject("UserManager").AddComponent<UserManager>();
		DontDestroyOnLoad(inst);
	}

	public ItemDatabase itemDB { get { return IDatabase<ItemDatabase>.inst; } }
	public UserDatabase userDB { get { return IDatabase<UserDatabase>.inst; } }
	public MasteryDatabase masteryDB { get { return IDatabase<MasteryDatabase>.inst; } }

	public double playerDamage { get; private set; }
	public double toyDamage { get; private set; }

	public double totemDamageRatio { get; private set; }
	public double bonusBookDamageRatio { get; private set; }
	public double bonusInteriorDamageRatio { get; private set; }
	public double snackBonusDamage { get; private set; }
	[NonSerialized]
	public long expMoneyRatio = 1;
	[NonSerialized]
	public long furRatio = 1;

	public double noHitDamageRatio { get; private set; }
	public double snackBonusNoHitDamageRatio { get; private set; }

	public double bonusInteriorHPDownRatio { get; private set; }

	public double bonusInteriorResearchTime { get; private set; }
	public double snackBonusResearchTime { get; private set; }
	public double bonusInteriorAppearTimeRatio { get; private set; }

	public double bonusInteriorExpRatio { get; private set; }
	public double snackBonusExpRatio { get; private set; }
	public double bonusInteriorMoneyRatio { get; private set; }
	public double snackBonusMoneyRatio { get; private set; }

	public double defaultRareCatProbability { get; private set; }
	public double bonusInteriorRareCatProbabilityRatio { get; private set; }

	UnityAction onUpdateStatus;

	//
	// 스텟 갱신
	//
	public void UpdateStatus()
	{
		// Passing false keeps each step from firing the listener, so it fires once after all
		// values are fresh.
		UpdateDamage(false);
		UpdateNoHitDamageRatio(false);
		UpdateHPDown(false);
		UpdateMoney(false);
		UpdateExp(false);
		UpdateAppearTime(false);
		UpdateRareCatProbability(false);
		UpdateResearchTime(false);

		if (onUpdateStatus != null)
            onUpdateStatus();
	}

	//
	// 각종 스텟 계산기
	//
	public double CalcDamage(bool useTotemBonus = true, bool useBookBonus = true, bool useInteriorBonus = true, bool useSnackBonus = true)
	{
		// Book, interior and totem ratios are bonuses turned into factors by adding 1 and then
		// multiplied. Damage 100, toy 50 and snack 10 with book 0.2, interior 0.1 and totem 0
		// gives 160 * 1.2 * 1.1 = 211.2.
		double inGameratio = (useBookBonus ? bonusBookDamageRatio + 1 : 1) * (useInteriorBonus ? bonusInteriorDamageRatio + 1 : 1) * (useTotemBonus ? totemDamageRatio + 1 : 1);
		double snackBonus = useSnackBonus ? snackBonusDamage : 0;
		return (playerDamage + toyDamage + snackBonus) * inGameratio;
	}

	public double CalcNoHitDamageRatio(bool useSnackBonus = true)
	{
		// The snack ratio is added on top of 1, so the base 0.1 with a snack of 0.5 gives 0.15.
		double snackBonus = useSnackBonus ? snackBonusNoHitDamageRatio + 1 : 1;
		return noHitDamageRatio * snackBonus;
	}

	public double CalcHPDown(double originHp, bool useInteriorBonus = true)
	{
		// This ratio is used directly as a factor, with 1 substituted when the bonus is off. A
		// ratio of 0.9 turns 1000 HP into 900.
		double interiorBonus = useInteriorBonus ? bonusInteriorHPDownRatio : 1;
		return originHp * interiorBonus;
	}

	public float CalcResearchTime(float defaultResearchTime, bool useInteriorBonus = true, bool useSnackBonus = true, bool useMastery = true)
	{
		// 모든 보너스 추가
		double bonusResearchTime = (useInteriorBonus ? bonusInteriorResearchTime : 0) +
				(useSnackBonus ? snackBonusResearchTime : 0) +
				(useMastery ? Calculator.MasteryResearchTime.ResearchTimeUp(masteryDB.GetCurrentLevel(MasteryKind.ResearchTime)) : 0);

		// The bonuses are summed and added rather than multiplied. A default of 60 with interior
		// 5, snack 2 and mastery 3 gives 70.
		return defaultResearchTime + (float)bonusResearchTime;
	}

	public float CalcAppearTime(float originAppearTime, bool useInteriorBonus)
	{
		// Another direct factor. A ratio of 0.8 turns an appear time of 10 into 8.
		double interiorBonus = useInteriorBonus ? bonusInteriorAppearTimeRatio : 1;
		return (float)(originAppearTime * interiorBonus);
	}

	public double CalcExpBonus(double originExp, bool useInteriorBonus = true, bool useSnackBonus = true)
	{
		// An origin of 100 with expMoneyRatio 1, interior 0.2 and snack 0.5 gives 100 * 1.2 * 1.5
		// = 180.
		double bonusRatio = (useInteriorBonus ? bonusInteriorExpRatio + 1 : 1) * (useSnackBonus ? snackBonusExpRatio + 1 : 1);
		return (originExp * expMoneyRatio) * bonusRatio;
	}

	public double CalcMoneyBonus(double originMoney, bool useInteriorBonus = true, bool useSnackBonus = true)
	{
		double bonusRatio = (useInteriorBonus ? bonusInteriorMoneyRatio + 1 : 1) * (useSnackBonus ? snackBonusMoneyRatio + 1 : 1);
		return (originMoney * expMoneyRatio) * bonusRatio;
	}

	public float CalcAppearRareCatProbability(bool useInteriorBonus, bool useSnackBonus)
	{
		// The cat database's appear ratio is multiplied by the interior factor, and left unchanged
		// when the interior bonus is off.
		double interiorBonus = useInteriorBonus ? bonusInteriorRareCatProbabilityRatio : 1;
		return (float)(defaultRareCatProbability * interiorBonus);
	}

	/// <summary>
	/// Returns 0 when the snack is not active at the current UTC tick count, so expired snacks drop
	/// out on the next Update.
	/// </summary>
	public double CalcSnackBonus(SnackKind key)
	{
		// 유효하지 않으면 0 리턴
		if (!userDB.IsActiveSnack(key, TimeManager.inst.utcNow.Ticks))
			return 0;

		var snackBonusTable = IDatabase<ItemDatabase>.inst.snackAbility;
		// The mastery ratio is added on top of each base value, so a base of 0.2 with a ratio of
		// 0.5 returns 0.3.
		float bonusRatio = Calculator.MasterySnackBonus.SnackBonus(key, masteryDB.GetCurrentLevel(MasteryKind.SnackBonus));
		switch (key)
		{
			case SnackKind.Snack_Dmg:
				// The damage snack's base comes from the camp level, not the item table, and is
				// not rounded. The other kinds round to three decimals.
				double snackUseDamage = Calculator.SnankUseDamage(AreaManager.inst.campLevel);
				return snackUseDamage + snackUseDamage * bonusRatio;
			case SnackKind.Snack_NoHitDmg:
				return Math.Round(snackBonusTable.snack_NoHitDmg + snackBonusTable.snack_NoHitDmg * bonusRatio, 3);
			case SnackKind.Snack_Exp:
				return Math.Round(snackBonusTable.snack_Exp + snackBonusTable.snack_Exp * bonusRatio, 3);
			case SnackKind.Snack_Coin:
				return Math.Round(snackBonusTable.snack_Coin + snackBonusTable.snack_Coin * bonusRatio, 3);
			case SnackKind.Snack_ResearchTime:
				return Math.Round(snackBonusTable.snack_ResearchTime + snackBonusTable.snack_ResearchTime * bonusRatio, 3);
			default:
				return 0;
		}
	}

	//
	// 개별 스탯 갱신 함수.
	//

	public void UpdateDamage(bool callEvent)
	{
		playerDamage = Calculator.PlayerDamage(userDB.GetUserLevel());
		toyDamage = CalcToyDamage();

		bonusBookDamageRatio = GameUtils.CalcResearchDamageBonus();

		bonusInteriorDamageRatio = CampManager.inst.GetTotalInteriorBuffBonus(BuffKind.Damage, Calculator.CalculateType.Add);
		snackBonusDamage = CalcSnackBonus(SnackKind.Snack_Dmg);

		var usedTotems = CampManager.inst.GetUsedTotems(TotemKind.Ability);
		// Reset before summing so repeated updates do not accumulate. Only ability totems whose
		// string value is the damage buff contribute, each scaled by the user's count of that
		// totem.
		totemDamageRatio = 0;
		for (int i = 0; i < usedTotems.Count; i++)
		{
			if (usedTotems[i].stringValue == BuffNames.Damage)
				totemDamageRatio += Calculator.TotemFloatBonus(usedTotems[i], IDatabase<UserDatabase>.inst.GetTotemCount(usedTotems[i].key));
		}

		if (callEvent)
		{
			if (onUpdateStatus != null)
                onUpdateStatus();
		}
	}

	private double CalcToyDamage()
	{
		double totalToyDmg = 0;
		
		// Only bought toys add their level's damage, and an empty toy list gives 0.
		foreach (var toy in IDatabase<ItemDatabase>.inst.toy)
		{
			if (userDB.IsBoughtToy(toy.key))
				totalToyDmg += Calculator.ToyDamage(toy, userDB.GetToyLevel(toy.key));
		}

		return totalToyDmg;
	}

	public void UpdateNoHitDamageRatio(bool callEvent)
	{
		// The fixed base ratio is reapplied on every update, and only the snack part varies.
		noHitDamageRatio = 0.1f;
		snackBonusNoHitDamageRatio = CalcSnackBonus(SnackKind.Snack_NoHitDmg);

		if (callEvent)
		{
			if (onUpdateStatus != null)
                onUpdateStatus();
		}
	}

	public void UpdateHPDown(bool callEvent)
	{
		// MultiplySub and MultiplyAdd totals are used as direct factors, while Add totals act as
		// offsets that the Calc methods add 1 to or sum.
		bonusInteriorHPDownRatio = CampManager.inst.GetTotalInteriorBuffBonus(BuffKind.HpDown, Calculator.CalculateType.MultiplySub);

		if (callEvent)
		{
			if (onUpdateStatus != null)
                onUpdateStatus();
		}
	}

	public void UpdateResearchTime(bool callEvent)
	{
		bonusInteriorResearchTime = CampManager.inst.GetTotalInteriorBuffBonus(BuffKind.ResearchTime, Calculator.CalculateType.Add);
		snackBonusResearchTime = CalcSnackBonus(SnackKind.Snack_ResearchTime);

		if (callEvent)
		{
			if (onUpdateStatus != null)
                onUpdateStatus();
		}
	}

	public void UpdateAppearTime(bool callEvent)
	{
		bonusInteriorAppearTimeRatio = CampManager.inst.GetTotalInteriorBuffBonus(BuffKind.AppearTime, Calculator.CalculateType.MultiplySub);

		if (callEvent)
		{
			if (onUpdateStatus != null)
                onUpdateStatus();
		}
	}

	public void UpdateExp(bool callEvent)
	{
		bonusInteriorExpRatio = CampManager.inst.GetTotalInteriorBuffBonus(BuffKind.ExpUp, Calculator.CalculateType.Add);
		snackBonusExpRatio = CalcSnackBonus(SnackKind.Snack_Exp);

		if (callEvent)
		{
			if (onUpdateStatus != null)
                onUpdateStatus();
		}
	}

	public void UpdateMoney(bool callEvent)
	{
		bonusInteriorMoneyRatio = CampManager.inst.GetTotalInteriorBuffBonus(BuffKind.CoinUp, Calculator.CalculateType.Add);
		snackBonusMoneyRatio = CalcSnackBonus(SnackKind.Snack_Coin);

		if (callEvent)
		{
			if (onUpdateStatus != null)
                onUpdateStatus();
		}
	}

	public void UpdateRareCatProbability(bool callEvent)
	{
		// The base probability is reread from the cat database on each update, next to the
		// interior factor.
		defaultRareCatProbability = IDatabase<CatDatabase>.inst.rareProperty.appearRatio;
		bonusInteriorRareCatProbabilityRatio = CampManager.inst.GetTotalInteriorBuffBonus(BuffKind.RareCatProbability, Calculator.CalculateType.MultiplyAdd);

		if (callEvent)
		{
			if (onUpdateStatus != null)
                onUpdateStatus();
		}
	}

	public void AddUpdateStatusListener(UnityAction onUpdateStatus)
	{
		// Combines delegates, so every added listener runs on each status event. Adding the same
		// one twice makes it run twice.
		if (this.onUpdateStatus == null)
            this.onUpdateStatus = onUpdateStatus;
        else
            this.onUpdateStatus += onUpdateStatus;
	}
}
