/*
 * Runs a nesting-doll boss whose HP refills once for each phase of its level. Each time HP reaches
 * zero during research, the active child breaks: its head flies off and fades while the other
 * child jumps out to the side. The broken child is then shrunk to the next scale and moved under
 * the new active one, ready to be the next inner doll. useChild1 marks the active child and
 * currPhase counts breaks. Touches and research time are paused from the break until
 * ChangeBodyUpdate ends.
 */
using System.Collections.Generic;
using UnityEngine;
using VelvoMex;

public class BossMatryoshka : AreaCat
{
    public const float JUMP_HEIGHT = 5.0f;
    private const float MAX_PHASE = 8.0f;
    private const float RESEARCH_ENTRY_MOVING_TIME = 0.5f;
    private const float ANIMATION_TIME = 0.8f;
    private const float MIN_SCALE = 0.1f;

    [SerializeField]
    private AnimationCurve curve;
    [SerializeField]
    private Transform child1, child2;

    private BossDatabase.MatryoshkaInfo detailInfo;
    private bool useChild1;
    private bool _isTouchable;
    // 현재 차수 
    private int currPhase;

    /// <summary>
    /// Number of refills allowed at this research level, read in InitStatus.
    /// </summary>
    private int phase;
    /// <summary>
    /// True while a child is jumping out, so shadowPos follows the moving child instead of the
    /// resting spot.
    /// </summary>
    private bool moving;
    private ResearchTouchArea touchArea;
    private Vector3 researchingPos;

    private readonly Vector2 DEFAULT_TOUCH_SIZE = new Vector2(692, 1135);

    protected override BossDatabase.BossInfo bossInfo => bossDB.Matryoshka;
    /// <summary>
    /// Example: with phase 2, the first two breaks refill HP; the third sets currPhase to 3, which
    /// exceeds phase, so no refill happens and this becomes true.
    /// </summary>
    protected override bool isEntryResearchSuccess => phase < currPhase;
    protected override bool isTouchable => _isTouchable && base.isTouchable;

    /// <summary>
    /// X of the active child, Y of the other child, lowered by 2.8 times the active child's scale.
    /// </summary>
    private Vector3 movingPos
    {
        get
        {
            if (useChild1)
            {
                var pos = child1.transform.position;
                pos.y = child2.transform.position.y;
                return pos + new Vector3(0.0f, -2.8f * child1.localScale.x);
            }
            else
            {
                var pos = child2.transform.position;
                pos.y = child1.transform.position.y;
                return pos + new Vector3(0.0f, -2.8f * child2.localScale.x);
            }
        }
    }


    protected override Vector3 shadowPos
    {
        get
        {
            if (currPhase == 0)
            {
                return movingPos;
            }
            return moving ? movingPos : researchingPos;
        }
    }

    /// <summary>
    /// For phase 0 through 7 this steps from 0.8875 down to MIN_SCALE 0.1 in steps of 0.1125; for
    /// example, phase 1 gives 0.775.
    /// </summary>
    public static float CalcNextScale(int phase)
    {
        return 0.1125f * (MAX_PHASE - phase - 1.0f) + MIN_SCALE;
    }

    protected override void InitStatus(double defaultHP, float defaultResearchTime)
    {
        base.InitStatus(defaultHP, defaultResearchTime);
        detailInfo = bossInfo as BossDatabase.MatryoshkaInfo;
        _dmgRatio = 1;

        phase = detailInfo.phase[researchLevel];
    }

    protected override void ActivateResearchTool(bool useDefaultTouchArea, int activeTouchCount)
    {
        base.ActivateResearchTool(true, 1);
        touchArea = ResearchTool.inst.GetTouch(1);
        touchArea.rectTransform.anchoredPosition = new Vector2(0, 0);
        touchArea.rectTransform.sizeDelta = DEFAULT_TOUCH_SIZE;
    }

    protected override bool AppearUpdate()
    {
        bool ret = base.AppearUpdate();
        if (ret)
        {
            _elapsedTimeScale = 1;
            _isTouchable = true;
        }

        return ret;
    }

    protected override bool ResearchUpdate()
    {
        // Runs before base.ResearchUpdate, so the base call sees HP already refilled, or still
        // zero once the phases are used up.
        if (currentHP <= 0)
        {
            currPhase++;

            if (phase >= currPhase)
            {
                currentHP = totalHP;
                DamageViewer.inst.Init(totalHP);
                _isTouchable = false;
                // Stops touches and research time until ChangeBodyUpdate restores them.
                _elapsedTimeScale = 0;

                // The active flag flips before the coroutine starts; the old active child is
                // passed as the one to break.
                if (useChild1)
                {
                    useChild1 = false;
                    StartCoroutine(ChangeBodyUpdate(child1, child2));
                }
                else
                {
                    useChild1 = true;
                    StartCoroutine(ChangeBodyUpdate(child2, child1));
                }
            }
        }

        bool ret = base.ResearchUpdate();
        // When the base returns true, the plain body is swapped for the two children: child1 at
        // full scale in front and child2 at 0.8875 behind it.
        if (ret == true)
        {
            _isTouchable = true;
            _elapsedTimeScale = 1;
            body.gameObject.SetActive(false);
            child1.gameObject.SetActive(true);
            child2.gameObject.SetActive(true);
            currPhase = 0;
            float nextScale = CalcNextScale(currPhase);
            child1.transform.localScale = Vector2.one;
            child2.transform.localScale = new Vector3(nextScale, nextScale, nextScale);
            useChild1 = true;
        }
        if (elapsedTime < researchEntryTime)
            return ret;

        // Keeps touch area 1 over the active child in screen space.
        if (useChild1)
            touchArea.rectTransform.position = GameUtils.WorldToUIPosition(child1.position, ResearchTool.inst.rectTransform, MeowCamera.cam);
        else
            touchArea.rectTransform.position = GameUtils.WorldToUIPosition(child2.position, ResearchTool.inst.rectTransform, MeowCamera.cam);

        return ret;
    }

