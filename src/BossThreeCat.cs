/*
 * Once research entry finishes, the boss splits into three child cats, and each child gets its own
 * touch area, HP bar, sprite changer and pooled shadow. ResearchUpdate then runs a small state
 * machine. Normal spreads the children to the left, centre and right for seven seconds and updates
 * their faces. RoundRound gathers them at the centre, hides the touch areas, eases each child's HP
 * toward a shared recoveryHP and plays staggered sprite frames, then returns to Normal, which sets
 * every child to recoveryHP. TouchCat records which area was hit and sets the damage ratio, and
 * AccumHP then takes the damage from that child or spreads it over all three.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BossThreeCat : AreaCat
{
	/// <summary>
	/// Entry is set only on the frame research entry begins; the next update after entry time takes
	/// the default branch and moves to Normal.
	/// </summary>
	private enum AnimationState
	{
		Entry,
		Normal,
		RoundRound
	}

	/// <summary>
	/// Seconds each sprite frame is shown during the RoundRound sequence.
	/// </summary>
	public const float FRAME_TIME = 0.14f;

	/// <summary>
	/// How far a child's HP ratio must lead the weakest child's before that child shows frame 0 and
	/// grows.
	/// </summary>
	private const float CHANGE_FACE_MIN = 0.2f;
	/// <summary>
	/// aniElapsedTime restarts at every state change, so this is the length of each Normal phase
	/// before RoundRound begins.
	/// </summary>
	private const float NORMAL_ANIMATION_FRAME = 7f;
	private const float ROUND_ANIMATION_FRAME = 4.95f;
	/// <summary>
	/// Children lerp to their new spots over this many seconds, and isMoving stays true until then.
	/// </summary>
	private const float MOVE_POSITION_TIME = 0.6f;

	private readonly Vector2 DEFAULT_TOUCH_SIZE = new Vector2(450f, 850f);
	/// <summary>
	/// Normal places child i at POSITIONS[i]; RoundRound gathers every child at POSITIONS[1].
	/// </summary>
	private readonly Vector3[] POSITIONS = new Vector3[3]
	{
		new Vector3(-4f, 0f, 0f),
		new Vector3(0f, 0f, 0f),
		new Vector3(4f, 0f, 0f)
	};

	[SerializeField]
	private Transform[] childs;
	private Vector3 childDefaultScale;
	/// <summary>
	/// Start points for the position lerps, captured again at every state change.
	/// </summary>
	private Vector2[] lastOriginLocalPos;
	private SpriteChanger[] childSpriteChangers = new SpriteChanger[3];
	private ResearchTouchArea[] touchArea = new ResearchTouchArea[3];
	private ResearchTouchAnimation[] childTouchAni = new ResearchTouchAnimation[3];
	private Slider[] childHPBar = new Slider[3];
	/// <summary>
	/// Per-child arrays are indexed 0 to 2, while touch area index i + 1 maps to child i and index
	/// 0 is the default area.
	/// </summary>
	private double[] childTotalHP = new double[3];
	private double[] childCurrHp = new double[3];
	/// <summary>
	/// Written by TouchCat and read by AccumHP, which uses it to decide whether damage goes to one
	/// child or is shared.
	/// </summary>
	private int lastTouchIndex;

	private AnimationState aniState;
	private float aniElapsedTime;
	/// <summary>
	/// Target that every child's HP eases toward during RoundRound and is set to on return to
	/// Normal.
	/// </summary>
	private double recoveryHP;

	private BossDatabase.ThreeCatInfo detailInfo;

	protected override Vector3 appearOffset
	{
		get { return base.appearOffset + new Vector3(-0.8f, 0f, 0f); }
	}
	protected override bool useDefaultShadow
	{
		get { return false; }
	}
	private bool isMoving
	{
		get { return aniElapsedTime < MOVE_POSITION_TIME; }
	}
	private float[] childHPRatio
	{
		get
		{
			float[] result = new float[3];
			for (int i = 0; i < result.Length; i++)
				result[i] = (float)(childCurrHp[i] / childTotalHP[i]);

			return result;
		}
	}
	public override double totalHP
	{
		// The setter writes the full value into each child, so assigning 100 makes this getter
		// return 300.
		get { return childTotalHP[0] + childTotalHP[1] + childTotalHP[2]; }
		protected set
		{
			childTotalHP[0] = value;
			childTotalHP[1] = value;
			childTotalHP[2] = value;
		}
	}
	public override double currentHP
	{
		get { return childCurrHp[0] + childCurrHp[1] + childCurrHp[2]; }
		set
		{
			childCurrHp[0] = value;
			childCurrHp[1] = value;
			childCurrHp[2] = value;
		}
	}
	protected override BossDatabase.BossInfo bossInfo
	{
		get { return IDatabase<BossDatabase>.inst.ThreeCat; }
	}
	protected override bool isDefaultTouchAnimated
	{
		get { return false; }
	}
	private float recovery
	{
		get { return detailInfo.recovery[researchLevel]; }
	}

	protected override void Awake()
	{
		base.Awake();

		childDefaultScale = childs[0].localScale;
	}

	protected override void InitStatus(double defaultHP, float defaultResearchTime)
	{
		base.InitStatus(defaultHP, defaultResearchTime);

		detailInfo = bossInfo as BossDatabase.ThreeCatInfo;

		// The first switch to Normal assigns recoveryHP to every child, so seeding it from the
		// current HP keeps that switch from changing HP.
		recoveryHP = childCurrHp[0];
	}

	protected override void ActivateResearchTool(bool useDefaultTouchArea, int activeTouchCount)
	{
		// The arguments are ignored; the default area is always used, plus one touch area per
		// child, with child i using area i + 1.
		base.ActivateResearchTool(true, childs.Length);

		for (int i = 0; i < childs.Length; i++)
		{
			touchArea[i] = ResearchTool.inst.GetTouch(i + 1);
			touchArea[i].rectTransform.sizeDelta = DEFAULT_TOUCH_SIZE;

			childTouchAni[i] = childs[i].GetComponentInChildren<ResearchTouchAnimation>(true);
			childHPBar[i] = childs[i].GetComponentInChildren<Slider>(true);
			childSpriteChangers[i] = childs[i].GetComponentInChildren<SpriteChanger>(true);

			// Each HP bar is moved under its touch area so it follows the child on screen;
			// EndUpdate moves it back.
			childHPBar[i].transform.SetParent(touchArea[i].transform, false);
			childHPBar[i].transform.localScale = Vector3.one;
			childHPBar[i].GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero + new Vector3(0f, -100f, 0f);
		}
	}

	protected override bool ResearchUpdate()
	{
		bool result = base.ResearchUpdate();
		if (result)
		{
			spriteChanger.gameObject.SetActive(false);
			for (int i = 0; i < childs.Length; i++)
				childs[i].gameObject.SetActive(true);

			// This array must exist before ChangeAniState runs, because ChangeAniState overwrites
			// its entries.
			lastOriginLocalPos = new Vector2[childs.Length];
			for (int i = 0; i < lastOriginLocalPos.Length; i++)
				lastOriginLocalPos[i] = childs[i].transform.localPosition;

			for (int i = 0; i < childs.Length; i++)
			{
				SpriteRenderer shadow = ObjectPoolManager.inst.GetObjectComponent<SpriteRenderer>("Shadow");
				shadow.transform.SetParent(childs[i].transform, false);
				shadow.transform.localScale = DEFAULT_SHADOW_SCALE * new Vector3(0.8f, 0.8f, 0.8f);
				shadow.transform.localPosition = new Vector3(0f, -3f, 0f);

				StartCoroutine(AlphaUpdate(shadow, 0.5f, researchEntryTime));
			}

			ChangeAniState(AnimationState.Entry);
			RefreshUI();
		}

		// Children stay still until the entry time has passed.
		if (elapsedTime < researchEntryTime)
			return result;

		aniElapsedTime += TimeManager.inst.deltaTime;
		switch (aniState)
		{
		case AnimationState.Normal:
			for (int i = 0; i < childs.Length; i++)
			{
				// Vector3.Lerp clamps t to 1, so after MOVE_POSITION_TIME each child stays at its
				// slot.
				childs[i].transform.localPosition = Vector3.Lerp(lastOriginLocalPos[i], POSITIONS[i], aniElapsedTime / MOVE_POSITION_TIME);
				touchArea[i].rectTransform.position = GameUtils.WorldToUIPosition(childs[i].transform.position, ResearchTool.inst.rectTransform, MeowCamera.cam);
			}

			if (aniElapsedTime >= NORMAL_ANIMATION_FRAME)
			{
				// The time scale is zeroed for the RoundRound sequence and set back to 1 when it
				// ends.
				_elapsedTimeScale = 0f;
				ChangeAniState(AnimationState.RoundRound);
			}
			else
			{
				UpdateNormalFace();
			}
			break;
		case AnimationState.RoundRound:
			for (int i = 0; i < childs.Length; i++)
			{
				childs[i].transform.localPosition = Vector3.Lerp(lastOriginLocalPos[i], POSITIONS[1], aniElapsedTime / MOVE_POSITION_TIME);
				touchArea[i].rectTransform.position = GameUtils.WorldToUIPosition(childs[i].transform.position, ResearchTool.inst.rectTransform, MeowCamera.cam);

				// 운동방아 애니메이션
				if (!isMoving)
				{
					childCurrHp[i] = GameUtils.DoubleLerp(childCurrHp[i], recoveryHP, TimeManager.inst.deltaTime);
					DamageViewer.inst.Init(currentHP, false);

					// Frame counter since the gathering move ended, delayed two frames per child;
					// at aniElapsedTime 1.6 it gives 7, 5 and 3 for children 0, 1 and 2.
					int index = (int)((aniElapsedTime - MOVE_POSITION_TIME) / FRAME_TIME) - (i * 2);
					if (index < 0)
						index = 0;

					if (aniElapsedTime <= 4.35f - (FRAME_TIME * childSpriteChangers[i].length - 2f))
					{
						// Frames cycle through 1 to length - 1 and skip frame 0; with length 9,
						// index 10 gives 10 % 8 + 1 = 3.
						SetAnimation(childSpriteChangers[i], (index % (childSpriteChangers[i].length - 1)) + 1, 0.4f);
					}
					else if (aniElapsedTime >= ROUND_ANIMATION_FRAME)
					{
						SetAnimation(childSpriteChangers[i], 1, 0.4f);
					}
					else if (childSpriteChangers[i].index != 0)
					{
						SetAnimation(childSpriteChangers[i], (index % (childSpriteChangers[i].length - 1)) + 1, 0.4f);
					}
				}

				// Eases any enlarged child back toward its default scale during RoundRound.
				childs[i].localScale = Vector3.Lerp(childs[i].localScale, childDefaultScale, TimeManager.inst.deltaTime);
			}

			// Each RoundRound sequence lasts 5.45 seconds of aniElapsedTime.
			if (aniElapsedTime >= 5.45f)
			{
				UpdateNormalFace();

				_elapsedTimeScale = 1f;
				ChangeAniState(AnimationState.Normal);
			}
			break;
		default:
			UpdateNormalFace();
			ChangeAniState(AnimationState.Normal);
			break;
		}

		return result;
	}

	protected override bool EndUpdate()
	{
		bool result = base.EndUpdate();
		if (result)
		{
			for (int i = 0; i < childHPBar.Length; i++)
			{
				if (childHPBar[i] != null)
					childHPBar[i].transform.SetParent(childs[i].transform, false);
			}
		}
		return result;
	}

	/// <summary>
	/// The child with the lowest HP ratio is found, and ties keep the lower index. For example,
	/// with ratios 0.9, 0.5 and 0.5, child 0 leads by 0.4, so it shows frame 0 and grows by 0.2
	/// times the default x scale, while the other two show frame 1 at default scale.
	/// </summary>
	private void UpdateNormalFace()
	{
		var childHPRatio = this.childHPRatio;
		var minIndex = 0;
		for (int i = 1; i < childHPRatio.Length; i++)
		{
			if (childHPRatio[minIndex] > childHPRatio[i])
				minIndex = i;
		}

		for (int i = 0; i < childHPRatio.Length; i++)
		{
			var gap = childHPRatio[i] - childHPRatio[minIndex];
			if (gap >= CHANGE_FACE_MIN)
			{
				SetAnimation(childSpriteChangers[i], 0, 0.4f);
				childs[i].localScale = childDefaultScale + new Vector3(gap - CHANGE_FACE_MIN, gap - CHANGE_FACE_MIN, gap - CHANGE_FACE_MIN) * childDefaultScale.x;
			}
			else
			{
				SetAnimation(childSpriteChangers[i], 1, 0.4f);
				childSpriteChangers[i].Change(1);
				childs[i].localScale = childDefaultScale;
			}
		}
	}

	/// <summary>
	/// Resets the phase timer, takes current positions as the new lerp starts, and leaves touch
	/// areas active only in Normal.
	/// </summary>
	private void ChangeAniState(AnimationState state)
	{
		aniState = state;
		aniElapsedTime = 0f;

		for (int i = 0; i < childs.Length; i++)
		{
			lastOriginLocalPos[i] = childs[i].transform.localPosition;
			touchArea[i].gameObject.SetActive(aniState == AnimationState.Normal);
		}

		if (aniState == AnimationState.RoundRound)
		{
			var childCurrHp = new List<double>(this.childCurrHp);
			childCurrHp.Sort();
			// Sorted ascending, the new target is the mean plus the spread times recovery over
			// three; for HP 100, 200 and 600 with recovery 0.5, it is 300 + 500 × 0.5 / 3 ≈ 383.3.
			recoveryHP = ((childCurrHp[2] + childCurrHp[1] + childCurrHp[0]) / 3d) + (childCurrHp[2] - childCurrHp[0]) * recovery / 3d;

			DamageViewer.inst.Init(currentHP, false);
			RefreshUI();
		}
		else if (aniState == AnimationState.Normal)
		{
			for (int i = 0; i < childCurrHp.Length; i++)
				childCurrHp[i] = recoveryHP;

			DamageViewer.inst.Init(currentHP, false);
			RefreshUI();
		}
	}

	/// <summary>
	/// Touches do no damage while the children sit still in RoundRound. The default area and a
	/// child with no HP left use the no-hit ratio, and any other child takes full damage.
	/// </summary>
	public override bool TouchCat(int touchAreaIndex)
	{
		lastTouchIndex = touchAreaIndex;

		if (!isMoving && aniState == AnimationState.RoundRound)
		{
			_dmgRatio = 0f;
		}
		else if (touchAreaIndex == 0)
		{
			_dmgRatio = _noHitDmgRatio;
		}
		else if (childCurrHp[touchAreaIndex - 1] <= 0d)
		{
			_dmgRatio = _noHitDmgRatio;
		}
		else
		{
			_dmgRatio = 1f;
		}

		// Only area 1 uses the base touch animation; the other children rely on their own
		// ResearchTouchAnimation.
		_isDefaultTouchAnimated = touchAreaIndex == 1;

		bool result = base.TouchCat(touchAreaIndex);
		if (result && touchAreaIndex != 0 && !isMoving)
		{
			if (aniState == AnimationState.Normal)
			{
				childTouchAni[touchAreaIndex - 1].animationTime = 0.4f;
			}
			else
			{
				// During RoundRound a successful hit animates all three children together.
				for (int i = 0; i < childTouchAni.Length; i++)
					childTouchAni[i].animationTime = 0.4f;
			}
		}

		return result;
	}

	public override void AccumHP(double acc)
	{
		// Math.Round uses banker's rounding, so acc 100 gives a split of 33.
		var split = Math.Round(acc / childCurrHp.Length);

		if (lastTouchIndex == 0)
		{
			for (int i = 0; i < childCurrHp.Length; i++)
			{
				if (childCurrHp[i] >= split)
					childCurrHp[i] -= split;
				else
					childCurrHp[i] = 0d;
			}
		}
		else
		{
			// The touched child takes the whole amount if it can; otherwise the split is taken
			// from every child, and any child below the split is set to zero.
			if (childCurrHp[lastTouchIndex - 1] >= acc)
			{
				childCurrHp[lastTouchIndex - 1] -= acc;
			}
			else
			{
				for (int i = 0; i < childCurrHp.Length; i++)
				{
					if (childCurrHp[i] >= split)
						childCurrHp[i] -= split;
					else
						childCurrHp[i] = 0d;
				}
			}
		}

		RefreshUI();
	}

	private void RefreshUI()
	{
		for (int i = 0; i < childs.Length; i++)
			childHPBar[i].value = 1f - (float)(childCurrHp[i] / childTotalHP[i]);
	}

	/// <summary>
	/// Frames 2 to 8 shift the sprite along x by multiples of ratio, while frames outside 0 to 8
	/// only change the sprite and keep its position.
	/// </summary>
	public static void SetAnimation(SpriteChanger changer, int frame, float ratio = 0.4f)
	{
		changer.Change(frame);
		switch (frame)
		{
		case 0:
			changer.transform.localPosition = new Vector3(0f, 0f, 0f);
			break;
		case 1:
			changer.transform.localPosition = new Vector3(0f, 0f, 0f);
			break;
		case 2:
			changer.transform.localPosition = new Vector3(ratio * 1f, 0f, 0f);
			break;
		case 3:
			changer.transform.localPosition = new Vector3(ratio * 2f, 0f, 0f);
			break;
		case 4:
			changer.transform.localPosition = new Vector3(ratio * 3f, 0f, 0f);
			break;
		case 5:
			changer.transform.localPosition = new Vector3(ratio * 2f, 0f, 0f);
			break;
		case 6:
			changer.transform.localPosition = new Vector3(ratio * 1f, 0f, 0f);
			break;
		case 7:
			changer.transform.localPosition = new Vector3(ratio * -2f, 0f, 0f);
			break;
		case 8:
			changer.transform.localPosition = new Vector3(ratio * -1f, 0f, 0f);
			break;
		}
	}
}
