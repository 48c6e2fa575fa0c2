/*
 * Shows the player's currencies, the broom goods count and the event currency, and animates the
 * currency labels toward new values. Start builds one NumberInfo per default money kind, in order,
 * and subscribes to area, money and goods changes. A change to a default kind starts a coroutine
 * that moves the shown value to the new amount over half a second. Other kinds only refresh the
 * event label, and only while events are on. The broom block hides when the broom is not in use or
 * its count drops to zero, and its gauge follows the camp's broom timer every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VelvoMex.Singleton;
using System;
using Firebase.Analytics;

public class ResourceViewer : MonoBehaviour
{
	[System.Serializable]
	public struct NumberInfo
	{
		public MoneyKind moneyKind;
		public Text textComponent;

		public double targetNumber;
		public double showNumber;
		public double currNumber;

        public NumberInfo(MoneyKind kind, Text textComponent, double _userDB)
        {
            this.moneyKind = kind;
			this.textComponent = textComponent;
			this.targetNumber = _userDB;
			this.showNumber = _userDB;
			this.currNumber = _userDB;
		}
    }

	/// <summary>
	/// Set in Awake, so the last instance to wake is the one stored.
	/// </summary>
	public static ResourceViewer inst;

	[SerializeField] EventUI eventUI;
	[SerializeField] GoodsInventory goodsInventory;

	/// <summary>
	/// Matched to defaultMoneykinds by index, so at least four labels are needed.
	/// </summary>
	[SerializeField]
	private Text[] moneyLabels;

	[Header("빗자루 관련")]
	[SerializeField] GameObject broomRoot;
	[SerializeField] Text broomText;
	[SerializeField] Image broomGauge;

	[Header("이벤트 재화 관련")]
	[SerializeField] RectTransform eventRoot;
	[SerializeField] Image eventKind;
	[SerializeField] Text eventValue;

	CanvasGroup broomCanvasGroup;

	UserDatabase userDB;

	private int currBroom
	{
		get;
		set;
	}

	NumberInfo[] moneyList;
	public readonly MoneyKind[] defaultMoneykinds = new MoneyKind[] { MoneyKind.coin, MoneyKind.fur, MoneyKind.medal, MoneyKind.jelly };

	void Awake()
	{
		inst = this;
	}

	void Start()
	{
		broomCanvasGroup = broomRoot.GetComponentInChildren<CanvasGroup>();
		userDB = IDatabase<UserDatabase>.inst;
		moneyList = new NumberInfo[defaultMoneykinds.Length];

		for (int i = 0; i < defaultMoneykinds.Length; i++)
		{
			moneyList[i] = new NumberInfo(defaultMoneykinds[i], moneyLabels[i], userDB.GetMoney(defaultMoneykinds[i]));
			moneyList[i].textComponent.text = GameUtils.NumberToUnitString(userDB.GetMoney(defaultMoneykinds[i]));
		}

		if (!userDB.GetUseGoods(ItemNames.Broom))
		{
			broomRoot.SetActive(false);
		}
		else
		{
			SetCurrentBroom(ItemNames.Broom, userDB.GetGoodsCount(ItemNames.Broom));
		}

		ActivateEventButton();

		AreaManager.inst.AddChangeAreaListener(OnChangeArea);
		userDB.AddMoneyChangeListener(OnChangeMoney);
		userDB.AddGoodsChangeListener(OnChangGoodsCount);		
	}

	void Update()
	{
		// Fill is elapsed time over cycle length, for example 3 over 12 gives 0.25. Image clamps
		// the value to the range 0 to 1.
		broomGauge.fillAmount = CampManager.inst.broomElapsedTime / CampManager.inst.broomCycle;
	}

    public void ActivateEventButton()
    {
        if(GameDatabase.inst.useEvent)
        {
			eventRoot.gameObject.SetActive(true);
			eventKind.sprite = AtlasManager.Get(ItemKind.Money).Find(GameDatabase.inst.property.activeEventKey);
			// The event amount is rounded to the nearest int through a float before comma
			// formatting.
			eventValue.text = GameUtils.CommaString(Mathf.RoundToInt((float)UserDatabase.inst.GetMoney(GameDatabase.inst.GetEventMoneyKind())));
        }
        else
        {
            eventRoot.gameObject.SetActive(false);
        }
	}

    void OnChangeArea(AreaKind before, AreaKind after)	
 	{
		// Uses alpha instead of deactivating, so the broom block stays active but is seen only at
		// base camp.
		broomCanvasGroup.alpha = after == AreaKind.BaseCamp ? 1 : 0;
	}

	void OnChangeMoney(MoneyKind kind)
	{
		// add is the difference from the previous target, and each change starts its own coroutine
		// for just that difference, so overlapping changes add up. Example: target 100 becomes
		// 150, giving +50. If the amount drops to 120 before that finishes, a second coroutine
		// adds −30, and showNumber ends at 120.
		int index = FindDefaultIndex(kind);
		if (index != -1)
		{
			moneyList[index].currNumber = userDB.GetMoney(kind);
			double add = (moneyList[index].currNumber - moneyList[index].targetNumber);
			moneyList[index].targetNumber = moneyList[index].currNumber;
			StartCoroutine(CountMoneyUpdate(index, add));
		}
        else
        {
            if (GameDatabase.inst.useEvent)
            {
				eventValue.text = GameUtils.CommaString(Mathf.RoundToInt((float)UserDatabase.inst.GetMoney(GameDatabase.inst.GetEventMoneyKind())));
			}
        }
	}

	void OnChangGoodsCount(string key)
	{
		if (userDB.GetUseGoods(key))
		{
			SetCurrentBroom(key, userDB.GetGoodsCount(key));
		}
	}

	/// <summary>
	/// A count of zero or less hides the broom block and switches off the goods' use flag through
	/// the inventory.
	/// </summary>
	public void SetCurrentBroom(string key, int value)
	{
		this.currBroom = value;
		if (currBroom > 0)
		{
			broomRoot.SetActive(true);
		}
		else
		{
			broomRoot.SetActive(false);
			goodsInventory.SetUseGoods(key, false);
		}

		broomText.text = GameUtils.NumberToUnitString(currBroom);
	}

	int FindDefaultIndex(MoneyKind kind)
	{
		for (int i = 0; i < moneyList.Length; i++)
		{
			if (moneyList[i].moneyKind == kind)
			{
				return i;
			}
		}
		return -1;
	}

	public void OnEventMoneyButton()
	{
		eventUI.Init();
	}

	/// <summary>
	/// Each frame adds add·dt/duration, then reduces both the remaining add and the remaining
	/// duration, so the rate stays steady. When duration reaches zero, the remainder is added at
	/// once. Example: add 50, duration 0.5 and dt 0.1 give +10 per frame for five frames.
	/// </summary>
	IEnumerator CountMoneyUpdate(int moneyIndex, double add, float duration = 0.5f)
	{
		while (true)
		{
			yield return null;

			if (duration <= 0)
			{
				moneyList[moneyIndex].showNumber += add;
				moneyList[moneyIndex].textComponent.text = GameUtils.NumberToUnitString(Math.Round(moneyList[moneyIndex].showNumber));
				break;
			}

			double inc = add * TimeManager.inst.deltaTime / duration;
			moneyList[moneyIndex].showNumber += inc;
			add -= inc;
			duration -= TimeManager.inst.deltaTime;

			moneyList[moneyIndex].textComponent.text = GameUtils.NumberToUnitString(Math.Round(moneyList[moneyIndex].showNumber));
		}
	}
}
