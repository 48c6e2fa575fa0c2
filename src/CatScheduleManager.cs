using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Sends the visiting cats. When the appear timer runs out in the base camp or a boss area a stray
/// cat comes, or in a boss area its boss when the boss is due; in the base camp a rare cat may
/// come on its own check cycle. It also counts down the bosses' cool times and keeps the queue of
/// bosses researched lately, which the camp shows as the boss buff until each one expires.
/// </summary>
public class CatScheduleManager : MonoBehaviour
{
	/// <summary>
	/// The pooled prefab of the ordinary visiting cats. A boss and a rare cat come from the prefab
	/// named after their cat key.
	/// </summary>
	public const string STRAY_CAT_PREFAB = "StrayCat";

	public static CatScheduleManager inst { get; private set; }

	public StrayCat cat { get; private set; }
	public RareCat rareCat { get; private set; }
	public List<BossCatData> bossQueue { get; } = new List<BossCatData>();
	public long bossStartTicks { get; private set; }
	/// <summary>
	/// Seconds until the next cat; while below zero the timer stands still, as during research.
	/// </summary>
	public float remainingTime { get; set; }

	UnityAction onChangeBossQueue;
	float rareCatElapsedTime;
	/// <summary>
	/// Once auto-research is unlocked, the icon over a base camp cat that has just come tells whether
	/// it would be auto-researched if left untapped.
	/// </summary>
	[SerializeField] AutoResearchState autoResearchState;

	CatDatabase catDB { get { return IDatabase<CatDatabase>.inst; } }

	void Awake()
	{
		inst = this;
	}

	void Start()
	{
		ResetSchedule(1f);
	}

	void Update()
	{
		float deltaTime = TimeManager.inst.deltaTime;
		CountDownBossCoolTimes(deltaTime);
		long now = TimeManager.inst.utcNow.Ticks;
		if (bossQueue.RemoveAll(boss => boss.expirationTicks <= now) > 0)
			onChangeBossQueue?.Invoke();

		// A cat that has ended has gone back to the pool.
		if (cat != null && !cat.gameObject.activeSelf)
			cat = null;

		if (QuestManager.inst.stopCatScheduling || (GuidePopup.inst != null && GuidePopup.inst.stoppedCatSchedule))
			return;

		UpdateRareCat(deltaTime);

		if (cat != null || remainingTime < 0f || !AreaManager.inst.IsAppearableCat())
			return;
		remainingTime -= deltaTime;
		if (remainingTime > 0f)
			return;

		var area = AreaManager.inst.currentAreaInfo;
		if (area.kind == AreaKind.BaseCamp)
		{
			var keys = new List<string>(catDB.commonCats);
			keys.AddRange(catDB.uncommonCats);
			keys.AddRange(catDB.specialCats);
			AppearStrayCat(keys);
		}
		else if (ShouldAppearAreaBoss() && IDatabase<BossDatabase>.inst.GetAreaCatCoolDownTicks(area.bossName) <= 0
			&& UnityEngine.Random.value < catDB.property.areaBossCatAppearRatio)
		{
			AppearAreaCat();
		}
		else
		{
			AppearStrayCat(new List<string>(area.catNames));
		}

		// When no cat could come, the timer starts over.
		if (cat == null)
			ResetSchedule(1f);
	}

	void CountDownBossCoolTimes(float deltaTime)
	{
		var bossDB = IDatabase<BossDatabase>.inst;
		long ticks = (long)(deltaTime * TimeSpan.TicksPerSecond);
		foreach (var key in new List<string>(bossDB.bossRecord.coolDownTicks.Keys))
		{
			if (bossDB.GetAreaCatCoolDownTicks(key) > 0)
				bossDB.SubtractAreaCatCoolDownTime(key, ticks);
		}
	}

	/// <summary>
	/// Every rareCatAppearCheckCycle seconds in the base camp with no rare cat, one may come with
	/// the rare cat probability.
	/// </summary>
	void UpdateRareCat(float deltaTime)
	{
		if (rareCat != null || !AreaManager.inst.IsBaseCamp())
			return;
		rareCatElapsedTime += deltaTime;
		if (rareCatElapsedTime < IDatabase<RareCatDatabase>.inst.property.rareCatAppearCheckCycle)
			return;
		rareCatElapsedTime = 0f;
		if (UnityEngine.Random.value >= UserManager.inst.CalcAppearRareCatProbability(true, true))
			return;

		var info = GetRandomCat(new List<string>(IDatabase<RareCatDatabase>.inst.info.Keys), false);
		if (info.isEmpty)
			return;
		var point = CampManager.inst.rareRegenPoint;
		rareCat = ObjectPoolManager.inst.GetObjectComponent<RareCat>(info.key);
		rareCat.transform.SetParent(point.transform, false);
		rareCat.Init(info, point);
	}

	void AppearStrayCat(List<string> keys)
	{
		var info = GetRandomCat(keys, false);
		if (!info.isEmpty)
			Appear(ObjectPoolManager.inst.GetObjectComponent<StrayCat>(STRAY_CAT_PREFAB), info, AreaManager.inst.RandomCurrentLevel());
	}

