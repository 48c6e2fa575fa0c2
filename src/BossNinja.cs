/*
 * Drives a boss that, once research starts, swaps its single sprite for a set of child sprites and
 * loops an animation on them. In each loop the children gather at a center point, shake, spread to
 * shuffled slots around the camera, and then all but the first fade out. Each loop restarts from
 * wherever the first child ended. The touch area tracks that first child every frame, so only
 * touches on it give full damage. InitStatus sets the loop timer past the end, so the first
 * animated update reshuffles the slots before any child reads them.
 */
using System.Collections.Generic;
using UnityEngine;
using VelvoMex;

public class BossNinja : AreaCat {
    /// <summary>
    /// Seconds the children take to slide from the center to their slots in the MirrorImage phase.
    /// </summary>
    private const float MOVE_POSITION_TIME = 1f;

    public enum AnimationState {
        Entry = 0,
        Shake,
        MirrorImage,
        End,
    }
    /// <summary>
    /// Phase boundaries in seconds of animationElapsedTime: Entry until 1.5, Shake until 1.75,
    /// MirrorImage until the per-level mirrorTime, and End until 7.5, after which the loop
    /// restarts.
    /// </summary>
    public const float ENTRY_ANIMATION_FRAME = 1.5f;
    public const float SHAKE_ANIMATION_FRAME = 1.75f;
    public const float END_ANIMATION_FRAME = 7.5f;

    [SerializeField] private SpriteChanger[] childs;

    /// <summary>
    /// Slot in POSITIONS for each child, filled by InitPositionIndexAndSortingOrder; values run
    /// from 0 to childs.Length - 1, so childs may hold at most three entries.
    /// </summary>
    private int[] positionIndex;
    private ResearchTouchArea touchArea;

    private AnimationState animationState;
    private BossDatabase.NinjaInfo detailInfo;

    private Vector3 centerPos;
    private float animationElapsedTime;

    private readonly Vector2 DEFAULT_TOUCH_SIZE = new Vector2(400f, 700f);
    private readonly Vector3[] POSITIONS = new Vector3[] {
        new Vector3(-4f, -1f, 0f),
        new Vector3(0f, -1f, 0f),
        new Vector3(4f, -1f, 0f)
    };

    protected override BossDatabase.BossInfo bossInfo {
        get { return bossDB.Ninja; }
    }
    protected override Vector3 shadowPos {
        get {
            // The shadow sits below the first child, and its vertical offset scales with that
            // child's x scale, e.g. -5.6 units at scale 2.
            return childs[0].transform.position +  new Vector3(0.5f, -2.8f * childs[0].transform.localScale.x, 0f);
        }
    }

    protected override void InitStatus(double defaultHP, float defaultResearchTime) {
        base.InitStatus(defaultHP, defaultResearchTime);

        detailInfo = bossInfo as BossDatabase.NinjaInfo;
        // Starting past END_ANIMATION_FRAME sends the first animated update to the reset branch,
        // which builds positionIndex before MirrorImage reads it.
        animationElapsedTime = END_ANIMATION_FRAME + 1f;
        centerPos = MeowCamera.camPosition;
        _dmgRatio = 1f;
        shadow.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

    }
    protected override void ActivateResearchTool(bool useDefaultTouchArea, int activeTouchCount) {        
        // The parameters are ignored: one default touch area is always requested and then resized
        // to fit this boss.
        base.ActivateResearchTool(true, 1);
        touchArea = ResearchTool.inst.GetTouch(1);
        touchArea.rectTransform.sizeDelta = DEFAULT_TOUCH_SIZE;
    }