    public override bool TouchCat(int touchAreaIndex)
    {
        _dmgRatio = touchAreaIndex == 1 ? 1 : _noHitDmgRatio;
        _isDefaultTouchAnimated = touchAreaIndex == 1 ? true : false;
        return base.TouchCat(touchAreaIndex);
    }

    private System.Collections.IEnumerator ChangeBodyUpdate(Transform breakChild, Transform moveChild)
    {
        MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/vase break", pitch: 1.0f, volume: 0);
        var moveCoroutine = StartCoroutine(MovingAnimationUpdate(moveChild));

        var headTrans = breakChild.GetChild(0);
        var bodyTrans = breakChild.GetChild(1);
        var headModelOriginPos = headTrans.GetChild(0).position;

        // Moves the head pivot to one side, ±2.93 depending on the jump direction. The next lines
        // restore the model's world position, so the head stays where it was but later spins
        // around the new pivot.
        if (useChild1)
        {
            headTrans.localPosition = new Vector3(-2.93f, -1.59f, 0);
        }
        else
        {
            headTrans.localPosition = new Vector3(2.93f, -1.59f, 0);
        }
        headTrans.GetChild(0).position = headModelOriginPos;
        var originHeadPos = headTrans.localPosition;
        shadow.transform.localScale = breakChild.localScale * DEFAULT_SHADOW_SCALE;
        float deltaTime = 0;
        // For 0.4 seconds the head rises at 15 units per second and turns at 160 degrees per
        // second, clockwise or counterclockwise depending on side.
        while (deltaTime < 0.4f)
        {
            deltaTime += TimeManager.inst.deltaTime;
            headTrans.localPosition += new Vector3(0, 15 * TimeManager.inst.deltaTime);
            headTrans.localRotation = Quaternion.Euler(0, 0, headTrans.localRotation.eulerAngles.z + ((useChild1 ? 1 : -1) * (40 * TimeManager.inst.deltaTime) * 4));
            yield return null;
        }
        var headChanger = headTrans.GetComponentInChildren<SpriteChanger>();
        var bodyChanger = bodyTrans.GetComponentInChildren<SpriteChanger>();
        headChanger.CrossFadeAlpha(0, 0.2f);
        bodyChanger.CrossFadeAlpha(0, 0.2f);
        // Waits for the jump to finish; the jump takes 0.8 seconds, of which about 0.4 have
        // already passed here.
        yield return moveCoroutine;
        headTrans.localPosition = originHeadPos;
        headTrans.localRotation = Quaternion.identity;
        // Sorting order drops by 5 on every reuse, so a doll shown again draws lower each time.
        headChanger.spriteRenderer.sortingOrder -= 5;
        bodyChanger.spriteRenderer.sortingOrder -= 5;
        headChanger.alpha = 1;
        bodyChanger.alpha = 1;
        // currPhase has already been increased; after the first break this gives 0.775.
        float scale = CalcNextScale(currPhase);
        breakChild.localScale = new Vector3(scale, scale, scale);
        if (useChild1)
        {
            child2.position = child1.position;
            researchingPos = child1.position + new Vector3(0.0f, -2.8f * child1.localScale.x);
        }
        else
        {
            child1.position = child2.position;
            researchingPos = child2.position + new Vector3(0.0f, -2.8f * child2.localScale.x);
        }

        _isTouchable = true;
        _elapsedTimeScale = 1;

    }

    /// <summary>
    /// Over 0.8 seconds, X moves linearly from the child's starting local position to ±3 while Y is
    /// curve times JUMP_HEIGHT. The final position snaps to exactly ±3 on the ground.
    /// </summary>
    private System.Collections.IEnumerator MovingAnimationUpdate(Transform child)
    {
        float deltaTime = 0;
        Vector3 originPos = child.localPosition;

        moving = true;
        while (deltaTime < ANIMATION_TIME)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            float ct = deltaTime / ANIMATION_TIME;
            var newPos = Vector3.Lerp(originPos, (useChild1 ? new Vector3(3, 0, 0) : new Vector3(-3, 0, 0)), ct);
            newPos.y = (curve.Evaluate(ct) * JUMP_HEIGHT);

            child.localPosition = newPos;
        }
        moving = false;
        child.localPosition = useChild1 ? new Vector3(3, 0, 0) : new Vector3(-3, 0, 0);
    }
}
