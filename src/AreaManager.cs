/*
 * Tracks which area the player is in and the fuel used to travel between areas, storing area, fuel
 * and moving state in AreaDatabase. Awake scales the first two children to the screen aspect,
 * registers mastery and item listeners, and spawns the camp for the default area. Start either
 * finishes a trip that was interrupted or re-enters the current area, then loads the fuel limits.
 * Update shows the boss-area cooldown and refills fuel while not moving. ChangeAreaUpdate fades
 * out, stores the new area, sets music, camera and game state for its kind, notifies listeners,
 * then fades back in.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using VelvoMex;

public class AreaManager : MonoBehaviour 
{
	public static AreaManager inst { get; private set; }
	public string DEFAULT_AREA_KEY { get; set; }
	public AreaUI areaUI;
	public Transform floccusRoot { get { return _floccusRoot; } }
	public Transform itemRoot { get { return _itemRoot; } }
	public CatRegenPoint bossRegenPoint { get { return _bossRegenPoint; } }
	public AreaDatabase.AreaData currentAreaInfo { get { return db.currentAreaInfo; } }
	public int campLevel { get { return db.campLevel; } }
	public bool initialize { get; private set; } = false;
	public bool moving { get; set; }

	[Header("쿨타임 표시")]
	[SerializeField] RectTransform cooltimeLayout;
	[SerializeField] Text cooltimeText;
	[Header("일반 지형")]
	[SerializeField] Vector3[] catRegenPointPos = null;
	[SerializeField] SpriteChanger[] changers = null;
	[SerializeField] CatRegenPoint _bossRegenPoint;
	[Header("보스 지형")]
	public GameObject[] topography = null;
	[Header("아이템")]
	[SerializeField] Transform _floccusRoot;
	[SerializeField] Transform _itemRoot;
	int lastSecond = -1;

	private AreaDatabase db;
	private UnityAction<AreaKind, AreaKind> onChangeArea;
	private Coroutine incenseBurnerUpdate = null;

	public float maxFuel { get; private set; }
	public float secondPerIncFuel { get; private set; }

	private void Awake()
	{
		Vector2 res = GameObject.FindGameObjectWithTag("MainCanvas").GetComponent<CanvasScaler>().referenceResolution;
		// Height/width of the reference resolution times width/height of the screen: with a
		// 720x1280 reference, a 1080x1920 screen gives 1.778 * 0.5625 = 1.0, while a 1080x2400
		// screen gives 1.778 * 0.45 = 0.8.
		var scale = Vector3.one * (res.y / res.x) * ((float)Screen.width / (float)Screen.height);
		transform.GetChild(0).localScale = scale;
		transform.GetChild(1).localScale = scale;
		AreaManager.inst = this;
		this.db = IDatabase<AreaDatabase>.inst;
		// 마스터리 동기화
		IDatabase<MasteryDatabase>.inst.AddLevelUpListener(OnRefreshFuelData);
		// 기타 아이템 시간 변동
		IDatabase<UserDatabase>.inst.AddChangeGoodsRemainingTicksListener(OnChangeGoodsRemainingTime);

		DEFAULT_AREA_KEY = db.GetDefaultArea();
		// The camp is fetched from the pool by the key "<area>_CampManager"; ChangeBaseCamp later
		// relies on CampManager.inst holding it so the old camp can be returned.
		CampManager.inst = ObjectPoolManager.inst.GetNewObjectComponent<CampManager>(this.DEFAULT_AREA_KEY + "_CampManager");
		CampManager.inst.Initialize (true);
	}

	private void Start()
	{
		// 이동중일때 오프라인으로 나갔다가 돌아오면 목표 지점으로 이동하고 있어야함
		if (this.GetMoving() == true)
		{
			// Resumes a trip cut off while offline: with prevFuel 100, target cost 30 and current
			// fuel 80, 20 was already spent, so consume = 30 - 20 = 10 and fuel is set to 70.
			float consume = this.GetTargetFuel() - (this.GetPrevFuel() - this.GetFuel());
			this.SetFuel(this.GetFuel() - consume);
			this.ChangeArea(this.db.GetTargetArea(), false, true);
		}
		else
		{
			this.ChangeArea(this.db.GetCurrentArea(), false, true);
		}
		// Called directly because the listener registered in Awake only fires on a level-up, and
		// maxFuel stays 0 until this runs.
		this.OnRefreshFuelData(MasteryKind.FuelTank);
		UI.inst.RefreshMap();
		UI.inst.RefreshFuel();
		OnChangeGoodsRemainingTime(ItemNames.IncenseBurner);
		// Set last so the startup ChangeArea, which has no yield when not animated and so runs to
		// the end inside StartCoroutine, skips the schedule reset and quest progress.
		initialize = true;
	}

	private void Update()
	{
		if (this.currentAreaInfo.kind == AreaKind.BossArea)
		{
			// The remaining ticks are read as a DateTime so the minute and second can be
			// formatted; the text is only rebuilt when the second changes.
			var ticks = IDatabase<BossDatabase>.inst.GetAreaCatCoolDownTicks(currentAreaInfo.bossName);
			if (ticks > 0)
			{
				var prevTime = new System.DateTime(ticks);
				if (prevTime.Second != lastSecond)
				{
					this.lastSecond = prevTime.Second;
					if (cooltimeLayout.gameObject.activeInHierarchy == false)
					{
						cooltimeLayout.gameObject.SetActive(true);
					}
					cooltimeText.text = string.Format("{0:00} : {1:00}", prevTime.Minute, prevTime.Second);
				}
			}
			else
			{
				if (cooltimeLayout.gameObject.activeInHierarchy == true)
				{
					cooltimeLayout.gameObject.SetActive(false);
				}
			}
		}
		if (this.moving == false)
		{
			// Refills secondPerIncFuel units every five seconds of real time, e.g. a rate of 1
			// adds 0.2 per second; AccumlateFuel clamps the result to maxFuel.
			this.AccumlateFuel(this.secondPerIncFuel * (Time.unscaledDeltaTime / 5f));
		}
	}

	/// <summary>
	/// 지역 상태 변경시 호출될 리스너 추가
	/// </summary>
	/// <param name="onChangeArea"></param>
	public void AddChangeAreaListener(UnityAction<AreaKind, AreaKind> onChangeArea)
	{
		// 리스너 등록
		if (this.onChangeArea == null)
		{
			// The first listener is assigned and later ones are combined into one multicast
			// delegate, which ChangeAreaUpdate invokes with the old and new area kinds.
			this.onChangeArea = onChangeArea;
		}
		else
		{
			this.onChangeArea += onChangeArea;
		}
	}

	/// <summary>
	/// 지역 변환
	/// </summary>
	/// <param name="areaKey"></param>
	/// <param name="animated"></param>
	/// <param name="onAwake"></param>
	public void ChangeArea(string areaKey, bool animated = true, bool onAwake = false)
	{
		// Returns before the change is done when animated; callers must not expect currentAreaInfo
		// to be updated yet.
		this.StartCoroutine(this.ChangeAreaUpdate(areaKey, animated, onAwake));
	}

	IEnumerator ChangeAreaUpdate(string areaKey, bool animated, bool onAwake)
	{
		// The old kind and key are captured before SetCurrentArea so both fade branches and the
		// listeners see the area being left.
		AreaKind prev = this.currentAreaInfo.kind;
		// 다음 이전 지역 확인
		string prevKey = this.GetCurrentAreaKey();
		if (animated)
		{
			// 이벤트 지역이나 캣닢 미니 게임에서 나가는 경우
			if (prev == AreaKind.EventArea || prevKey == MiniGameKind.Catnip.ToString())
			{
				// All three branches fade out over 0.5 s; they differ only in the fade-in delay
				// further down.
				UI.inst.Fade(false, 0.5f);
				yield return new WaitForSeconds(0.5f);
			}
			// 다음 지형이 Palace, Catnip 미니 게임이면 Fade Out 지속
			else if (prev == AreaKind.BaseCamp && (areaKey == "Palace" || areaKey == Define.CATNIP))
			{
				UI.inst.Fade(false, 0.5f);
				yield return new WaitForSeconds(0.5f);
			}
			else
			{
				UI.inst.Fade(false, 0.5f);
				yield return new WaitForSeconds(0.5f);
			}

			SoundManager.inst.CrossFadeBGM(null, false, 1f);
		}

		if (initialize)
		{
			CatScheduleManager.inst.ResetSchedule(1f);
		}
		// 에어쿨러가 돌고 있는경우 시간 초기화
		if (onAwake == false)
		{
			// Only on a real move, not on the startup call, is the incense burner's remaining time
			// reset.
			IDatabase<UserDatabase>.inst.ResetGoodsRemainTicks(ItemNames.IncenseBurner);
		}

		// 보스 지형에서 나가는 경우 출현해있는 고양이 제거
		CatScheduleManager.inst.DisappearAreaCat();

		// From here currentAreaInfo is read from the database and the rest of the coroutine uses
		// it as the new area.
		this.db.SetCurrentArea(areaKey);
		UI.inst.RefreshMap();
		// 보스 지형들 모두 숨겨둠
		for (int i = 0; i < this.topography.Length; i++)
		{
			this.topography[i].SetActive(false);
		}
		// This flag stops fuel refill in Update; the stored moving flag that Start reads is
		// cleared separately by SetMoving near the end.
		this.moving = false;

		UI.inst.SetState(HidableUI.UIState.Normal);
		this.cooltimeLayout.gameObject.SetActive(false);
		// 베이스 캠프로
		if (this.IsBaseCamp())
		{
			// Base camp puts the camera at the origin and plays overrideBGM if set, otherwise the
			// forest track; ChangeBaseCamp then swaps the camp only if the key differs.
			MeowCamera.camPosition = Vector2.zero;
			CampManager.inst.RefreshAnimations();
			GameManager.inst.gameState = GameManager.GameState.Normal;
			SoundManager.inst.CrossFadeBGM(string.IsNullOrEmpty(this.currentAreaInfo.overrideBGM) ? "Sound/Nature_Forest" : "Sound/" + this.currentAreaInfo.overrideBGM, true, 1f);

            ChangeBaseCamp(areaKey, onAwake);
		}
		else
		{
            // Non-camp areas centre the camera on this object.
            MeowCamera.camPosition = transform.position;
			switch (this.currentAreaInfo.kind)
			{
			case AreaKind.BaseCamp:
				break;
			case AreaKind.BossArea:
				// Resetting lastSecond to -1 forces Update to redraw the cooldown text on the
				// first frame.
				this.lastSecond = -1;
				SoundManager.inst.CrossFadeBGM("Sound/Cave", true, 2f);
				GameManager.inst.gameState = GameManager.GameState.Normal;
				UI.inst.SetState(HidableUI.UIState.Normal);
				CatScheduleManager.inst.remainingTime = 3f;
				this.cooltimeLayout.gameObject.SetActive(true);
				break;
			case AreaKind.MiniGame:
				UI.inst.SetState(HidableUI.UIState.MiniGameReady);
				SoundManager.inst.CrossFadeBGM(string.IsNullOrEmpty(this.currentAreaInfo.overrideBGM) ? "Sound/wacky-races-loop01" : "Sound/" + this.currentAreaInfo.overrideBGM, true, 2f);
				GameManager.inst.gameState = GameManager.GameState.MiniGame;
				MiniGameUI.inst.SetAllGameActiveFalse();
				MiniGameUI.inst.StartMiniGame();
				break;
			case AreaKind.EventArea:
				GameManager.inst.gameState = GameManager.GameState.Normal;
				UI.inst.SetState(HidableUI.UIState.MiniGameReady);
				SoundManager.inst.CrossFadeBGM("Sound/royal waltz - loop", true, 2f);
				break;
			}
			// 지역별 스프라이트 변경
			for (int i = 0; i < this.changers.Length; i++)
			{
				// Every changer switches to the area's spriteIndex so the normal terrain matches
				// the new area.
				this.changers[i].Change(this.currentAreaInfo.spriteIndex);
			}
		}

		if (this.onChangeArea != null)
		{
			this.onChangeArea(prev, this.currentAreaInfo.kind);
		}

		// 플로커스
		var bundles = this.floccusRoot.GetComponentsInChildren<MoneyBundle>(true);
		for (int i = 0; i < bundles.Length; i++)
		{
			var b = bundles[i];
			b.GetReward(false);
		}

		if (this.initialize)
		{
			// The quest target is "MOVE_" plus the area key, e.g. "MOVE_Palace", and is skipped
			// during startup.
			QuestManager.inst.CheckQuestTarget("MOVE_" + this.currentAreaInfo.key, 1);
		}

		if (animated)
		{
			// 다음 지역으로 이동
			if (prev == AreaKind.EventArea || prevKey == MiniGameKind.Catnip.ToString())
			{
				// Leaving an event area or the catnip game, or going from base camp to Palace or
				// catnip, waits 0.25 s before fading in; other moves wait 0.5 s.
				yield return new WaitForSeconds(0.25f);
				UI.inst.Fade(true, 0.5f);
			}
			// 식당으로
			else if (prev == AreaKind.BaseCamp && (areaKey == "Palace" || areaKey == Define.CATNIP))
			{
				yield return new WaitForSeconds(0.25f);
				UI.inst.Fade(true, 0.5f);
			}
			else
			{
				yield return new WaitForSeconds(0.5f);
				UI.inst.Fade(true, 0.5f);
			}

			UI.inst.DisableAll();
		}

		// Clears the stored moving flag so a later Start does not try to resume this trip.
		this.SetMoving(false);

		if(string.IsNullOrEmpty(currentAreaInfo.guide) == false)
		{
			// The guide popup opens only if the area names a guide the player has not opened yet.
			if(IDatabase<GuideDatabase>.inst.IsOpenedGuide(currentAreaInfo.guide) == false)
			{
				GuidePopup.inst.Init(currentAreaInfo.guide, true);
			}
		}
		
	}

	/// <summary>
	/// 현재 지역 키값 반환
	/// </summary>
	/// <returns></returns>
	public string GetCurrentAreaKey()
	{
		return this.db.GetCurrentArea();
	}

	/// <summary>
	/// 현재 지역 정보 반환
	/// </summary>
	/// <returns></returns>
	public AreaKind GetCurrentAreaInfo()
	{
		return this.currentAreaInfo.kind;
	}

	public bool IsBoughtCamp(string key)
	{
		return this.db.IsBoughtCamp(key);
	}

	public void BuyCamp(string key)
	{
		this.db.BuyCamp(key);
	}


	public bool IsBaseCamp()
	{
		return this.currentAreaInfo.kind == AreaKind.BaseCamp;
	}

	private void OnChangeGoodsRemainingTime(string key)
	{
		if (key != ItemNames.IncenseBurner)
			return;

		// Only one watcher runs at a time; CheckGoods clears the handle when it ends so a later
		// change can start it again.
		if (this.incenseBurnerUpdate == null)
		{
			this.incenseBurnerUpdate = this.StartCoroutine(this.CheckGoods(key));
		}
	}

	IEnumerator CheckGoods(string itemKey)
	{
		// itemRoot must have a child named exactly like the item key, or Find returns null here.
		var obj = itemRoot.Find(itemKey).gameObject;
		obj.SetActive(true);
		while (true)
		{
			yield return null;

			// Checked each frame: the item hides during Research state and the loop ends once the
			// expiration ticks are at or before now.
			obj.SetActive(GameManager.inst.gameState != GameManager.GameState.Research);

			if(IDatabase<UserDatabase>.inst.GetGoodsExpirationTicks(itemKey) <= TimeManager.inst.utcNow.Ticks)
				break;
		}
		obj.SetActive(false);
		this.incenseBurnerUpdate = null;
	}

	private void ChangeBaseCamp(string key, bool onAwake)
	{
		// Does nothing outside base camp or when the key is already the default camp.
		if (this.IsBaseCamp() == false)
			return;

		// 지금 거점지와 같으면 무시
		if (DEFAULT_AREA_KEY == key)
			return;

		// 이전 거점지 정식 제거
		CampManager.inst.ResetCamp();
		ObjectPoolManager.inst.Return(CampManager.inst.gameObject);
		// The old camp is reset and returned to the pool before the new one is fetched.
		CampManager.inst = null;

		// 바뀐 거점지 설정
		this.DEFAULT_AREA_KEY = key;
		db.SetDefaultArea(this.DEFAULT_AREA_KEY);

		// 새로운 거점지 생성
		CampManager c = ObjectPoolManager.inst.GetNewObjectComponent<CampManager>(key + "_CampManager");

		// 또 다른 거점지가 있는지 확인하고 있다면 풀로 돌아가기
		if (CampManager.inst != null)
		{
			ObjectPoolManager.inst.Return<CampManager>(CampManager.inst);
		}

		// 생성한 거점지 기본 설정
		CampManager.inst = c;
		CampManager.inst.Initialize(onAwake);

		MiniGameUI.inst.SetActiveCatnip();
	}

	public bool IsAppearableCat()
	{
		// Cats appear only in base camp and boss areas.
		return currentAreaInfo.kind == AreaKind.BaseCamp || currentAreaInfo.kind == AreaKind.BossArea;
	}

	public RangeInt GetAppearLevelRange(int rank)
	{
		return Calculator.CurrentAppearLevelRange(rank);
	}

	public int GetBossLevel()
	{
		if (QuestManager.inst.IsInprogressAreaCatResearch(this.currentAreaInfo.bossName))
		{
			// While the area cat research quest is in progress the boss is one level above the
			// range maximum.
			return GetAppearLevelRange(this.db.campLevel).max + 1;
		}
		var levelRange = GetAppearLevelRange(this.db.campLevel);
		// Random.Range with ints excludes the maximum, so this picks from min to max - 1.
		return UnityEngine.Random.Range(levelRange.min, levelRange.max);
	}

	public int RandomCurrentLevel()
	{
		RangeInt levelRange;
		if (GetCurrentAreaInfo() == AreaKind.BaseCamp)
		{
			var levelDiff = 0;
			var useLevelUp = CampManager.inst.IsUsedTotem("Totem_LevelUp");
			var useLevelDown = CampManager.inst.IsUsedTotem("Totem_LevelDown");
			var useLevelDown2 = CampManager.inst.IsUsedTotem("Totem_LevelDown2");
			if (useLevelDown) levelDiff += 1;
			if (useLevelDown2) levelDiff += 2;
			// Totems lower the camp level used: LevelDown by 1, LevelDown2 by 2, both by 3.
			levelRange = GetAppearLevelRange(this.db.campLevel - levelDiff);
			if (useLevelUp)
			{
				// LevelUp raises min to the upper half, rounded up: range 10..15 gives min 10 +
				// ceil(2.5) = 13, so the result is 13..15.
				levelRange.min = levelRange.min + (int)Math.Ceiling((levelRange.max - levelRange.min) / 2d);
				return UnityEngine.Random.Range(levelRange.min, levelRange.max + 1);
			}
		}
		else
		{
			levelRange = GetAppearLevelRange(this.db.campLevel);
		}
		// Unlike GetBossLevel, max + 1 makes the maximum reachable.
		return UnityEngine.Random.Range(levelRange.min, levelRange.max + 1);
	}

	/// <summary>
	/// 지형 레벨업
	/// </summary>
	public void AreaLevelUp()
	{
		this.db.AreaLevelUp();
		UI.inst.RefreshMap();
	}

	#region 연료 통 설정

	/// <summary>
	/// 출발 전 지정 연료값 반환
	/// </summary>
	/// <returns></returns>
	public float GetPrevFuel()
	{
		return this.db.GetPrevFuel();
	}

	/// <summary>
	/// 출발 전 연료값 지정
	/// </summary>
	/// <param name="value"></param>
	public void SetPrevFuel(float value)
	{
		this.db.SetPrevFuel(value);
	}

	/// <summary>
	/// 목표 지역 키값 반환
	/// </summary>
	/// <returns></returns>
	public string GetTargetArea()
	{
		return this.db.GetTargetArea();
	}

	/// <summary>
	/// 목표 지역 키값 지정
	/// </summary>
	/// <param name="key"></param>
	public void SetTargetArea(string key)
	{
		this.db.SetTargetArea(key);
	}

	/// <summary>
	/// 목표 지역까지 이동시 사용될 연료량 반환
	/// </summary>
	/// <returns></returns>
	public float GetTargetFuel()
	{
		return this.db.GetTargetFuel();
	}

	/// <summary>
	/// 목표 지역까지 이동할 때 사용될 연료량 지정
	/// </summary>
	/// <param name="value"></param>
	public void SetTargetFuel(float value)
	{
		this.db.SetTargetFuel(value);
	}

	/// <summary>
	/// 현재 연료량 반환
	/// </summary>
	/// <returns></returns>
	public float GetFuel()
	{
		return this.db.GetFuel();
	}

	/// <summary>
	/// 현재 연료량 지정
	/// </summary>
	/// <param name="value"></param>
	public void SetFuel(float value)
	{
		// Written as given, without the clamp AccumlateFuel applies.
		this.db.SetFuel(value);
		UI.inst.RefreshFuel();
	}

	/// <summary>
	/// 현재 연료량 누적
	/// </summary>
	/// <param name="value"></param>
	public void AccumlateFuel(float value)
	{
		// Clamped to 0..maxFuel, e.g. with maxFuel 100, fuel 99.9 plus 0.5 stores 100.
		this.db.SetFuel(Mathf.Clamp(this.GetFuel() + value, 0f, this.maxFuel));
		UI.inst.RefreshFuel();
	}

	/// <summary>
	/// 이동중인지 여부 반환
	/// </summary>
	/// <returns></returns>
	public bool GetMoving()
	{
		return this.db.GetMoving();
	}

	/// <summary>
	/// 이동중인지 여부 지정
	/// </summary>
	/// <param name="value"></param>
	public void SetMoving(bool value)
	{
		this.db.SetMoving(value);
	}

	private void OnRefreshFuelData(MasteryKind kind)
	{
		if (kind != MasteryKind.FuelTank)
			return;

		int lv = IDatabase<MasteryDatabase>.inst.GetCurrentLevel(MasteryKind.FuelTank);
		// Both the cap and the refill rate come from the FuelTank mastery level; other mastery
		// kinds are ignored above.
		this.maxFuel = Calculator.MasteryFuel.MaxFuel(lv);
		this.secondPerIncFuel = Calculator.MasteryFuel.SecondPerIncFuel(lv);
	}
	#endregion
}
