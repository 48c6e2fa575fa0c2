/*
 * Runs a periodic reward box. Once "UI_SupportBox" is unlocked, UpdateBox checks every second
 * whether play time has reached the next box time kept in SupportDatabase and shows the present
 * button when it has. If the box stays unclaimed for the tip cycle, it shows a tip toast. OnClick
 * schedules the next box with a random period shortened by SupportBonus mastery and picks an
 * unlocked reward by weight, with snack weights boosted. It then scales and floors the amount,
 * grants it and opens the reward popup. The box icon follows the mastery level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System;

public class SupportBox : MonoBehaviour
{
	[SerializeField] private Button presentButton;
	[SerializeField] private RewardPopup rewardPopup;
	[SerializeField] private SpriteChanger changer;

	private SupportDatabase supportDB;

	private void Awake()
	{
	}

	private void Start()
	{
		supportDB = SupportDatabase.inst;
		RefreshIcon();
		MasteryDatabase.inst.AddLevelUpListener(OnLevelUp);

		// update box
		var unlock = UnlockDatabase.inst;
		if (!unlock.IsUnlockKey("UI_SupportBox"))
		{
			unlock.AddUnlockEvent(OnUnlockSupportBox);
			// An inactive object runs no coroutines, so UpdateBox waits until OnUnlockSupportBox
			// reactivates it.
			gameObject.SetActive(false);
		}
		else
			StartCoroutine(UpdateBox());
	}

	private void OnUnlockSupportBox(string key, UnlockDatabase.UnlockInfo info)
	{
		if (key == "UI_SupportBox")
		{
			UnlockDatabase.inst.RemoveUnlockEvent(OnUnlockSupportBox);
			// The object is activated before StartCoroutine because a coroutine cannot start on an
			// inactive object.
			gameObject.SetActive(true);
			StartCoroutine(UpdateBox());
		}
	}

	private IEnumerator UpdateBox()
	{
		float activeTime = 0f;
		while (true)
		{
			bool isActive = supportDB.GetNextSupportBoxTime() - GameManager.inst.playTime <= 0f;
			presentButton.gameObject.SetActive(isActive);

			yield return new WaitForSeconds(1f);

			// Counts consecutive one-second checks during which the box was available; any
			// unavailable check resets the count.
			if (isActive)
				activeTime++;
			else
				activeTime = 0f;

			// 일정 시간 이상 대기상태면 팁 출력
			if (activeTime >= TipDatabase.inst.property.supportBoxTipCycle)
			{
				// Resetting the counter repeats the tip once per cycle while the box stays
				// unclaimed. Passing the instance ID lets Toast drop a duplicate that is still
				// queued.
				activeTime = 0f;
				Toast.inst.Show(Toast.Type.top, TipDatabase.inst.situationTip["Tip_SupportBox"].randomText, GetInstanceID());
			}
		}
	}

	private void OnLevelUp(MasteryKind kind)
	{
		if (kind == MasteryKind.SupportBonus)
			RefreshIcon();
	}

	public void OnClick()
	{
		// Checked again because the button state can be up to a second old.
		if (supportDB.GetNextSupportBoxTime() - GameManager.inst.playTime <= 0f)
		{
			int masteryLevel = MasteryDatabase.inst.GetCurrentLevel(MasteryKind.SupportBonus);
			// For example, an AppearRatio of 0.2 gives 0.8, so a random period of 100 schedules
			// the next box 80 after the current play time.
			float modifyCoolTime = 1f - Calculator.MasterySupportBonus.AppearRatio(masteryLevel);
			supportDB.SetNextSupportBoxTime(GameManager.inst.playTime + UnityEngine.Random.Range(supportDB.property.supportBoxPeriodMin, supportDB.property.supportBoxPeriodMax) * modifyCoolTime);

			// Give a reward based on probability.
			var user = UserDatabase.inst;
			var item = ItemDatabase.inst;
			string randomKey = RandomItemKey(masteryLevel);
			var info = SupportDatabase.inst.supportBoxes[randomKey];
			double calcReward = Calculator.SupportBoxReward(randomKey, AreaManager.inst.campLevel);
			// For example, a calculated reward of 125 with a RewardRatio of 0.1 gives 125 × 1.1 =
			// 137.5, floored to 137.
			double masteryRatio = Calculator.MasterySupportBonus.RewardRatio(masteryLevel) + 1f;
			double reward = Math.Floor(calcReward * masteryRatio);
			UserDatabase.inst.ProcessReward(info.itemKind, randomKey, reward);

			FirebaseManager.LogEventGetObject(info.itemKind, randomKey, reward, ItemGetPath.supportBox);

			rewardPopup.InitSupportBox(AtlasManager.Get("ItemIconAtlas").Find(randomKey), info.itemKind, randomKey, reward, UIStringKey.supportbox_title, UIStringKey.supportbox_text);
			presentButton.gameObject.SetActive(false);

			QuestManager.inst.CheckQuestTarget("SUPPORTBOX_OPEN", 1);
		}
	}

	private void RefreshIcon()
	{
		int level = MasteryDatabase.inst.GetCurrentLevel(MasteryKind.SupportBonus);
		// Level 3 and up uses sprite 2, levels 1–2 use sprite 1, and level 0 uses sprite 0.
		if (level >= 3)
		{
			changer.Change(2);
		}
		else if (level >= 1)
		{
			changer.Change(1);
		}
		else
		{
			changer.Change(0);
		}
	}

	private string RandomItemKey(int masteryLevel)
	{
		var item = ItemDatabase.inst;
		var unlock = UnlockDatabase.inst;

		var keyList = new List<string>();
		// Keeps only the boxes whose unlockKeys pass IsUnlockKeys.
		foreach (var pair in supportDB.supportBoxes)
		{
			if (unlock.IsUnlockKeys(supportDB.supportBoxes[pair.Key].unlockKeys))
			{
				keyList.Add(pair.Key);
			}
		}

		// For example, a SnackRatio of 0.5 turns a snack weight of 10 into 15, while non-snack
		// weights stay unchanged.
		float snackMasteryRatio = Calculator.MasterySupportBonus.SnackRatio(masteryLevel) + 1f;
		float[] percentArray = new float[keyList.Count];
		for (int i = 0; i < keyList.Count; i++)
		{
			var info = supportDB.supportBoxes[keyList[i]];
			percentArray[i] = info.probability;
			if (item.IsSnackKey(info.key))
			{
				percentArray[i] *= snackMasteryRatio;
			}
		}

		return keyList[GameUtils.RandomIndex(percentArray)];
	}
}
