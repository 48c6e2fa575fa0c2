/*
 * Runs the slime boss's custom idle as a four-state cycle. A single blob wobbles at random for
 * five seconds, shrinks, splits into two blobs that hop apart, then hops back and merges.
 * AnimationUpdate advances a per-frame state machine, while the split and merge motions run as
 * separate coroutines. Their only link back is currAniUpdate, which each sets to null when done.
 * aniElapsedTime, defaultScale and targetScale are shared by the main loop, the coroutines and the
 * wobble helpers, and each state change resets the timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlimeAnimation : BossIdleAnimation
{
    /// <summary>
    /// Scaled seconds spent in Normal before a split starts.
    /// </summary>
    private const float NORMAL_TIME = 5f;


    /// <summary>
    /// Two blob transforms, each carrying a SpriteChanger: index 0 is the main blob and index 1 is
    /// the copy. childs[1] is used directly and splitVel is indexed per child, so exactly two
    /// entries are needed.
    /// </summary>
    [SerializeField]
    private Transform[] childs;
    /// <summary>
    /// Wobble target for childs[0] during Normal, set by ModifyXScale and ModifyYScale;
    /// CombineAniUpdate resets it to (1, 1).
    /// </summary>
    private Vector2 targetScale;
    private State state = State.Normal;
    private float aniElapsedTime = 0f;
    /// <summary>
    /// Handle of the running split or merge coroutine; the main loop waits for it to become null.
    /// </summary>
    private Coroutine currAniUpdate;
    /// <summary>
    /// Total horizontal travel of each child over one hop: child 0 goes left and child 1 goes
    /// right. The merge reverses and doubles it.
    /// </summary>
    private readonly Vector3[] splitVel = new Vector3[]
    {
        new Vector3(-1.5f, 0f, 0f),
        new Vector3(1.5f, 0f, 0f)
    };

    // ScaleRandom
    private Vector2 rand = new Vector2(1f, 1f);
    /// <summary>
    /// Base blob scale: 1 for a single blob, 0.7 while split.
    /// </summary>
    private float defaultScale = 1f;

    protected override bool defaultAniValue { get { return false; } }

    public override bool useCustomAnimationInfo { get { return true; } }

    /// <summary>
    /// Only Normal counts, so the random wobble targets in ModifyXScale/ModifyYScale are picked
    /// only during the idle period.
    /// </summary>
    private bool animating { get { return state == State.Normal; } }

    public override void Fever()
    {
        base.Fever();

        if (state == State.Normal)
        {
            // 9999 passes NORMAL_TIME on the next frame, so the split begins at once; in any other
            // state Fever leaves the cycle unchanged.
            aniElapsedTime = 9999f;
        }
    }

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        base.InitSprite(group, interior);

        if (useDefaultAni == false)
        {
            // Both blobs share the body sprite set.
            Sprite[] sprites = group.Find("BossIdle_body").sprites;
            for (int i = 0; i < childs.Length; ++i)
            {
                SpriteChanger sp = childs[i].GetComponent<SpriteChanger>();
                sp.sprites = sprites;
                sp.Change(0);
            }
        }
        // The base body shows only in default mode; in custom mode the two blobs take its place.
        body.gameObject.SetActive(useDefaultAni);
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i].gameObject.SetActive(useDefaultAni == false);
        }
    }

    protected override IEnumerator AnimationUpdate()
    {
        if (useDefaultAni == true)
        {
            yield return base.AnimationUpdate();
        }
        else
        {
            // This branch has no outer loop and runs its setup once per start. The wobble
            // thresholds are drawn between 0.8 and 1.2.
            rand.x = Random.Range(.8f, 1.2f);
            rand.y = Random.Range(.8f, 1.2f);
            defaultScale = 1;


            state = State.Normal;

            childs[0].gameObject.SetActive(true);
            childs[1].gameObject.SetActive(false);
            childs[0].transform.localScale = Vector3.one;
            childs[0].transform.localPosition = Vector3.zero;

            aniElapsedTime = 0f;

            currAniUpdate = null;

            targetScale = new Vector2(defaultScale, defaultScale);

            while (true)
            {
                yield return null;

                float dt = TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;

                aniElapsedTime += dt;

                // Called every frame in every state; outside Normal they only pin targetScale to
                // defaultScale.
                ModifyXScale();
                ModifyYScale();

                switch (state)
                {
                    case State.Normal:
                        // Exponential approach: each frame closes dt*3 of the gap, for example
                        // about 5% at dt 0.016.
                        childs[0].localScale = Vector3.Lerp(childs[0].localScale, targetScale, dt * 3f);

                        if (aniElapsedTime > NORMAL_TIME)
                        {
                            state = State.Splitting;
                            aniElapsedTime = 0f;

                            // Split blobs are 0.7 of full size, and Splitting shrinks toward that.
                            defaultScale = .7f;
                        }
                        break;
                    case State.Splitting:
                        // Reaches 0.7 at 0.2 s; Vector3.Lerp clamps the factor beyond that.
                        childs[0].localScale = Vector3.Lerp(Vector3.one, Vector3.one * defaultScale, aniElapsedTime / .2f);

                        if (aniElapsedTime > .2f)
                        {
                            childs[0].localScale = Vector3.one * defaultScale;
                            // The copy starts exactly on top of the main blob at the same scale,
                            // so one blob appears to become two.
                            childs[1].gameObject.SetActive(true);
                            childs[1].localScale = childs[0].localScale;
                            childs[1].localPosition = childs[0].localPosition; // duplicate


                            currAniUpdate = StartCoroutine(SplitMovingUpdate());
                            aniElapsedTime = 0f;
                            state = State.Splitted;
                        }
                        break;
                    case State.Splitted:
                        // SplitMovingUpdate sets currAniUpdate to null only after its final
                        // 4-second wait, so the blobs stay apart that long.
                        if (currAniUpdate == null)
                        {
                            aniElapsedTime = 0f;
                            state = State.Combine;

                            currAniUpdate = StartCoroutine(CombineAniUpdate());
                        }
                        break;
                    case State.Combine:
                        if (currAniUpdate == null)
                        {
                            aniElapsedTime = 0f;
                            state = State.Normal;
                            defaultScale = 1f;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Plays the hop apart on both blobs in four phases. First a 0.2 s squash to (1.3, 0.7) times
    /// defaultScale, which is (0.91, 0.49) at 0.7. Then a 0.5 s hop, a 0.15 s landing squash, and
    /// 0.1 s back to originScale. It then rests 4 s before clearing currAniUpdate.
    /// </summary>
    private IEnumerator SplitMovingUpdate()
    {
        Vector3 originScale = Vector3.one * defaultScale;
        float animationTime = .2f;
        float deltaTime = 0f;

        Vector3 startScale = childs[0].localScale;
        Vector3 targetScale = new Vector3(defaultScale * 1.3f, defaultScale * 0.7f);

        while (deltaTime < animationTime)
        {
            yield return null;

            deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;

            Vector3 newScale = Vector3.Lerp(startScale, targetScale, deltaTime / animationTime);

            for (int i = 0; i < childs.Length; ++i)
            {
                childs[i].localScale = newScale;
            }
        }


        animationTime = .5f;
        deltaTime = 0f;

        startScale = childs[0].localScale;
        targetScale = new Vector3(defaultScale * 0.7f, defaultScale * 1.3f);

        while (deltaTime < animationTime)
        {
            yield return null;
            // lastCt is taken before dt is added and ct is clamped to 1, so the per-frame steps ct
            // - lastCt sum to exactly 1. Each blob therefore moves the full splitVel: child 0 ends
            // at x -1.5 and child 1 at +1.5.
            float lastCt = deltaTime / animationTime;
            float dt = TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;
            deltaTime += dt;
            float ct = deltaTime / animationTime;
            if (ct > 1f)
            {
                ct = 1f;
            }

            for (int i = 0; i < childs.Length; ++i)
            {
                Vector3 vel = splitVel[i] * (ct - lastCt);

                Vector3 newPosition = childs[i].localPosition + vel;
                // Height is set outright, not added: (ct - ct*ct)*10 peaks at 2.5 when ct is 0.5
                // and returns to 0 at ct 1.
                newPosition.y = (ct - ct * ct) * 10f;

                // The factor ct*3 completes the stretch to (0.7, 1.3) times defaultScale by a
                // third of the hop, then holds it.
                childs[i].localScale = Vector3.Lerp(startScale, targetScale, ct * 3f);
                childs[i].localPosition = newPosition;
            }
        }

        animationTime = 0.15f;
        deltaTime = 0f;

        startScale = childs[0].localScale;
        targetScale = new Vector3(defaultScale * 1.3f, defaultScale * 0.7f);

        while (deltaTime < animationTime)
        {
            yield return null;

            deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;

            Vector3 newScale = Vector3.Lerp(startScale, targetScale, deltaTime / animationTime);

            for (int i = 0; i < childs.Length; ++i)
            {
                childs[i].localScale = newScale;
            }
        }

        animationTime = 0.1f;
        deltaTime = 0f;

        startScale = childs[0].localScale;

        while (deltaTime < animationTime)
        {
            yield return null;

            deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;

            Vector3 newScale = Vector3.Lerp(startScale, originScale, deltaTime / animationTime);

            for (int i = 0; i < childs.Length; ++i)
            {
                childs[i].localScale = newScale;
            }
        }

        for (int i = 0; i < childs.Length; ++i)
        {
            childs[i].localScale = originScale;
        }

        // Rest time apart before the main loop moves to Combine.
        yield return new WaitForAnimationTime(this, 4f);

        currAniUpdate = null;
    }

    /// <summary>
    /// Plays the merge. After a squash, a 0.5 s hop moves child 0 right and child 1 left at twice
    /// the split speed. The copy is hidden once child 0 reaches the center. A landing squash then
    /// settles on full scale and clears currAniUpdate.
    /// </summary>
    private IEnumerator CombineAniUpdate()
    {
        float animationTime = .2f;
        float deltaTime = 0f;

        Vector3 startScale = childs[0].localScale;
        Vector3 targetScale = new Vector3(defaultScale * 1.3f, defaultScale * 0.7f);

        while (deltaTime < animationTime)
        {
            yield return null;

            deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;

            Vector3 newScale = Vector3.Lerp(startScale, targetScale, deltaTime / animationTime);

            for (int i = 0; i < childs.Length; ++i)
            {
                childs[i].localScale = newScale;
            }
        }


        animationTime = .5f;
        deltaTime = 0f;

        startScale = childs[0].localScale;
        targetScale = new Vector3(defaultScale * 0.7f, defaultScale * 1.3f);

        float ct = 0f;
        bool scaleUp = false;
        while (deltaTime < animationTime && ct < 1f)
        {
            yield return null;
            float lastCt = deltaTime / animationTime;
            float dt = TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;

            deltaTime += dt;
            ct = deltaTime / animationTime;
            if (ct > 1f)
            {
                ct = 1f;
            }

            for (int i = 0; i < childs.Length; ++i)
            {
                // Once merged, the copy is hidden and is no longer moved, including on the frame
                // the merge happens.
                if (i == 1 && scaleUp == true)
                {
                    break;
                }

                // 1 - i swaps the directions: child 0 gets +3 over the whole hop and child 1 gets
                // -3.
                Vector3 vel = splitVel[1 - i] * 2f * (ct - lastCt);

                Vector3 newPosition = childs[i].localPosition + vel;
                newPosition.y = (ct - ct * ct) * 10f;

                // Child 0 starts at x -1.5 and moves 3 per unit of ct, so it reaches 0 near ct
                // 0.5. Its x is clamped there, and the merge setup runs only once.
                if (i == 0 && newPosition.x > 0)
                {
                    newPosition.x = 0;

                    if (scaleUp == false)
                    {
                        scaleUp = true;
                        startScale = childs[i].localScale;
                        targetScale = Vector3.one;

                        childs[1].gameObject.SetActive(false);
                    }
                }

                // Before the merge, the factor ct*3 drives the stretch. After it, (ct - 0.5)*3
                // grows from the captured scale toward one, finishing near ct 0.83.
                childs[i].localScale = Vector3.Lerp(startScale, targetScale, (ct - (scaleUp ? .5f : 0f)) * 3f);
                childs[i].localPosition = newPosition;
            }
        }

        childs[0].localScale = Vector3.one;
        defaultScale = 1;
        // this. addresses the field, which the local targetScale hides, so the Normal wobble
        // restarts from (1, 1).
        this.targetScale = new Vector2(defaultScale, defaultScale);

        animationTime = 0.15f;
        deltaTime = 0f;

        startScale = childs[0].localScale;
        targetScale = new Vector3(defaultScale * 1.3f, defaultScale * 0.7f);

        while (deltaTime < animationTime)
        {
            yield return null;

            deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;

            Vector3 newScale = Vector3.Lerp(startScale, targetScale, deltaTime / animationTime);

            for (int i = 0; i < childs.Length; ++i)
            {
                childs[i].localScale = newScale;
            }
        }

        animationTime = 0.1f;
        deltaTime = 0f;

        startScale = childs[0].localScale;

        while (deltaTime < animationTime)
        {
            yield return null;

            deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;

            Vector3 newScale = Vector3.Lerp(startScale, Vector3.one, deltaTime / animationTime);

            for (int i = 0; i < childs.Length; ++i)
            {
                childs[i].localScale = newScale;
            }
        }

        for (int i = 0; i < childs.Length; ++i)
        {
            childs[i].localScale = Vector3.one;
        }

        currAniUpdate = null;
    }

    /// <summary>
    /// Sets the Normal wobble target on x by comparing the x scale of this component's own
    /// transform, not childs[0], with rand.x. At or above rand.x it aims low at 0.8*defaultScale
    /// and draws a new rand.x. At or below defaultScale it aims high at rand.x + 0.2*defaultScale.
    /// Between the two, the target is kept. Example with defaultScale 1 and rand.x 1.1: the target
    /// is 1.3 until the scale reaches 1.1, then 0.8.
    /// </summary>
    private void ModifyXScale()
    {
        if (animating == true)
        {
            if (transform.localScale.x >= rand.x)
            {
                targetScale.x = .8f * defaultScale;
                rand.x = Random.Range(.8f, 1.2f);
            }
            else if (transform.localScale.x <= defaultScale)
            {
                targetScale.x = rand.x + .2f * defaultScale;
            }
        }
        else
        {
            targetScale.x = defaultScale;
        }
    }

    /// <summary>
    /// Same rule as ModifyXScale, applied to the y axis with rand.y.
    /// </summary>
    private void ModifyYScale()
    {

        if (animating == true)
        {
            if (transform.localScale.y >= rand.y)
            {
                targetScale.y = .8f * defaultScale;
                rand.y = Random.Range(.8f, 1.2f);
            }
            else if (transform.localScale.y <= defaultScale)
            {
                targetScale.y = rand.y + .2f * defaultScale;
            }
        }
        else
        {
            targetScale.y = defaultScale;
        }
    }

    /// <summary>
    /// Cycle order is Normal, Splitting, Splitted, Combine, then Normal again; only the main loop
    /// in AnimationUpdate changes it.
    /// </summary>
    private enum State
    {
        Normal,
        Splitting,
        Splitted,
        Combine
    }
}