	/// <summary>
	/// An area's cats stand at its boss point; a base camp cat walks in from the screen's edge.
	/// </summary>
	void Appear(StrayCat newCat, CatDatabase.CatInfo info, int level)
	{
		if (!AreaManager.inst.IsBaseCamp())
			newCat.transform.SetParent(AreaManager.inst.bossRegenPoint.transform, false);
		newCat.Init(info, level, Calculator.CatHP(info.grade, level));
		cat = newCat;
		if (AreaManager.inst.IsBaseCamp() && IDatabase<UnlockDatabase>.inst.IsUnlockKey("Auto_Research"))
			autoResearchState.Active(newCat, newCat.IsPossibleAutoResearchSuccess(false));
	}

	/// <summary>
	/// Picks one of the keys, each cat weighted by its grade's appearRatio. Unless ignoreLock is
	/// set, only cats whose unlock keys are unlocked and whose interiors are bought are picked.
	/// An empty CatInfo means none could be picked.
	/// </summary>
	public CatDatabase.CatInfo GetRandomCat(List<string> keys, bool ignoreLock)
	{
		var candidates = new List<CatDatabase.CatInfo>();
		float total = 0f;
		foreach (var key in keys)
		{
			var info = catDB.cats[key];
			if (!ignoreLock && !(IDatabase<UnlockDatabase>.inst.IsUnlockKeys(info.unlockKeys) && IDatabase<UserDatabase>.inst.IsBoughtInteriors(info.boughtInteriorKeys)))
				continue;
			candidates.Add(info);
			total += GetAppearRatio(info.grade);
		}

		float pick = UnityEngine.Random.Range(0f, total);
		foreach (var info in candidates)
		{
			pick -= GetAppearRatio(info.grade);
			if (pick < 0f)
				return info;
		}
		return candidates.Count > 0 ? candidates[candidates.Count - 1] : default(CatDatabase.CatInfo);
	}

	float GetAppearRatio(CatGrade grade)
	{
		switch (grade)
		{
			case CatGrade.Common: return catDB.commonProperty.appearRatio;
			case CatGrade.Uncommon: return catDB.uncommonProperty.appearRatio;
			case CatGrade.Special: return catDB.specialProperty.appearRatio;
			case CatGrade.Rare: return catDB.rareProperty.appearRatio;
			default: return catDB.bossProperty.appearRatio;
		}
	}

	/// <summary>
	/// The timer restarts at a random time between the appear frequencies, shortened by the
	/// interiors' appear time buff and scaled by ratio.
	/// </summary>
	public void ResetSchedule(float ratio)
	{
		var property = catDB.property;
		remainingTime = UserManager.inst.CalcAppearTime(UnityEngine.Random.Range(property.catAppearFrequencyMin, property.catAppearFrequencyMax), true) * ratio;
	}

	/// <summary>
	/// Whether the current area has a boss that may come: a boss area, once bosses are unlocked.
	/// </summary>
	public bool ShouldAppearAreaBoss()
	{
		return AreaManager.inst.currentAreaInfo.kind == AreaKind.BossArea
			&& IDatabase<UnlockDatabase>.inst.IsUnlockKey(UnlockKeyList.APPEAR_BOSS);
	}

	/// <summary>
	/// Brings the current area's boss at once, in place of any cat there.
	/// </summary>
	public void AppearAreaCat()
	{
		if (!ShouldAppearAreaBoss())
			return;
		DisappearAreaCat();
		string key = AreaManager.inst.currentAreaInfo.bossName;
		Appear(ObjectPoolManager.inst.GetObjectComponent<AreaCat>(key), catDB.cats[key], AreaManager.inst.GetBossLevel());
	}

	/// <summary>
	/// The cat present leaves as if its research were cancelled, and goes back to the pool.
	/// </summary>
	public void DisappearAreaCat()
	{
		if (cat == null)
			return;
		cat.CancelResearch();
		cat = null;
	}

	public void LoadRareCat(RareCatData data)
	{
		var point = CampManager.inst.rareRegenPoint;
		rareCat = ObjectPoolManager.inst.GetObjectComponent<RareCat>(data.catName);
		rareCat.transform.SetParent(point.transform, false);
		rareCat.FromRareCatData(data, point);
	}

	public void DisappearRareCat()
	{
		if (rareCat == null)
			return;
		ObjectPoolManager.inst.Return(rareCat);
		rareCat = null;
	}

	public void AddBossQueue(BossCatData data, long startTicks)
	{
		bossQueue.Add(data);
		bossStartTicks = startTicks;
		onChangeBossQueue?.Invoke();
	}

	public void AddChangeBossQueueListener(UnityAction onChangeBossQueue)
	{
		this.onChangeBossQueue += onChangeBossQueue;
	}

	public void ClearBossQueue()
	{
		bossQueue.Clear();
		onChangeBossQueue?.Invoke();
	}
}