    protected override bool ResearchUpdate() {
        bool ret = base.ResearchUpdate();

        // 연구 성공시 모습이 바뀜.
        if (ret) {
            spriteChanger.gameObject.SetActive(false);
            for (int i = 0; i < childs.Length; i++) {
                childs[i].gameObject.SetActive(true);
            }
        }

        // Until the entry time has passed, only the sprite swap above runs and the animation clock
        // stays still.
        if (elapsedTime < researchEntryTime)
            return ret;

        animationElapsedTime += TimeManager.inst.deltaTime;
        if (animationElapsedTime < ENTRY_ANIMATION_FRAME) {                                         // 애니메션 프레임 초기화.
            if (animationState != AnimationState.Entry) {
                animationState = AnimationState.Entry;
                for (int i = 0; i < childs.Length; i++) {
                    childs[i].transform.position = centerPos;
                }
            }
        } else if (animationElapsedTime < SHAKE_ANIMATION_FRAME) {                                  // 떨림.
            if (animationState != AnimationState.Shake)
                animationState = AnimationState.Shake;

            // The shake steps every 0.05 seconds through -0.5, +0.5, -0.2 and +0.2 units on x,
            // then holds at the center for the rest of the 0.25-second phase.
            for (int i = 0; i < childs.Length; i++) {
                float shakeAnimElapsedTime = animationElapsedTime - ENTRY_ANIMATION_FRAME;
                Vector3 shakeOffset = Vector3.zero;

                if (shakeAnimElapsedTime < 0.05f) {
                    shakeOffset = new Vector3(-0.5f, 0f, 0f);
                } else if (shakeAnimElapsedTime < 0.1f) {
                    shakeOffset = new Vector3(0.5f, 0f, 0f);
                } else if (shakeAnimElapsedTime < 0.15f) {
                    shakeOffset = new Vector3(-0.2f, 0f, 0f);
                } else if (shakeAnimElapsedTime < 0.2f) {
                    shakeOffset = new Vector3(0.2f, 0f, 0f);
                } else {
                    shakeOffset = Vector3.zero;
                }

                childs[i].transform.position = centerPos + shakeOffset;
            }
        } else if (animationElapsedTime < detailInfo.mirrorTime[researchLevel]) {                               // 분신 등장.
            if (animationState != AnimationState.MirrorImage) {
                animationState = AnimationState.MirrorImage;
                for (int i = 0; i < childs.Length; i++) {
                    childs[i].alpha = 1f;
                }

                SoundManager.inst.Play2DSE("Sound/Cartoon Grow 07");
            }

            // Lerp clamps its factor, so a child reaches its slot one second into the phase and
            // stays there; at 2.25 seconds it is halfway.
            for (int i = 0; i < childs.Length; i++) {
                childs[i].transform.position = Vector3.Lerp(centerPos,
                    (Vector3)MeowCamera.camPosition + POSITIONS[positionIndex[i]], (animationElapsedTime - SHAKE_ANIMATION_FRAME) / MOVE_POSITION_TIME);
            }            
        } else if (animationElapsedTime < END_ANIMATION_FRAME) {
            if (animationState != AnimationState.End) {
                animationState = AnimationState.End;
                // Starts at 1 so the first child stays visible, since it is the one the touch area
                // follows.
                for (int i = 1; i < childs.Length; i++) {
                    childs[i].CrossFadeAlpha(0f, 0.5f);
                }
            }
        } else {
            // Restart: reshuffle the slots and use the first child's slot as the new gathering
            // point.
            animationElapsedTime = 0f;
            InitPositionIndexAndSortingOrder();
            centerPos = childs[0].transform.position;
        }

        touchArea.rectTransform.position = GameUtils.WorldToUIPosition(childs[0].transform.position, ResearchTool.inst.rectTransform, MeowCamera.cam);
        return ret;
    }

    public override bool TouchCat(int touchAreaIndex) {
        // Only touch area 1, which follows the first child, gives full damage and the default
        // touch animation; other indices use _noHitDmgRatio.
        _dmgRatio = touchAreaIndex == 1 ? 1f : _noHitDmgRatio;
        _isDefaultTouchAnimated = touchAreaIndex == 1 ? true : false;
        bool ret = base.TouchCat(touchAreaIndex);

        return ret;
    }

    /// <summary>
    /// Builds a random permutation by drawing without replacement from the remaining indices, e.g.
    /// {2, 0, 1} for three children. Each child's sorting order equals its slot, so the right-hand
    /// slot draws on top.
    /// </summary>
    private void InitPositionIndexAndSortingOrder() {
        positionIndex = new int[childs.Length];
        List<int> checkRandom = new List<int>(childs.Length);
        for (int i = 0; i < positionIndex.Length; i++) { checkRandom.Add(i); }
        
        for (int i = 0; i < positionIndex.Length; i++) {
            int rand = UnityEngine.Random.Range(0, checkRandom.Count);

            positionIndex[i] = checkRandom[rand];
            childs[i].spriteRenderer.sortingOrder = positionIndex[i];

            checkRandom.RemoveAt(rand);
        }
    }
}
