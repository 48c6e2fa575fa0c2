/*
 * Moves one catnip slot through its growth cycle and saves that cycle in the mini-game database
 * under the slot's key. Taps go through CheckPlant. A ripe plant bounces and turns into a random
 * reward, and a reward already in the pot flies to the HUD and is paid out. In any other state,
 * the product kind selected on the owning Catnip decides whether seed, water or fertiliser is
 * used. While the slot has a pot, Update recomputes the remaining grow time every frame from a
 * saved start time, then shows the countdown, the water prompt or the fertiliser cost. Init has to
 * run before any tap, because it binds the owner and key and rebuilds the pot from saved state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CatnipPoint : MonoBehaviour, IPointerClickHandler
{
	/// <summary>
	/// Shared by all slots. Counts snack rewards still flying to the HUD; fur rewards are not
	/// counted.
	/// </summary>
	private static int _uiItemAniCnt = 0;
	public static int uiItemAniCnt { get { return _uiItemAniCnt; } set { _uiItemAniCnt = value; } }

	[SerializeField]
	private Sprite[] plantSprites;

	private FlowerpotInfo flowerpotInfo { get; set; }
	private Catnip catnip { get; set; }
	private GameObject snackGo { get; set; }
	private int key { get; set; }

	/// <summary>
	/// Holds the current UTC time as a TimeSpan of absolute ticks, so subtracting beginTicks gives
	/// the elapsed time.
	/// </summary>
	private TimeSpan currentDate;

	private TimeSpan beginTicks;

	/// <summary>
	/// Time left in the current timed step. Init and UpdateTicks set it, and AddWater reads it to
	/// refuse watering while a timer runs.
	/// </summary>
	private TimeSpan remainTicks;

	/// <summary>
	/// Any remaining time at or below one second counts as finished.
	/// </summary>
	private TimeSpan ZERO_TICS = TimeSpan.FromSeconds(1);

	private TimeSpan targetTicks_sprout = new TimeSpan();
	private TimeSpan targetTicks_bud = new TimeSpan();

	public bool isFlowerpot { get; private set; }
	/// <summary>
	/// A slot can be harvested when its step is at least 2 and its timer has run out.
	/// </summary>
	public bool highlight
	{
		get
		{
			if (isFlowerpot == false)
				return false;

			return (flowerStep >= 2 && remainTicks <= ZERO_TICS);
		}
	}
	/// <summary>
	/// Values below 100 are FlowerStep growth stages. A value of 100 plus a reward kind marks a
	/// slot that holds an unclaimed reward.
	/// </summary>
	private int flowerStep { get; set; }

	/// <summary>
	/// Cost of finishing the current timer with fertiliser. UpdateTicks sets it while the
	/// fertiliser prompt is shown.
	/// </summary>
	private int fertilizerValue { get; set; }

	private UserDatabase UserDB { get { return IDatabase<UserDatabase>.inst; } }
	private MiniGameDatabase miniDB { get { return IDatabase<MiniGameDatabase>.inst; } }

	void Awake()
	{
		// The target durations are read from the mini-game database in seconds.
		targetTicks_sprout = TimeSpan.FromSeconds(GetTargetTick(FlowerStep.Sprout));
		targetTicks_bud = TimeSpan.FromSeconds(GetTargetTick(FlowerStep.Bud));
	}

	void Update()
	{
		if (isFlowerpot == true)
			UpdateTicks();
	}

	/// <summary>
	/// Rebuilds a slot from saved data. AddFlowerpot(true) must run before the switch, because it
	/// loads the beginTicks that the remaining time is measured from. Steps that have no timer
	/// start as finished.
	/// </summary>
	public void Init(Catnip catnip, int key)
	{
		this.catnip = catnip;
		this.key = key;
		isFlowerpot = miniDB.GetCatnipFlowerpotNumber(this.key) > 0 ? true : false;
		flowerStep = miniDB.GetCatnipState(this.key);
		getReward = false;

		if (isFlowerpot == true)
		{
			AddFlowerpot(true);
			currentDate = new TimeSpan(TimeManager.inst.utcNow.Ticks);
			switch(flowerStep)
			{
				case (int)FlowerStep.Sprout:
					remainTicks = targetTicks_sprout - (currentDate - beginTicks);
					break;
				case (int)FlowerStep.Bud:
					remainTicks = targetTicks_bud - (currentDate - beginTicks);
					break;
				default:
					remainTicks = ZERO_TICS;
					break;
			}
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		CheckPlant();
	}

	public void BuyFlowerpot()
	{
		AddFlowerpot();
	}

	/// <summary>
	/// Ripe and reward states are handled first and return early. Any other state falls through to
	/// the selected product, which acts only on a slot that holds a pot.
	/// </summary>
	private void CheckPlant()
	{
		catnip.currPoint = this;
		if (flowerStep == (int)FlowerStep.Bud + 1)
		{
			// getReward stays true for the whole bounce, so extra taps can't start a second
			// coroutine.
			if(getReward == true)
				return;

			getReward = true;
			StartCoroutine(ScaleUpdate(2.0f));
			return;
		}
		else if (flowerStep >= 100)
		{
			// If the saved ready flag is off, an error is logged and the tap is handled as a
			// product tap.
			if (miniDB.GetCatnipSnackReady(key) == true)
			{
				UIItemMoveAnimation item = ObjectPoolManager.inst.GetNewObjectComponent<UIItemMoveAnimation>("UIItemMoveAnimation");
				Vector3 end;
				Vector3 endScale = flowerpotInfo.plant.rectTransform.localScale;
				UnityEngine.Events.UnityAction action = null;

				// A fur reward flies to the money counter and leaves the shared counter alone. Any
				// other reward adds one to the counter, and the finish callback takes it back off.
				if (snackGo.GetComponentInChildren<Image>().sprite.name == ItemNames.Fur)
				{
					end = UI.inst.GetRewardTargetPosition(ItemKind.Money, ItemNames.Fur);
					action = null;
				}
				else
				{
					end = UI.inst.GetRewardTargetPosition(ItemKind.Snack);
					_uiItemAniCnt += 1;
					action = () =>
					{
						_uiItemAniCnt -= 1;
					};
				}

				item.Init(snackGo.GetComponentInChildren<Image>().sprite, transform.root.GetComponent<Canvas>(), flowerpotInfo.plant.rectTransform, flowerpotInfo.plant.transform.position, end, flowerpotInfo.plant.transform.position + Vector3.up * 5 + Vector3.right * UnityEngine.Random.Range(-10.0f, 10.0f), end + new Vector3(UnityEngine.Random.Range(-4, 4), 0, 0), Vector3.one, false, UnityEngine.Random.Range(-0.00036f, 0.00036f) * 1000000.0f, true, 3.0f, action);

				item.transform.rotation = flowerpotInfo.plant.transform.rotation;

				SoundManager.inst.Play2DSE("Sound/Pickup&Clicks25 - Mono");

				// The reward is paid out from its sprite before the slot returns to the seed
				// stage, where a new seed can go in.
				AddSnack();

				flowerStep = (int)FlowerStep.Seed;
				miniDB.SetCatnipState(key, flowerStep);
				miniDB.SetCatnipSnackReady(key, false);
				ChangePlant(flowerStep);
				flowerpotInfo.ResetPlantTransform();
				return;
			}
			else
			{
				Debug.LogError("있을 수 없는 상황임");
			}
		}

		switch (catnip.productKind) 
		{
			case CatnipProductKind.None:
				break;

			case CatnipProductKind.FlowerPot:
				break;

			case CatnipProductKind.Seed:
				if (isFlowerpot == true)
					AddSeed();
				break;

			case CatnipProductKind.Water:
				if (isFlowerpot == true)
					AddWater();
				break;

			case CatnipProductKind.Fertilizer:
				if (isFlowerpot == true)
					AddFertilizer();
				break;

			default:
				Debug.LogError("ProductKind Error!!");
				break;
		}
	}

	/// <summary>
	/// 식물의 이미지를 변경하고, 변경된 단계를 세이브함.
	/// </summary>
	/// <param name="step">Step.</param>
	void ChangePlant(int step, bool affectUpgradeEffect = false)
	{
		// The soil is hidden for the bud and ripe stages and shown for every other stage.
		if (step == (int)FlowerStep.Bud || step == (int)FlowerStep.Bud + 1)
			flowerpotInfo.soil.SetActive(false);
		else
			flowerpotInfo.soil.SetActive(true);

		// Growth stages use the sprite at their index, so plantSprites needs an entry for each
		// stage below 100.
		if (step < 100)
		{
			flowerStep = step;
			flowerpotInfo.plant.enabled = true;
			flowerpotInfo.plant.sprite = plantSprites[step];
			flowerpotInfo.plant.rectTransform.localRotation = Quaternion.identity;
			flowerpotInfo.plant.rectTransform.localScale = Vector2.one;

			// The bubble effect plays only for upgrades made by water or a finished bud timer, and
			// only from the sprout stage on.
			if (affectUpgradeEffect == true && (step >= (int)FlowerStep.Sprout))
				Instantiate<Transform>(Resources.Load<Transform>("BubbleParticle"), transform.position, Quaternion.identity);
		}
		else
		{
			// This branch leaves flowerStep unchanged. It rebuilds the reward object from the
			// saved state, using the same resource name as SetSnack.
			int rewardKind = miniDB.GetCatnipState(key);
			RectTransform rt = Instantiate(Resources.Load<RectTransform>("CatnipRewards/" + (FlowerStep)(rewardKind + 1)));
			rt.SetParent(flowerpotInfo.plant.transform);

			GameUtils.StretchRectTransform(rt);
			snackGo = rt.gameObject;

			flowerpotInfo.plant.enabled = false;
		}

		// The ripe stage is drawn at 1.5 times size. ScaleUpdate bounces it from this size.
		if (step == (int)FlowerStep.Bud + 1)
			flowerpotInfo.plant.rectTransform.localScale = Vector3.one * 1.5f;

		miniDB.SetCatnipState(key, flowerStep);
	}

	/// <summary>
	/// 화분을 추가함.
	/// </summary>
	void AddFlowerpot(bool onAwake = false)
	{
		RectTransform newFlowerpotInfo = ObjectPoolManager.inst.GetObjectComponent<RectTransform>("FlowerpotInfo");
		newFlowerpotInfo.SetParent(transform, false);
		newFlowerpotInfo.anchoredPosition = Vector2.zero;
		newFlowerpotInfo.localScale = Vector3.one;

		miniDB.SetCatnipFlowerpotNumber(key, 1);
		
		isFlowerpot = true;

		flowerpotInfo = newFlowerpotInfo.GetComponent<FlowerpotInfo>();
		flowerpotInfo.Init();
		// A new pot starts ready for a seed, as a pot does after a harvest.
		ChangePlant(onAwake ? flowerStep : (int)FlowerStep.Seed);

		beginTicks = TimeSpan.FromTicks(miniDB.GetCatnipBeginTime(key));

		if(onAwake == false)
		{
			catnip.SetFlowerpotPrice();
			SoundManager.inst.Play2DSE("Sound/DropBook01 - Mono");
			QuestManager.inst.CheckQuestTarget("CATNIP_PLACE_" + CatnipProductKind.FlowerPot);
		}
	}

	/// <summary>
	/// 씨앗을 추가함.
	/// </summary>
	void AddSeed()
	{
		// A seed only goes into an empty pot. At any later stage it is ignored.
		if (flowerStep == (int)FlowerStep.Seed)
		{
			SoundManager.inst.Play2DSE("Sound/Pumpkin Seeds Scoop");
			QuestManager.inst.CheckQuestTarget("CATNIP_PLACE_" + CatnipProductKind.Seed);
			ChangePlant((int)FlowerStep.Seed + 1);
		}
	}

	/// <summary>
	/// 물을 추가함.
	/// </summary>
	void AddWater()
	{
		// Water is refused with a tip while a timer runs, and is ignored when no water prompt is
		// shown.
		if (remainTicks > ZERO_TICS)
		{
			Toast.inst.Show(Toast.Type.top, IDatabase<TipDatabase>.inst.situationTip["Tip_CatnipWater"].randomText, this.GetInstanceID());
			return;
		}
		else if (flowerpotInfo.needWater.activeInHierarchy)
		{
			flowerpotInfo.waterAnime.gameObject.SetActive(true);
			flowerpotInfo.waterAnime.SetTrigger("play");
			StartCoroutine(FinishWater()); 
		}
		else
			return;

		// Watering starts a new timer from now and moves the plant to the next stage.
		beginTicks = new TimeSpan(TimeManager.inst.utcNow.Ticks);
		miniDB.SetCatnipBeginTime(key, beginTicks.Ticks);

		ParticleSystem particle = ObjectPoolManager.inst.GetObjectComponent<ParticleSystem>("WaterEffect");
		particle.transform.position = flowerpotInfo.needWater.transform.position;

		SoundManager.inst.Play2DSE("Sound/DropFluidPWMB11 - Mono");
		QuestManager.inst.CheckQuestTarget("CATNIP_PLACE_" + CatnipProductKind.Water);
		ChangePlant(flowerStep + 1, true);

	}

	/// <summary>
	/// 비료를 추가함.
	/// </summary>
	void AddFertilizer()
	{
		// Fertiliser only works while its prompt is visible. UpdateTicks shows the prompt during a
		// running timer when fertiliser is the selected product. The cost is paid before any
		// effect happens.
		if (!flowerpotInfo.needFertilizer.activeInHierarchy)
		{
			Toast.inst.Show(Toast.Type.top, IDatabase<TipDatabase>.inst.situationTip["Tip_CatnipFertilizer"].randomText, this.GetInstanceID());
			return;
		}
		else if (UserDB.GetFertilizer() >= fertilizerValue)
		{
            UserDB.AccumFertilizer(-fertilizerValue);
            FirebaseManager.LogEventUseFertilizer((FlowerStep)flowerStep);

            catnip.SetFertilizer();
		}
		else
		{
			Toast.inst.Show(Toast.Type.bottom, UIStringKey.message_not_have_fertilizer, this.GetInstanceID());
			return;
		}

		if (flowerpotInfo.needFertilizer.activeInHierarchy)
		{
			flowerpotInfo.fertilizerAnime.gameObject.SetActive(true);
			flowerpotInfo.fertilizerAnime.SetTrigger("play");
			StartCoroutine(FinishFertilizer());
		}
		else
			return;

		// With the start time set to minus the sprout duration, the elapsed time becomes now plus
		// that duration. The remaining time of either timed stage then drops far below zero, so
		// the next update finishes the timer.
		beginTicks = -targetTicks_sprout;
		miniDB.SetCatnipBeginTime(key, beginTicks.Ticks);

		ParticleSystem particle = ObjectPoolManager.inst.GetObjectComponent<ParticleSystem>("FertilizerEffect");
		particle.transform.position = flowerpotInfo.needFertilizer.transform.position;

		SoundManager.inst.Play2DSE("Sound/DropBook08 - Mono");

		QuestManager.inst.CheckQuestTarget("CATNIP_PLACE_" + CatnipProductKind.Fertilizer);
	}

	/// <summary>
	/// 캣립이 자라는 시간을 계산하여, 필요한 정보들을 갱신함
	/// </summary>
	void UpdateTicks()
	{
		// Only the seeded stage and the two timed stages are tracked. The seeded stage has no
		// timer, so it counts as finished and shows the water prompt.
		if (flowerStep == (int)FlowerStep.Seed + 1 || flowerStep == (int)FlowerStep.Bud
		    || flowerStep == (int)FlowerStep.Sprout)
		{
			currentDate = new TimeSpan(TimeManager.inst.utcNow.Ticks);
			switch (flowerStep)
			{
				case (int)FlowerStep.Sprout:
					remainTicks = targetTicks_sprout - (currentDate - beginTicks);
					break;
				case (int)FlowerStep.Bud:
					remainTicks = targetTicks_bud - (currentDate - beginTicks);
					break;
				default:
					remainTicks = ZERO_TICS;
					break;
			}

			if (remainTicks > ZERO_TICS)
			{
				flowerpotInfo.remainTick.gameObject.SetActive(true);
				// Shows minutes and seconds, with hours added into the minutes. For example, 1 h 5
				// min 3 s is shown as "65:03".
				flowerpotInfo.remainTick.text = string.Format("{0}:{1:00}", remainTicks.Hours * 60 + remainTicks.Minutes, remainTicks.Seconds);

				flowerpotInfo.needWater.SetActive(false);
				if (catnip.productKind == CatnipProductKind.Fertilizer)
					flowerpotInfo.needFertilizer.SetActive(true);
				else
					flowerpotInfo.needFertilizer.SetActive(false);

				if (flowerpotInfo.needFertilizer.activeInHierarchy)
				{
					// Example: 4 min 10 s remaining costs 5 fertiliser, while exactly 4 min costs
					// 4. Hours count as 60 minutes each.
					fertilizerValue = remainTicks.Hours * 60 + remainTicks.Minutes;
					if (remainTicks.Seconds > 0)
					{
						fertilizerValue++;
					}
					flowerpotInfo.fertilizer.text = "x" + fertilizerValue.ToString();
				}
			}
			else
			{
				// A finished bud ripens on its own. Any other finished stage waits for water.
				if (flowerStep == (int)FlowerStep.Bud)
					ChangePlant(flowerStep + 1, true);
				else
					flowerpotInfo.needWater.SetActive(true);
				flowerpotInfo.remainTick.gameObject.SetActive(false);
				flowerpotInfo.needFertilizer.SetActive(false);
			}
		}
	}

	double GetTargetTick(FlowerStep kind)
	{
		MiniGameDatabase.CatnipTargetTime target = miniDB.catnipTargetTime[kind];
		double targetTick = target.targetTime;

		return targetTick;
	}

	/// <summary>
	/// Turns a ripe plant into a reward. The first reward ever given is kind 0, and later ones come
	/// from GetRewardRatio. The state is saved as 100 plus the kind, with the ready flag set, so
	/// Init can rebuild it.
	/// </summary>
	void SetSnack()
	{
		int rewardKind = 0;
		if (miniDB.GetCatnipFirstSnack() == true)
			rewardKind = GetRewardRatio();
		else
			miniDB.SetCatnipFirstSnack(true);
		flowerStep = 100 + rewardKind;
		flowerpotInfo.plant.enabled = false;
		flowerpotInfo.soil.SetActive(true);
		miniDB.SetCatnipState(key, flowerStep);
		miniDB.SetCatnipSnackReady(key, true);

		// The reward prefab is named after the FlowerStep value one above the stored state.
		RectTransform rt = Instantiate(Resources.Load<RectTransform>("CatnipRewards/" + (FlowerStep)(flowerStep + 1)));
		rt.SetParent(flowerpotInfo.plant.transform);
		GameUtils.StretchRectTransform(rt);
		snackGo = rt.gameObject;

		ObjectPoolManager.inst.GetObjectComponent<Transform>("StarEffect").position = transform.position;
		SoundManager.inst.Play2DSE("Sound/Ta-Da - Chimes");
	}

	/// <summary>
	/// Pays out by the reward sprite's name. Fur gives 20 to 30 and fertiliser gives 10 to 20,
	/// because the integer Random.Range excludes its upper bound. Any other name gives one snack of
	/// that name.
	/// </summary>
	void AddSnack()
	{
		string name = snackGo.GetComponentInChildren<Image>().sprite.name;
		int number = 0;

		if(name == ItemNames.Fur)
		{
			number = UnityEngine.Random.Range(20, 31);
			IDatabase<UserDatabase>.inst.ProcessReward(ItemKind.Money, ItemNames.Fur, number);
            FirebaseManager.LogEventGetObject(ItemKind.Money, ItemNames.Fur, number, ItemGetPath.catnip);
        }
		else if(name == "Fertilizer")
		{
			number = UnityEngine.Random.Range(10, 21);
			IDatabase<UserDatabase>.inst.ProcessReward(ItemKind.Item, "Fertilizer", number);
			catnip.SetFertilizer();
            FirebaseManager.LogEventGetObject(ItemKind.Item, "Fertilizer", number, ItemGetPath.catnip);
        }
		else
		{
			number = 1;
			IDatabase<UserDatabase>.inst.ProcessReward(ItemKind.Snack, name, number);
            FirebaseManager.LogEventGetObject(ItemKind.Snack, name, number, ItemGetPath.catnip);
        }

		QuestManager.inst.CheckQuestTarget("CATNIP_HARVEST");
		IDatabase<AchievementDatabase>.inst.AccumAchievementGoalCount("CatnipGrow", 1);

		ObjectPoolManager.inst.Return(snackGo);
		snackGo = null;
    }

	/// <summary>
	/// Picks a reward by cumulative weight. Six snack kinds come first, each weight raised by the
	/// snack mastery bonus, then fur and fertiliser, which are returned as 6 and 7. Example: snack
	/// weights of 1 each, fur 2 and fertiliser 2 give running totals 1 to 6, then 8 and 10. A roll
	/// of 7.3 is first below a total at 8, index 6, which is second to last, so the result is 6.
	/// </summary>
	int GetRewardRatio()
	{
		int result = 0;

		List<float> ratioList = new List<float>();
		List<SnackKind> snackKindList = new List<SnackKind>();

		int snackMasteryCurrentLevel = IDatabase<MasteryDatabase>.inst.GetCurrentLevel(MasteryKind.CatnipSnack);
		float snackMasteryRatio = Calculator.MasteryCatnip.SnackBonusRatio(snackMasteryCurrentLevel);

		for (SnackKind i = SnackKind.Snack_Dmg; (int)i < 6; i++)
		{
			ratioList.Add(miniDB.catnipRewardRatio[i].rewardRatio + (miniDB.catnipRewardRatio[i].rewardRatio * snackMasteryRatio));
			snackKindList.Add(i);
		}

		ratioList.Add(miniDB.catnip2RewardRatio[ItemNames.Fur].rewardRatio);
		ratioList.Add(miniDB.catnip2RewardRatio["Fertilizer"].rewardRatio);
		float[] ratioListTotalValue = new float[ratioList.Count];
		ratioListTotalValue[0] = ratioList[0];
		for (int i = 1; i < ratioList.Count; i++)
		{
			ratioListTotalValue[i] = ratioListTotalValue[i - 1] + ratioList[i];
		}

		float randomNumber = UnityEngine.Random.Range(0, ratioListTotalValue[ratioListTotalValue.Length - 1]);

		for (int i = 0; i < ratioListTotalValue.Length; i++)
		{
			// The last entry also catches a roll equal to the full total, which the float
			// Random.Range can return.
			if (randomNumber < ratioListTotalValue[i] || i == ratioListTotalValue.Length - 1)
			{
				if (i == ratioListTotalValue.Length - 2)
					result = 6;
				else if (i == ratioListTotalValue.Length - 1)
					result = 7;
				else
					result = (int)snackKindList[i];
				break;
			}
		}

		return result;
	}

	bool getReward = false;

	/// <summary>
	/// Bounces the plant's scale for the given time, then resets the scale and creates the reward.
	/// Each axis moves at 4.5 units per second and turns back at random limits. A boing plays each
	/// time another quarter of the time has passed, so a 2 s run plays it at 0, 0.5, 1 and 1.5 s.
	/// </summary>
	IEnumerator ScaleUpdate(float time)
	{
		Vector2 targetScale = (Vector2)flowerpotInfo.plant.transform.localScale;
		float accumTime = 0;
		Vector2 vel = new Vector2(1.5f, 1.5f);
		Vector2 dir = new Vector2(1, -1);
		Vector2 minLimit = new Vector2(UnityEngine.Random.Range(0.8f, 1.0f), UnityEngine.Random.Range(0.8f, 1.0f));
		Vector2 maxLimit = new Vector2(UnityEngine.Random.Range(1.55f, 1.6f), UnityEngine.Random.Range(1.55f, 1.6f));
        int SEMaxCnt = 3;
        int SECurrCnt = 0;
        while (true)
		{
            if (accumTime >= time / (SEMaxCnt + 1) * SECurrCnt)
            {
                SoundManager.inst.Play2DSE("Sound/boing");
                SECurrCnt += 1;
            }

			yield return null;
			accumTime += TimeManager.inst.deltaTime;
			float t = accumTime / time;
			if (targetScale.x <= minLimit.x || targetScale.x >= maxLimit.x)
			{ 
				dir.x *= -1;
			}

			if (targetScale.y <= minLimit.y || targetScale.y >= maxLimit.y)
			{ 
				dir.y *= -1; 
			}


			targetScale += Vector2.Scale(vel, dir) * TimeManager.inst.deltaTime * 3;

			flowerpotInfo.plant.rectTransform.localScale = targetScale;

			if(t >= 1f)
			{
				flowerpotInfo.plant.rectTransform.localScale = Vector3.one;
				getReward = false;
				break;
			}
		}
		SetSnack();
	}

	/// <summary>
	/// Hides the fertiliser animation after 1.5 s, in the same way FinishWater hides the water
	/// animation.
	/// </summary>
	IEnumerator FinishFertilizer()
	{
		yield return new WaitForSeconds(1.5f);
		flowerpotInfo.fertilizerAnime.gameObject.SetActive(false);
	}
	IEnumerator FinishWater()
	{
		yield return new WaitForSeconds(1.5f);
		flowerpotInfo.waterAnime.gameObject.SetActive(false);
	}
}
