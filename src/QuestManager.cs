using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the quests of QuestDatabase: counts progress on the targets the game reports, ticks the
/// cool times that start the next quests, keeps QuestUI's rows in step and grants the rewards of
/// a cleared quest.
/// </summary>
public class QuestManager : MonoBehaviour
{
	public static QuestManager inst { get; private set; }

	/// <summary>
	/// Set when the player takes a quest's shortcut to the Palace.
	/// </summary>
	public bool autoReport;
	/// <summary>
	/// Multiplies the time that quest cool times count down with.
	/// </summary>
	public int questTimeScale = 1;
	/// <summary>
	/// While set, CatScheduleManager sends no cats; tutorial steps set it.
	/// </summary>
	public bool stopCatScheduling;

	QuestDatabase questDB { get { return IDatabase<QuestDatabase>.inst; } }
	QuestUI questUI;
	float elapsedTime;

	void Awake()
	{
		inst = this;
		questUI = UI.mainCanvas.GetComponentInChildren<QuestUI>(true);
		questDB.AddQuestChangeListener(OnQuestChange);
	}

	/// <summary>
	/// Once a second the cool times advance; a main quest that starts then is shown to the player,
	/// and finished quests that clear themselves are cleared.
	/// </summary>
	void Update()
	{
		elapsedTime += TimeManager.inst.deltaTime;
		if (elapsedTime < 1f)
			return;

		var newMainQuest = new List<string>();
		if (questDB.CheckQuest(elapsedTime * questTimeScale, ref newMainQuest))
			questDB.UpdateDatabase();
		elapsedTime = 0f;

		if (newMainQuest.Count > 0)
			questUI.ViewDetail(questDB.GetInfo(newMainQuest[0]), true, null);

		foreach (var data in ActiveQuests())
		{
			var info = questDB.GetInfo(data.key);
			if (info.autoClear == 1 && GetProgressRatio(info.key) >= 1f)
				TryQuestClear(info);
		}
	}

	void OnQuestChange(QuestDatabase.EventType type, string key)
	{
		if (type == QuestDatabase.EventType.Add)
			questUI.AddElement(key, true);
		else
			questUI.RemoveElement(key);
	}

	List<QuestDatabase.QuestData> ActiveQuests()
	{
		var list = new List<QuestDatabase.QuestData>();
		foreach (var data in questDB.record.mainQuestKeys)
			if (!data.isClear) list.Add(data);
		foreach (var data in questDB.record.normalQuestKeys)
			if (!data.isClear) list.Add(data);
		return list;
	}

	/// <summary>
	/// Adds count to every target named key of the active quests. In a one-by-one quest a target
	/// counts only once the targets before it are met. A REPORT target is met by arriving at the
	/// Palace once the target before it is met.
	/// </summary>
	public void CheckQuestTarget(string key, int count = 1)
	{
		bool report = key == QuestTargetKeyList.MOVE_ + Define.PALACE;
		bool changed = false;
		foreach (var data in ActiveQuests())
		{
			var info = questDB.GetInfo(data.key);
			for (int i = 0; i < info.targets.Length; i++)
			{
				bool match = info.targets[i] == key || (report && info.targets[i] == QuestTargetKeyList.REPORT
					&& (i == 0 || info.@if[i - 1] <= data.progress[i - 1]));
				if (!match || (info.oneByOne == 1 && !IsMet(info, data.progress, i)))
					continue;

				data.progress[i] += count;
				changed = true;
			}
		}

		if (changed)
		{
			questDB.UpdateDatabase();
			questUI.RefreshProgress();
		}
	}

	static bool IsMet(QuestDatabase.QuestInfo info, int[] progress, int index)
	{
		for (int i = 0; i < index; i++)
		{
			if (info.@if[i] > progress[i])
				return false;
		}
		return true;
	}

	/// <summary>
	/// The share of the targets met, each target counting up to its goal: 0 to 1.
	/// </summary>
	public float GetProgressRatio(string key)
	{
		var info = questDB.GetInfo(key);
		var progress = questDB.GetProgress(key);
		if (info.targets.Length == 0 || progress.Length != info.targets.Length)
			return info.targets.Length == 0 ? 1f : 0f;

		float sum = 0f;
		for (int i = 0; i < info.targets.Length; i++)
			sum += info.@if[i] <= 0 ? 1f : Mathf.Clamp01((float)progress[i] / info.@if[i]);
		return sum / info.targets.Length;
	}

	public bool IsActiveQuest(string key)
	{
		return questDB.IsActiveQuest(key);
	}

	public bool IsFinishQuest(string key)
	{
		return questDB.IsFinishQuest(key);
	}

	/// <summary>
	/// True while an active quest plays its area boss in hard mode.
	/// </summary>
	public bool IsInprogressAreaCatResearch(string bossName)
	{
		foreach (var data in ActiveQuests())
		{
			if (questDB.GetInfo(data.key).hardMode == bossName)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Clears an active quest whose targets are all met: it grants the rewards and unlocks, raises
	/// the camp rank of a rank quest and reports the clear. Without the cool time the next quests
	/// start at the next tick.
	/// </summary>
	public bool TryQuestClear(QuestDatabase.QuestInfo info, bool useCoolTime = true)
	{
		if (!IsActiveQuest(info.key) || GetProgressRatio(info.key) < 1f)
			return false;

		questDB.RemoveQuestKeys(info.key);
		if (!useCoolTime)
		{
			foreach (var data in questDB.GetInProgressMainQuestKeys())
				if (data.key == info.key) data.coolTime = 0f;
			foreach (var data in questDB.GetInProgressNormalQuestKeys())
				if (data.key == info.key) data.coolTime = 0f;
			questDB.UpdateDatabase();
		}

		// A cat reward is shown as an unlock: it comes through the quest's check keys.
		for (int i = 0; i < info.rewardKinds.Length; i++)
		{
			if (!IDatabase<CatDatabase>.inst.cats.ContainsKey(info.rewardKeys[i]))
				IDatabase<UserDatabase>.inst.ProcessReward(info.rewardKinds[i], info.rewardKeys[i], info.rewards[i]);
		}
		IDatabase<UnlockDatabase>.inst.TryProcessUnlock(info.checkKeys);
		if (info.isCampLevel == 1)
			AreaManager.inst.AreaLevelUp();

		FirebaseManager.LogEventQuestComplete(info);
		return true;
	}
}
