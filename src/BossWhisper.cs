/*
 * Runs a boss made of many child sprites drifting across the screen in horizontal rows. Once the
 * research entry and THRESHOLD have passed, ResearchUpdate loops: Init hides the main sprite and
 * starts frame flipping, and Mix shuffles which child fills each row and gives random phase and
 * velocity. FadeIn raises alpha, Moving lasts until damage in this phase uses up nextPhaseHP, and
 * FadeOut fades everything before Mix runs again. Outside Init every row bobs on a sine wave and
 * wanders sideways, bouncing at bounds taken from the camera view. TouchCat raycasts the tapped
 * point: a hit on the object with sibling index 0 counts as the real hit, and other hits fade that
 * child out and back in through coroutines tracked by childUsed and alphaCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossWhisper : AreaCat {
    private enum State {
        Init, Mix, FadeIn, Moving, FadeOut,
    }

    /// <summary>
    /// x scales the random change in horizontal velocity; y is how fast each row's sine phase
    /// advances, in radians per second.
    /// </summary>
    private static readonly Vector2 speed = new Vector2(5, 7);
    private const float Y_RANGE = 0.25f;
    /// <summary>
    /// Extra seconds after the research entry before the row loop begins.
    /// </summary>
    public const float THRESHOLD = 0.2f;
    private const float IN_OR_OUT_TIME = 1f;
    /// <summary>
    /// FadeOut lowers alpha by deltaTime / CHANGE_DELAY, so children reach zero alpha within 0.5 s;
    /// the state itself lasts until more than 1.5 s have passed.
    /// </summary>
    private const float CHANGE_DELAY = 0.5f;
    public const float FADE_TIME = 0.6f;

    private BossDatabase.WhisperInfo detailInfo;
    [SerializeField] private Sprite[] sprites;
    [SerializeField] private Transform childRoot;
    private State aniState;
    private float aniElapsedTime;
    /// <summary>
    /// Raycast buffer; at most five hits are read per touch.
    /// </summary>
    private RaycastHit2D[] hits = new RaycastHit2D[5];
    private Vector2 minRange;
    private Vector2 maxRange;
    private SpriteRenderer[] childs;
    /// <summary>
    /// True while a child is visible and a touch may start its fade; it is false while that fade is
    /// running.
    /// </summary>
    private bool[] childUsed;
    private float[] distance;
    private float[] vel;
    private Coroutine[] alphaCoroutine;
    /// <summary>
    /// order[i] is the child index drawn in row i; Mix shuffles it.
    /// </summary>
    private List<int> order;
    /// <summary>
    /// Damage still needed to end the current phase; set in Mix and reduced in TouchCat.
    /// </summary>
    private double nextPhaseHP;

    protected override BossDatabase.BossInfo bossInfo { get { return bossDB.Whisper; } }
    protected override bool useDefaultShadow { get { return false; } }

    // 유니티 이벤트 (오브젝트 단계)
    protected override void Awake() {
        base.Awake();
        // Inactive children are included, so every child sprite gets an entry in the arrays below.
        childs = childRoot.GetComponentsInChildren<SpriteRenderer>(true);
        childUsed = new bool[childs.Length];
        order = new List<int>(childs.Length);
        distance = new float[childs.Length];
        vel = new float[childs.Length];
        alphaCoroutine = new Coroutine[childs.Length];
        for (int i = 0; i < childs.Length; i++) {
            order.Add(i);
        }

        // World-space bounds covering 10 to 90 percent of the viewport width; only their x values
        // are read, for start positions and bouncing.
        minRange = MeowCamera.cam.ViewportToWorldPoint(new Vector3(0.1f, 0.3f));
        maxRange = MeowCamera.cam.ViewportToWorldPoint(new Vector3(0.9f, 0.8f));
        for (int i = 0; i < childs.Length; i++) {
            // Children wait far off to the side, fully transparent, until FadeIn.
            childs[i].transform.localPosition = new Vector3(-1000, 0, 0);
            childs[i].color = new Color(childs[i].color.r, childs[i].color.g, childs[i].color.b, 0f);
        }
    }
    // 필드 초기화
    protected override void InitStatus(double defaultHP, float defaultResearchTime) {
        base.InitStatus(defaultHP, defaultResearchTime);
        detailInfo = bossInfo as BossDatabase.WhisperInfo;
    }
    protected override bool ResearchUpdate() {
        // researchEntry 와 관련된 작업
        bool r = base.ResearchUpdate();
        if (r) {
            spriteChanger.spriteRenderer.sortingLayerName = "Default";
            // Stops the base class's moveUpdate and scaleUpdate coroutines before the entry tween
            // starts.
            StopCoroutine(moveUpdate);
            StopCoroutine(scaleUpdate);
            Vector3 targetPos = transform.position;
            targetPos.x += 2;
            TweenSlerpPosition(targetPos, researchEntryTime);
        }
        // researchEntry 이 끝난 후의 Update
        if (elapsedTime > researchEntryTime + THRESHOLD) {
            aniElapsedTime += TimeManager.inst.deltaTime;

            switch (aniState) {
                case State.Init: {
                    spriteChanger.gameObject.SetActive(false);
                    transform.localScale = new Vector3(researchEntryBodyScale, researchEntryBodyScale, researchEntryBodyScale);
                    // The boss root is placed one unit below the camera's position, and the
                    // children are shown around it.
                    Vector2 targetPos = (Vector2)(Camera.main.transform.position + Vector3.down);
                    transform.position = targetPos;
                    childRoot.gameObject.SetActive(true);

                    StartCoroutine(AnimationUpdate());

                    aniElapsedTime = 0;
                    // _elapsedTimeScale is set to 0 at the start of each change of state and set
                    // to 1 only when Moving begins.
                    _elapsedTimeScale = 0f;
                    aniState = State.Mix;
                    break;
                }
                case State.Mix: {
                    // Thirty random swaps reorder which child fills each row.
                    for (int i = 0; i < 30; i++) {
                        int index1 = UnityEngine.Random.Range(0, childs.Length);
                        int index2 = UnityEngine.Random.Range(0, childs.Length);
                        int swap = order[index1];
                        order[index1] = order[index2];
                        order[index2] = swap;
                    }
                    for (int i = 0; i < order.Count; i++) {
                        var child = childs[order[i]];
                        // Each row gets a random phase in [0, 10) and a starting velocity in [-2,
                        // 2), and the child faces the direction it moves.
                        distance[i] = UnityEngine.Random.Range(0, 10f);
                        vel[i] = UnityEngine.Random.Range(-2, 2f);
                        child.flipX = vel[i] > 0;
                        Vector3 pos = child.transform.localPosition;
                        // Even rows start on the left of zero and odd rows on the right, in local
                        // x.
                        pos.x = i % 2 == 0 ? UnityEngine.Random.Range(minRange.x, 0f) : UnityEngine.Random.Range(0f, maxRange.x);
                        // Rows sit one unit apart: row i is centered at i - 7.67 in local y, so
                        // row 0 bobs between -7.92 and -7.42.
                        pos.y = Mathf.Sin(distance[i]) * Y_RANGE + (i - 8.67f) + 1f;
                        child.transform.localPosition = pos;
                        childUsed[i] = true;
                    }
                    // Splits totalHP into resetCount + 1 equal phases; a resetCount of 2 makes
                    // each phase a third of totalHP.
                    nextPhaseHP = totalHP / (detailInfo.resetCount[researchLevel] + 1);
                    aniElapsedTime = 0f;
                    _elapsedTimeScale = 0f;
                    aniState = State.FadeIn;
                    break;
                }
                case State.FadeIn: {
                    var c = childs[0].color;
                    // All children take childs[0]'s color, with alpha rising from 0 to 1 over one
                    // second; the state then holds 0.5 s more.
                    c.a = Mathf.Clamp(aniElapsedTime / IN_OR_OUT_TIME, 0, 1);
                    for (int i = 0; i < childs.Length; i++) {
                        childs[i].color = c;
                    }
                    if (aniElapsedTime > IN_OR_OUT_TIME + 0.5f) {
                        _elapsedTimeScale = 1f;
                        aniElapsedTime = 0f;
                        aniState = State.Moving;
                    }
                    break;
                }
                case State.Moving: {
                    // When the phase's damage is used up, running touch fades are stopped and
                    // every child is marked usable before FadeOut.
                    if (nextPhaseHP <= 0) {
                        for (int i = 0; i < alphaCoroutine.Length; i++) {
                            if (alphaCoroutine[i] != null) {
                                StopCoroutine(alphaCoroutine[i]);
                            }
                            alphaCoroutine[i] = null;
                            childUsed[i] = true;
                        }
                        aniElapsedTime = 0f;
                        _elapsedTimeScale = 0f;
                        aniState = State.FadeOut;
                    }
                    break;
                }
                case State.FadeOut: {
                    for (int i = 0; i < childs.Length; i++) {
                        var c = childs[i].color;
                        c.a -= TimeManager.inst.deltaTime / CHANGE_DELAY;
                        c.a = Mathf.Clamp01(c.a);
                        childs[i].color = c;
                    }
                    // Ends once more than 1.5 s have passed; Mix then reshuffles and sets a new
                    // damage quota.
                    if (aniElapsedTime > CHANGE_DELAY && aniElapsedTime > IN_OR_OUT_TIME + CHANGE_DELAY) {
                        aniElapsedTime = 0f;
                        aniState = State.Mix;
                    }
                    break;
                }
            }
            if (aniState != State.Init) {
                for (int i = 0; i < order.Count; i++) {
                    var child = childs[order[i]];
                    distance[i] += TimeManager.inst.deltaTime * speed.y;
                    Vector3 temp = child.transform.localPosition;
                    // Velocity takes a random walk, changing by up to 5 * deltaTime each frame,
                    // and is kept within [-5, 5].
                    vel[i] = Mathf.Clamp(vel[i] + UnityEngine.Random.Range(-1f, 1f) * TimeManager.inst.deltaTime * speed.x, -5, 5);
                    temp.x += vel[i] * TimeManager.inst.deltaTime;
                    temp.y = Mathf.Sin(distance[i]) * Y_RANGE + (i - 8.67f) + 1f;
                    child.transform.localPosition = temp;
                    // Velocity is reversed only while the child moves outward past a bound, so it
                    // does not flip back and forth at the edge.
                    if (vel[i] > 0) {
                        if (child.transform.position.x > maxRange.x) {
                            vel[i] *= -1;
                        }
                    } else {
                        if (child.transform.position.x < minRange.x) {
                            vel[i] *= -1;
                        }
                    }

                    // Facing changes only once velocity passes 0.2 either way, which stops
                    // flickering near zero.
                    if (vel[i] >= 0.2f && !child.flipX) {
                        child.flipX = true;
                    }
                    if (vel[i] <= -0.2f && child.flipX) {
                        child.flipX = false;
                    }
                }
            }
        }

        return r;
    }
    protected override bool ResearchFailUpdate() {
        // researchFail 와 관련된 작업
        bool r = base.ResearchFailUpdate();
        if (r) {
            // On the first fail frame every coroutine stops, including frame flipping and touch
            // fades.
            StopAllCoroutines();
        }

        for (int i = 0; i < childs.Length; i++) {
            // Alpha eases toward zero by a fraction of 5 * deltaTime each frame.
            float a = Mathf.Lerp(childs[i].color.a, 0, TimeManager.inst.deltaTime * 5f);
            childs[i].color = new Color(childs[i].color.r, childs[i].color.g, childs[i].color.b, a);
        }

        return r;
    }
    public override bool TouchCat(int touchAreaIndex) {
        // Touches are ignored outside Moving, including during fades and reshuffles.
        if (aniState != State.Moving) {
            return false;
        }

        double preHP = currentHP;
        Ray ray = MeowCamera.cam.ScreenPointToRay(Input.mousePosition);
        // Casts up to 20 units from the pointer against the Hittable layer only.
        int count = Physics2D.GetRayIntersectionNonAlloc(ray, hits, 20f, LayerMask.GetMask("Hittable"));
        bool isDefaultTouch = false;
        for (int j = 0; j < count; j++) {
            if (hits[j].collider == null) {
                continue;
            }
            // The sibling index decides the hit: index 0 is the real hit, and other indices start
            // a fade-out if that child is visible.
            int index = hits[j].collider.transform.GetSiblingIndex();
            if (index == 0) {
                isDefaultTouch = true;
            } else {
                if (childUsed[index]) {
                    alphaCoroutine[index] = StartCoroutine(AlphaUpdateWithMoving(index, false));
                    childUsed[index] = false;
                }
            }
        }
        _dmgRatio = isDefaultTouch ? 1f : _noHitDmgRatio;
        _isDefaultTouchAnimated = isDefaultTouch;
        bool ret = base.TouchCat(touchAreaIndex);

        // Whatever HP the base TouchCat removed counts against the phase quota.
        nextPhaseHP -= preHP - currentHP;
        return ret;
    }

    private IEnumerator AnimationUpdate() {
        // Swaps every child between sprites[1] and sprites[0] every 0.2 s until stopped.
        float time = 0.2f;
        while (true) {
            yield return new WaitForSeconds(time);
            for (int i = 0; i < childs.Length; i++) {
                childs[i].sprite = sprites[1];
            }
            yield return new WaitForSeconds(time);
            for (int i = 0; i < childs.Length; i++) {
                childs[i].sprite = sprites[0];
            }
        }
    }
    private IEnumerator AlphaUpdateWithMoving(int target, bool fadeIn) {
        // Fades from the current alpha to the target over FADE_TIME; the final assignment after
        // the loop sets the exact end value.
        float originAlpha = childs[target].color.a;
        float deltaTime = 0;
        while (deltaTime < FADE_TIME) {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            float a = Mathf.Lerp(originAlpha, fadeIn ? 1 : 0, deltaTime / FADE_TIME);
            childs[target].color = new Color(childs[target].color.r, childs[target].color.g, childs[target].color.b, a);
        }
        childs[target].color = new Color(childs[target].color.r, childs[target].color.g, childs[target].color.b, fadeIn ? 1 : 0);
        if (fadeIn) {
            childUsed[target] = true;
            alphaCoroutine[target] = null;
        } else {
            // With int arguments Random.Range(2, 3) returns 2, so a faded child stays hidden for 2
            // s.
            yield return new WaitForSeconds(UnityEngine.Random.Range(2, 3));
            // The fade-in branch sets childUsed back to true at its end, so the child can be hit
            // again.
            alphaCoroutine[target] = StartCoroutine(AlphaUpdateWithMoving(target, true));
        }
    }
}
