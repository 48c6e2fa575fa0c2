/*
 * Drives one piece of a splitting boss slime under a BossSlime parent. Phase 0 pieces start
 * Normal; later phases start in Init, and a coroutine hops them to their landing spot with squash
 * and stretch while the root blocks touches. AccumHP lowers currHP, and at zero the piece enters
 * Splitting, frees its touch slot, then either spawns two smaller, half-health children one phase
 * deeper or, when marked last, slides to the root's combine point. A pooled shadow follows each
 * piece and is released before the root takes it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiniSlime : MonoBehaviour
{
    public const float SMOOTHING = 3; // 6->3 느리게 고칠시 크기 변경 반영이 상당히 느려짐
    public const float SCALE_REDUCTION_RATIO = 0.7f;
    public const float SCALE_REDUCTION_TIME = 0.2f;

    private const float COMBINE_TIME = 1;

    private const float HP_REDUCTION_RATIO = 0.5f;

    [SerializeField] private SpriteRenderer spriteRenderer;
    [HideInInspector] public double totalHP;
    [HideInInspector] public double currHP;
    [HideInInspector] public float defaultScale = 1;

    private BossSlime root;
    private SpriteRenderer shadow;

    private Vector2 rand;
    private Vector2 targetScale;
    private float touchAnimationTime; // 터지할 떄 쭈그러들때 시간
    private State state;
    private float splitElapsedTime;
    private float yPosition;

    /// <summary>
    /// True while a touch squash runs or the piece is splitting; it turns the Normal-state wobble
    /// on and off.
    /// </summary>
    private bool animating { get { return touchAnimationTime > 0 || state == State.Splitting; } }

    public int touchIndex { get; private set; }
    public Vector2 extents { get { return spriteRenderer.bounds.extents; } }
    public int sortingOrder { get { return spriteRenderer.sortingOrder; } }
    public bool hittable { get { return gameObject.activeInHierarchy && state == State.Normal; } }
    public bool last;

    private enum State
    {
        Init,
        Normal,
        Splitting,
    }

    private void Awake()
    {
        root = GetComponentInParent<BossSlime>();
    }

    private void Update()
    {
        if (touchAnimationTime > 0)
            touchAnimationTime -= TimeManager.inst.deltaTime;

        if (shadow != null)
            shadow.transform.position = CalcShadowPos();

        switch (state)
        {
            case State.Normal:
                ModifyXScale();
                ModifyYScale();
                // Eases toward the wobble target on unscaled time; when idle, the scale snaps to
                // defaultScale within 0.02 so Lerp does not creep forever.
                transform.localScale = Vector2.Lerp(transform.localScale, targetScale, Time.unscaledDeltaTime * SMOOTHING);
                if (!animating)
                {
                    var s = transform.localScale;

                    if (Mathf.Abs(s.x - defaultScale) <= 0.02f)
                        s.x = defaultScale;
                    if (Mathf.Abs(s.y - defaultScale) <= 0.02f)
                        s.y = defaultScale;

                    transform.localScale = s;
                }

                // Detected here, but handled from the next frame in the Splitting branch.
                if (currHP <= 0)
                {
                    state = State.Splitting;
                    splitElapsedTime = 0;
                }
                break;
            case State.Splitting:
                // touchIndex doubles as a one-time flag: the first Splitting frame frees the
                // root's touch slot and records where the combine slide starts.
                if (touchIndex != -1)
                {
                    root.ReturnTouch(touchIndex);
                    touchIndex = -1;
                    originLocalPos = transform.localPosition;
                }

                splitElapsedTime += TimeManager.inst.deltaTime;
                if (last)
                {
                    // A zero duration makes the coroutine set the shadow alpha to 0 at once.
                    StartCoroutine(ShadowAlphaUpdate(0, 0));
                    // Progress is elapsed/COMBINE_TIME; after one second the root combines the
                    // slime and this piece is handed back.
                    transform.localPosition = Vector3.Slerp(originLocalPos, root.GetCombineTargetLocalPos(), splitElapsedTime / COMBINE_TIME);
                    if (splitElapsedTime > COMBINE_TIME)
                    {
                        root.CombineSlime();
                        Return();
                    }
                }
                else
                {
                    // Pieces that are not last shrink from defaultScale to 70% over 0.2 s before
                    // they split.
                    transform.localScale = Vector3.Lerp(new Vector3(defaultScale, defaultScale, 1), new Vector3(defaultScale * SCALE_REDUCTION_RATIO, defaultScale * SCALE_REDUCTION_RATIO, 1), splitElapsedTime / SCALE_REDUCTION_TIME);
                    if (splitElapsedTime > SCALE_REDUCTION_TIME)
                    {
                        // Each child gets half this piece's totalHP and 70% of its scale, e.g.
                        // 1000 HP at scale 1 gives two 500 HP children at 0.7, then 250 at 0.49;
                        // they sit mirrored left and right and lowered by the shrunk half-height.
                        double newHP = totalHP * HP_REDUCTION_RATIO;
                        float newScale = defaultScale * SCALE_REDUCTION_RATIO;
                        float gapX = UnityEngine.Random.Range(1f, 0.5f) * 5;
                        float gapY = extents.y * SCALE_REDUCTION_RATIO;

                        root.NewSlime(phase + 1, newHP, newScale, transform.position, new Vector3(-gapX, -gapY));
                        root.NewSlime(phase + 1, newHP, newScale, transform.position, new Vector3(gapX, -gapY));

                        QuestManager.inst.CheckQuestTarget("MISSION_Boss_Slime_Split");
                        SoundManager.inst.Play2DSE("Sound/Mud Squish 1");
                        Return();
                    }
                }
                break;
        }
    }

    private int phase;
    private Vector3 originLocalPos;

    public void Init(double hp, float defaultScale,
        Vector3 startPos, Vector3 deltaTargetPos,
        int touchIndex, int phase, bool last)
    {
        // Only phase 0 is hittable at once; other phases wait in Init until MovingAnimationUpdate
        // sets Normal.
        this.state = phase == 0 ? State.Normal : State.Init;
        this.defaultScale = defaultScale;
        this.totalHP = hp;
        this.currHP = hp;
        this.touchIndex = touchIndex;
        this.phase = phase;
        this.last = last;

        transform.localScale = new Vector3(this.defaultScale, this.defaultScale, 1);
        RandX();
        RandY();

        if (state == State.Init)
        {
            // 터치 및 고양이 AI 매니저의 등록이 시작할 때 안되므로 Update문에서 Position 고정.
            transform.position = startPos;
            StartCoroutine(MovingAnimationUpdate(deltaTargetPos));
        }

        // Each phase gets its own band of 1000 sorting orders, ordered within it by ten times
        // local x plus the move's x, truncated; e.g. phase 1 at 2.35 gives 1000 + 23 = 1023.
        spriteRenderer.sortingOrder = (phase * 1000) + (int)((transform.localPosition.x + deltaTargetPos.x) * 10f);
        // Ground line for the shadow and base of the hop arc; the coroutine shifts it by the hop's
        // vertical delta.
        yPosition = transform.position.y;

        shadow = ObjectPoolManager.inst.GetObjectComponent<SpriteRenderer>("Shadow");
        shadow.transform.SetParent(root.transform);
        shadow.transform.localRotation = Quaternion.identity;
        shadow.transform.localScale = transform.localScale;
        shadow.transform.position = CalcShadowPos();

        // Hopping pieces show a half-alpha shadow at once, while phase 0 fades its shadow in from
        // 0 to 0.5 over one second.
        if (state == State.Init)
            shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0.5f);
        else
        {
            shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0);
            StartCoroutine(ShadowAlphaUpdate(0.5f, 1));
        }
    }

    /// <summary>
    /// Subtracts the hit if enough HP is left, so an exact hit reaches 0 and still squashes;
    /// otherwise HP clamps to 0 with no squash, e.g. 30 HP hit for 50 ends at 0.
    /// </summary>
    public void AccumHP(double acc, bool animated)
    {
        if (currHP >= acc)
        {
            currHP -= acc;

            if (animated)
                touchAnimationTime = 0.4f;
        }
        else
            currHP = 0;
    }

    public void RemoveShadow()
    {
        if (shadow != null)
        {
            ObjectPoolManager.inst.Return(shadow);
            shadow = null;
        }
    }

    /// <summary>
    /// The shadow goes back to the pool first, since the root takes only the piece.
    /// </summary>
    private void Return()
    {
        RemoveShadow();
        root.ReturnSlime(this);
    }

    /// <summary>
    /// The offset 2 - 2(1 - s) equals 2s, e.g. 1.4 at scale 0.7; later phases use yPosition so the
    /// shadow stays on the ground while the body arcs.
    /// </summary>
    private Vector3 CalcShadowPos()
    {
        if (phase == 0)
            return new Vector3(transform.position.x, transform.position.y + (2 - 2 * (1 - defaultScale)));
        else
            return new Vector3(transform.position.x, yPosition + (2 - 2 * (1 - defaultScale)));
    }

    private IEnumerator MovingAnimationUpdate(Vector3 moveDelta)
    {
        root.SetTouchArea(touchIndex, new Vector3(-10000, -10000), new Vector3(defaultScale, defaultScale, defaultScale)); // 애니매이션 들어가기 전 터치 막기.

        Vector3 originScale = new Vector3(defaultScale, defaultScale, 1);

        // 기존 원본 상태에서 위로 늘어나면서 정지 상태로 변경.
        float animationTime = SCALE_REDUCTION_TIME;
        float deltaTime = 0;
        Vector3 startScale = transform.localScale;
        Vector3 targetScale = new Vector3(defaultScale * 1.3f, defaultScale * SCALE_REDUCTION_RATIO);
        while (deltaTime < animationTime)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            transform.localScale = Vector3.Lerp(startScale, targetScale, deltaTime / animationTime);
        }

        // Caps hop progress between 1 and 1.1: each frame adds ct - lastCT, so total travel is
        // moveDelta times the final, possibly capped, ct.
        float limitCT = UnityEngine.Random.Range(1f, 1.1f);

        // 이동하면서 로컬스케일 변화.
        animationTime = 0.5f; // 넘어가는 시간 속도
        deltaTime = 0;
        startScale = transform.localScale;
        targetScale = new Vector3(defaultScale * SCALE_REDUCTION_RATIO, defaultScale * 1.3f);
        while (deltaTime < animationTime)
        {
            yield return null;

            // 음의 방향으로 미끄러지는 애니메이션.
            float lastCT = deltaTime / animationTime;
            deltaTime += TimeManager.inst.deltaTime;
            var ct = deltaTime / animationTime;

            if (ct > limitCT) // 애니메이션보다 이동 시간이 짧기 때문에 미리 정해둔 이동 범위 짧을 경우 보정해줌.
                ct = limitCT;
            
            Vector3 frameDelta = moveDelta * (ct - lastCT);
            Vector3 newPos = transform.position + frameDelta;
            yPosition += frameDelta.y;
            // Height is a parabola over the moving ground line, peaking 2.5 above it at ct 0.5
            // (0.25 × 10).
            newPos.y = (ct - (ct * ct)) * 10f + yPosition;
            transform.position = newPos;
            // Reflects horizontal travel off the root's bounds, inset by half the sprite's
            // half-width.
            if (transform.position.x < root.minX + extents.x * 0.5f)
                moveDelta.x = Mathf.Abs(moveDelta.x);
            if (transform.position.x > root.maxX - extents.x * 0.5f)
                moveDelta.x = -Mathf.Abs(moveDelta.x);

            // Multiplying by SMOOTHING finishes the tall stretch by a third of the hop, since Lerp
            // clamps t to 1.
            transform.localScale = Vector3.Lerp(startScale, targetScale, ct * SMOOTHING);
        }

        // 이동이 정지할 때, 멈추기 애니메이션.
        animationTime = SCALE_REDUCTION_TIME * 0.75f;
        deltaTime = 0;
        startScale = transform.localScale;
        targetScale = new Vector3(defaultScale * 1.3f, defaultScale * SCALE_REDUCTION_RATIO);
        while (deltaTime < animationTime)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            transform.localScale = Vector3.Lerp(startScale, targetScale, deltaTime / animationTime);
        }

        // 복구.
        animationTime = SCALE_REDUCTION_TIME * 0.5f;
        deltaTime = 0;
        startScale = transform.localScale;
        while (deltaTime < animationTime)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            transform.localScale = Vector3.Lerp(startScale, originScale, deltaTime / animationTime);
        }

        // Touch is enabled again and the state becomes Normal, which makes the piece hittable,
        // only once the exact scale is restored.
        transform.localScale = originScale;

        root.SetTouchArea(touchIndex, GameUtils.WorldToUIPosition(transform.position, ResearchTool.inst.rectTransform, MeowCamera.cam) + new Vector3(0, extents.y), new Vector3(defaultScale, defaultScale, defaultScale)); // 애니매이션 끝나고 터치 풀기.
        state = State.Normal;
    }

    /// <summary>
    /// While animating, the x target alternates: on reaching rand.x it aims down at 0.8 ×
    /// defaultScale and rerolls rand; on dropping to defaultScale it aims 0.2 × defaultScale above
    /// rand so the eased scale gets there. When idle it settles on defaultScale.
    /// </summary>
    private void ModifyXScale()
    {
        if (animating)
        {
            if (transform.localScale.x >= rand.x)
            {
                targetScale.x = 0.8f * defaultScale;
                RandX();
            }
            else if (transform.localScale.x <= defaultScale)
                targetScale.x = rand.x + SCALE_REDUCTION_TIME * defaultScale;
        }
        else
            targetScale.x = defaultScale;
    }

    /// <summary>
    /// Same alternation as ModifyXScale on the y axis, with its own random peak.
    /// </summary>
    private void ModifyYScale()
    {
        if (animating)
        {
            if (transform.localScale.y >= rand.y)
            {
                targetScale.y = 0.8f * defaultScale;
                RandY();
            }
            else if (transform.localScale.y <= defaultScale)
                targetScale.y = rand.y + SCALE_REDUCTION_TIME * defaultScale;
        }
        else
            targetScale.y = defaultScale;
    }

    /// <summary>
    /// Wobble peak between 0.8 and 1.2 of defaultScale.
    /// </summary>
    private void RandX()
    {
        rand.x = UnityEngine.Random.Range(0.8f, 1.2f) * defaultScale;
    }

    private void RandY()
    {
        rand.y = UnityEngine.Random.Range(0.8f, 1.2f) * defaultScale;
    }

    /// <summary>
    /// Fades from the current alpha to the target over time seconds and ends exactly on it; the
    /// shadow is checked each step because Return may release it mid-fade.
    /// </summary>
    protected IEnumerator ShadowAlphaUpdate(float alpha, float time)
    {
        if (shadow == null)
            yield break;

        Color color = shadow.color;
        float originAlpha = color.a;
        float deltaTime = 0;
        while (deltaTime < time)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            color.a = Mathf.Lerp(originAlpha, alpha, deltaTime / time);

            if (shadow != null)
                shadow.color = color;
        }

        color.a = alpha;
        if (shadow != null)
            shadow.color = color;
    }
}
