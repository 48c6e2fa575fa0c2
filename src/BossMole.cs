/*
 * Runs a whack-a-mole boss. After the research entry time, the main sprite is hidden and a child
 * sprite is raised out of a randomly chosen BossMap hole, clipped by a SpriteMask so it appears to
 * come out of the ground. A state machine in ResearchUpdate cycles Ready, Entry, MoveUp, End and
 * back to Entry, timed by animationElapsedTime. The mole stays up for hitTime seconds, then there
 * is a 2 second gap. Touch area 1 accepts raycasts only while the mole is up, and EndUpdate hides
 * the terrain and resets the mask.
 */
using System.Collections.Generic;
using UnityEngine;
using VelvoMex;

public class BossMole : AreaCat
{
    /// <summary>
    /// Entry lasts a single frame and sets up the next hole; MoveUp is the window in which the mole
    /// is up and can be hit.
    /// </summary>
    public enum AnimationState
    {
        Ready,
        Entry,
        MoveUp,
        End,
    }

    // 땅에서 올라오는 시간
    private const float UP_ARM_CHANGE_TIME = 0.15f;
    // 땅에서 내려가는 시간 
    private const float DOWN_ARM_CHANGE_TIME = 0.12f;
    // 땅에서 올라오는 높이
    private const float UP_DISTANCE = 5.01f;

    [SerializeField]
    private SpriteRenderer child;
    [SerializeField]
    private SpriteMask mask;
    [SerializeField]
    private SpriteChanger arm;
    [SerializeField]
    private SpriteRenderer tail;
    [SerializeField]
    private SpriteRenderer shovel;

    /// <summary>
    /// Holes under topography[0]; their order decides the mask pivot used in Entry.
    /// </summary>
    private BossMap[] topographyList;
    private AnimationState animationState;
    private float animationElapsedTime;
    private int randomArea;
    private float armAniDeltaTime;
    private int armAniIndex;
    private bool armAnimaition;
    private BossDatabase.HitInfo detailInfo;
    private ResearchTouchArea touchArea;

    private readonly Vector2 DEFAULT_TOUCH_SIZE = new Vector2(580, 650);
    private readonly Vector2 DEFAULT_SIZE = new Vector2(15, 30);
    private readonly Vector2 DEFAULT_PIVOT = new Vector2(0.5f, 0.49f);
    /// <summary>
    /// Mask size used while the mole is in a hole, with one pivot per row of three holes.
    /// </summary>
    private readonly Vector2 SIZE = new Vector2(15.0f, 5.0f);
    private readonly Vector2 PIVOT_THIRD = new Vector2(0.5f, -0.13f);
    private readonly Vector2 PIVOT_SECOND = new Vector2(0.5f, 0.76f);
    private readonly Vector2 PIVOT_FIRST = new Vector2(0.5f, 1.71f);

    protected override BossDatabase.BossInfo bossInfo => bossDB.Mole;
    protected override bool useDefaultShadow => false;
    private float hitTime => detailInfo.hitTime[researchLevel];

    /// <summary>
    /// Resets the arm animation and the full-body mask before the base appearance runs.
    /// </summary>
    protected override bool AppearUpdate()
    {
        armAnimaition = false;
        armAniDeltaTime = 0;
        mask.size = DEFAULT_SIZE;
        mask.pivot = DEFAULT_PIVOT;

        return base.AppearUpdate();
    }

    protected override void InitStatus(double defaultHP, float defaultResearchTime)
    {
        base.InitStatus(defaultHP, defaultResearchTime);
        detailInfo = bossInfo as BossDatabase.HitInfo;
        _dmgRatio = 1;

        // Turns on the terrain, caches its holes and starts the state machine at Ready.
        AreaManager.inst.topography[0].SetActive(true);
        topographyList = AreaManager.inst.topography[0].GetComponentsInChildren<BossMap>();
        animationState = AnimationState.Ready;
    }

    protected override void ActivateResearchTool(bool useDefaultTouchArea, int activeTouchCount)
    {
        base.ActivateResearchTool(true, 1);
        touchArea = ResearchTool.inst.GetTouch(1);
        touchArea.rectTransform.anchoredPosition = new Vector2(0, 0);
        touchArea.rectTransform.sizeDelta = DEFAULT_TOUCH_SIZE;
    }

