/*
 * The tiger takes full damage only during a bonus window that an upward swipe opens. Drag
 * listeners start MoveUpdate when a drag rises THRESHOLD pixels above its press point, once per
 * drag and only while no throw is in flight. MoveUpdate flies moveImage to moveTarget and then
 * sets dragBonusTime to the research level's hitTime. ResearchUpdate counts that window down and
 * TouchCat checks it. A touch guide shown after entry hints at the swipe and goes back to the pool
 * when a throw starts or research ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BossTiger : AreaCat
{
	/// <summary>
	/// Used as a speed: flight time is distance / 100, so 500 units take 5 seconds.
	/// </summary>
	public const float MOVE_DELTA_TIME = 100f;
	/// <summary>
	/// Upward drag distance, in PointerEventData screen coordinates, needed to trigger a throw.
	/// </summary>
	public const float THRESHOLD = 300f;

	public static readonly Vector3 MOVE_TARGET_SIZE = new Vector3(0.7f, 0.7f, 0.7f);

	private readonly Vector2 RICE_CAKE_ANCHOREDPOS = new Vector2(0f, 300f);
	private readonly Vector2 DEFAULT_TOUCH_SIZE = new Vector2(692f, 1330f);

	private BossDatabase.HitInfo detailInfo;
	[SerializeField]
	private GameObject moveTarget;
	[SerializeField]
	private RectTransform ui;
	[SerializeField]
	private Image moveImage;

	private ResearchTouchArea touchArea;
	private TouchGuide touchGuide;

	private float dragBonusTime;
	private Coroutine riceCakeMoveUpdate;

	/// <summary>
	/// Set after a throw triggers so the rest of the same drag cannot trigger another; cleared on
	/// each drag begin.
	/// </summary>
	private bool @event;

	protected override BossDatabase.BossInfo bossInfo
	{
		get { return IDatabase<BossDatabase>.inst.Tiger; }
	}

	private bool isTouchSuccess
	{
		get { return dragBonusTime > 0f; }
	}
	private float hitTime
	{
		get { return detailInfo.hitTime[researchLevel]; }
	}

	protected override void InitStatus(double defaultHP, float defaultResearchTime)
	{
		base.InitStatus(defaultHP, defaultResearchTime);

		detailInfo = bossInfo as BossDatabase.HitInfo;
	}

	protected override void ActivateResearchTool(bool useDefaultTouchArea, int activeTouchCount)
	{
		base.ActivateResearchTool(true, 1);

		touchArea = ResearchTool.inst.GetTouch(1);
		touchArea.rectTransform.anchoredPosition = new Vector2(0f, 0f);
		touchArea.rectTransform.sizeDelta = DEFAULT_TOUCH_SIZE;
		ResearchTool.inst.AddBeginDragListener((eventData, researchTouchArea) =>
		{
			@event = false;
		});
		ResearchTool.inst.AddDragListener((eventData, researchTouchArea) =>
		{
			// Only a new coroutine is started when none is running, but the flag is set either
			// way.
			if (!@event && eventData.position.y - eventData.pressPosition.y >= THRESHOLD)
			{
				if (riceCakeMoveUpdate == null)
					riceCakeMoveUpdate = StartCoroutine(MoveUpdate());

				@event = true;
			}
		});

		// The UI is moved onto the research tool canvas; the success and fail updates move it back
		// under this transform.
		ui.transform.SetParent(ResearchTool.inst.rectTransform, false);
		ui.transform.localScale = Vector3.one;
		ui.anchoredPosition = RICE_CAKE_ANCHOREDPOS;
	}

	public override bool TouchCat(int touchAreaIndex)
	{
		// Hits count only on area 1 and only while the bonus window is open.
		var result = isTouchSuccess && touchAreaIndex == 1;
		_dmgRatio = result ? 1f : _noHitDmgRatio;
		_isDefaultTouchAnimated = result;

		return base.TouchCat(touchAreaIndex);
	}

	protected override bool ResearchUpdate()
	{
		// 쌀떡 던지기 관련
		if (dragBonusTime > 0f)
		{
			dragBonusTime -= TimeManager.inst.deltaTime;
		}
		else if (riceCakeMoveUpdate == null)
		{
			// Once the window has ended and no throw is in flight, the idle frame and offset are
			// reapplied every update.
			spriteChanger.Change(0);
			spriteChanger.transform.localPosition = new Vector3(1f, -1f, 0f);
		}

		bool result = base.ResearchUpdate();
		if (result)
			StartCoroutine(DelayActiveGuide(researchEntryTime + 0.5f));

		return result;
	}

	protected override bool ResearchSuccessUpdate()
	{
		var result = base.ResearchSuccessUpdate();
		if (result)
		{
			ui.transform.SetParent(transform, false);
			if (touchGuide != null)
			{
				ObjectPoolManager.inst.Return(touchGuide);
				touchGuide = null;
			}
		}

		return result;
	}

	protected override bool ResearchFailUpdate()
	{
		var result = base.ResearchFailUpdate();
		if (result)
		{
			ui.transform.SetParent(transform, false);
			if (touchGuide != null)
			{
				ObjectPoolManager.inst.Return(touchGuide);
				touchGuide = null;
			}
		}

		return result;
	}

	private IEnumerator MoveUpdate()
	{
		SoundManager.inst.Play2DSE("Sound/meow");
		if (touchGuide != null)
		{
			ObjectPoolManager.inst.Return(touchGuide);
			touchGuide = null;
		}

		var riceChanger = moveImage.GetComponent<SpriteChanger>();
		riceChanger.Change(Random.Range(0, riceChanger.length));
		riceChanger.visible = true;

		Vector3 originPos = moveImage.rectTransform.position;
		Vector3 targetPos = GameUtils.WorldToUIPosition(moveTarget.transform.position, ResearchTool.inst.rectTransform, MeowCamera.cam);
		Vector3 targetScale = MOVE_TARGET_SIZE;

		float dist = Vector2.Distance(moveImage.rectTransform.anchoredPosition, targetPos);
		float deltaTime = 0f;
		// Flight duration grows with distance, using MOVE_DELTA_TIME as the speed.
		float maxTime = dist / MOVE_DELTA_TIME;

		spriteChanger.Change(1);
		spriteChanger.transform.localPosition = new Vector3(1f, -1f, 0f);
		while (deltaTime < maxTime)
		{
			moveImage.rectTransform.position = Vector3.Lerp(originPos, targetPos, deltaTime / maxTime);
			moveImage.rectTransform.localScale = Vector3.Lerp(Vector3.one, targetScale, deltaTime / maxTime);
			// The tiger sprite slides from its idle offset to the origin over the same flight.
			spriteChanger.transform.localPosition = Vector3.Lerp(new Vector3(1f, -1f), Vector3.zero, deltaTime / maxTime);

			yield return null;

			// Time is added after the yield, so the first frame renders at t = 0 and the image is
			// snapped back to its start below.
			deltaTime += TimeManager.inst.deltaTime;
		}

		spriteChanger.Change(2);
		riceChanger.visible = false;

		moveImage.rectTransform.anchoredPosition3D = Vector3.zero;
		moveImage.rectTransform.localScale = Vector3.one;

		// Clearing the handle lets the next swipe start a throw, and the bonus window opens only
		// after the image lands.
		riceCakeMoveUpdate = null;
		dragBonusTime = hitTime;

		QuestManager.inst.CheckQuestTarget("MISSION_Boss_Tiger_RiceCake");
	}

	/// <summary>
	/// The guide is fetched and hidden at once so a throw or research end can return it during the
	/// wait; a null field afterwards means it was returned, so it is not shown.
	/// </summary>
	private IEnumerator DelayActiveGuide(float time)
	{
		touchGuide = ObjectPoolManager.inst.GetObjectComponent<TouchGuide>("TouchGuide");
		touchGuide.transform.SetParent(ResearchTool.inst.rectTransform, false);
		touchGuide.transform.localScale = new Vector3(DEFAULT_SHADOW_SCALE, DEFAULT_SHADOW_SCALE, DEFAULT_SHADOW_SCALE);
		touchGuide.rectTrans.position = ui.position;
		GameUtils.ResetZPos(touchGuide.rectTrans);
		touchGuide.gameObject.SetActive(false);

		yield return new WaitForSeconds(time);

		if (touchGuide == null)
			yield break;

		var start = (touchGuide.transform as RectTransform).position + new Vector3(2f, 2.5f, 0f);
		// The guide animates a drag six units upward from a point offset above the UI.
		var end = start + new Vector3(0f, 6f, 0f);

		touchGuide.gameObject.SetActive(true);
		touchGuide.DragInit(start, end, 0.2f);
	}
}