    protected override bool ResearchUpdate()
    {
        bool ret = base.ResearchUpdate();
        if (ret == true)
        {
            spriteChanger.spriteRenderer.sortingLayerName = "Default";
            child.gameObject.SetActive(true);
            arm.gameObject.SetActive(true);

            // Child, arm, shovel and tail start fully transparent during the entry move. The base
            // move and scale coroutines are stopped so only this tween of 2 units to the right
            // over researchEntryTime moves the boss.
            child.color = new Color(1, 1, 1, 0);
            arm.GetComponent<SpriteRenderer>().color = child.color;
            shovel.color = child.color;
            tail.color = child.color;
            StopCoroutine(moveUpdate);
            StopCoroutine(scaleUpdate);

            Vector3 targetPos = transform.position;
            targetPos.x = targetPos.x + 2.0f;
            TweenSlerpPosition(targetPos, researchEntryTime);
        }

        if (armAnimaition)
        {
            armAniDeltaTime += TimeManager.inst.deltaTime;
            if (armAniDeltaTime >= UP_ARM_CHANGE_TIME)
            {
                // Shows the current frame, then steps the index: up toward the last frame while
                // rising, down toward 0 otherwise. Example while rising: 0.16 accumulated shows a
                // frame and leaves 0.01.
                arm.Change(armAniIndex);
                if (animationState == AnimationState.MoveUp)
                {
                    armAniDeltaTime = armAniDeltaTime - UP_ARM_CHANGE_TIME;
                    if (arm.length > armAniIndex + 1)
                        armAniIndex++;
                }
                else
                {
                    armAniDeltaTime = armAniDeltaTime - DOWN_ARM_CHANGE_TIME;
                    if (0 < armAniIndex)
                        armAniIndex--;
                }
            }
        }

        animationElapsedTime += TimeManager.inst.deltaTime;

        if (animationState == AnimationState.Ready)
        {
            // From the end of entry, the mask is set to the first-row pivot and the boss snaps to
            // the camera position at scale 1. This repeats each frame until the state changes.
            if (elapsedTime >= researchEntryTime)
            {
                mask.size = SIZE;
                mask.pivot = PIVOT_FIRST;
                TweenSlerpPosition(Camera.main.transform.position, 0);
                TweenScale(1f, 0);
            }
            // Half a second later the main sprite is hidden, the mole parts become opaque and
            // Entry begins.
            if (elapsedTime >= researchEntryTime + 0.5f)
            {
                spriteChanger.gameObject.SetActive(false);
                child.color = Color.white;
                arm.GetComponent<SpriteRenderer>().color = Color.white;
                shovel.color = Color.white;
                tail.color = Color.white;
                animationState = AnimationState.Entry;
            }
        }

        if (animationState == AnimationState.Entry)
        {
            // Picks any hole, places the child 4.5 units below it and sorts it one step under the
            // hole sprite. Tail and shovel go one step lower, and the arm one step above.
            randomArea = Random.Range(0, topographyList.Length);
            child.transform.localPosition = topographyList[randomArea].transform.localPosition + Vector3.down * 4.5f;
            armAnimaition = true;
            child.sortingOrder = topographyList[randomArea].GetComponent<SpriteRenderer>().sortingOrder - 1;
            tail.sortingOrder = child.sortingOrder - 1;
            shovel.sortingOrder = child.sortingOrder - 1;
            arm.GetComponent<SpriteRenderer>().sortingOrder = child.sortingOrder + 1;
            // Holes 0 to 2 use the first-row pivot, 3 to 5 the second, and all others the third.
            if (randomArea < 3)
            {
                mask.pivot = PIVOT_FIRST;
            }
            else if (randomArea < 6)
            {
                mask.pivot = PIVOT_SECOND;
            }
            else
            {
                mask.pivot = PIVOT_THIRD;
            }

            // Places the arm where the child will stop after rising UP_DISTANCE, lowered by 0.91.
            arm.transform.localPosition = child.transform.localPosition + Vector3.up * UP_DISTANCE - new Vector3(0, 0.91f, 0);
            arm.Change(0);
            armAniDeltaTime = 0;
            armAniIndex = 0;
            StartCoroutine(MoveUp(true));
            // Raycasts on the touch area are enabled only from here until the mole goes down, so
            // taps count only while it is up.
            touchArea.image.raycastTarget = true;
            animationState = AnimationState.MoveUp;
            MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Crispy Glitch Transition 03", volume: 0);
        }
        else if (animationState == AnimationState.MoveUp)
        {
            // After hitTime seconds the mole goes down at half the rise time and becomes
            // untouchable.
            if (animationElapsedTime > hitTime)
            {
                StartCoroutine(MoveUp(false));
                touchArea.image.raycastTarget = false;
                animationState = AnimationState.End;
                animationElapsedTime = 0;
                armAniDeltaTime = 0;
                MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Crispy Glitch Transition 03", volume: 0);
            }
        }
        else if (animationState == AnimationState.End)
        {
            // After 2 seconds below ground, the next Entry picks a new hole.
            if (animationElapsedTime > 2.0f)
            {
                animationState = AnimationState.Entry;
                animationElapsedTime = 0;
                armAniIndex = 0;
            }
        }
        // Keeps the touch area over the child in screen space every frame.
        touchArea.rectTransform.position = GameUtils.WorldToUIPosition(child.transform.position, ResearchTool.inst.rectTransform, MeowCamera.cam);

        return ret;
    }

    public override bool TouchCat(int touchAreaIndex)
    {
        _dmgRatio = touchAreaIndex == 1 ? 1 : _noHitDmgRatio;
        _isDefaultTouchAnimated = touchAreaIndex == 1 ? true : false;

        return base.TouchCat(touchAreaIndex);
    }

    protected override bool EndUpdate()
    {
        bool ret = base.EndUpdate();
        if (ret)
        {
            AreaManager.inst.topography[0].SetActive(false);
            mask.size = DEFAULT_SIZE;
            mask.pivot = DEFAULT_PIVOT;
        }
        return ret;
    }

    /// <summary>
    /// The target is fixed from the position at the call, before the 0.2 second wait. Each frame
    /// lerps from the current position toward it with t equal to accumulated time times 5 divided
    /// by time. That takes 1.6 seconds going up with the default 8, and 0.8 seconds going down with
    /// 4. Lerp clamps t, so the last step lands exactly on the target.
    /// </summary>
    private System.Collections.IEnumerator MoveUp(bool up, float time = 8.0f)
    {
        float accumTime = 0;
        float t = 0;

        if (!up)
        {
            time = time / 2.0f;
        }

        Vector2 target = child.transform.localPosition + (up ? Vector3.up * UP_DISTANCE : Vector3.down * UP_DISTANCE);
        yield return new WaitForSeconds(0.2f);
        while (true)
        {
            yield return null;
            accumTime = accumTime + TimeManager.inst.deltaTime * 5.0f;
            t = accumTime / time;

            child.transform.localPosition = Vector3.Lerp(child.transform.localPosition, target, t);

            if (t > 1.0f)
            {
                break;
            }
        }
    }
}
