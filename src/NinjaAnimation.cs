/*
 * Plays a looping custom idle for the ninja boss by moving its sprite children through timed
 * bands. The children first gather at one spot, then shake sideways briefly, then spread to three
 * fixed positions, then every child but the first fades out. Awake records the first child's
 * starting position. InitSprite gives the children after the first the body's sprites and shows
 * the two extra children only in custom mode. AnimationUpdate drives the bands from one
 * accumulated time that restarts at 7.5; when useDefaultAni is true, each loop pass waits on the
 * base animation instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NinjaAnimation : BossIdleAnimation
{
    /// <summary>
    /// Length of the spread. The band starts at 1.75, so the children reach their targets at 2.75
    /// and hold there until 6.5, because Vector3.Lerp clamps its factor to 1.
    /// </summary>
    private const float MOVE_POSITION_TIME = 1f;

    [SerializeField]
    private SpriteChanger[] childs;

    private Vector3 originPos;

    /// <summary>
    /// Absolute local targets for the spread, not offsets from the center, read through
    /// positionIndex.
    /// </summary>
    private readonly Vector3[] POSITIONS = new Vector3[]
    {
        new Vector3(-2.7f, 0f, 0f),
        new Vector3(-0.7f, 0f, 0f),
        new Vector3(1.3f, 0f, 0f)
    };

    /// <summary>
    /// Maps each child index to a POSITIONS slot: child 0 goes to x -0.7, child 1 to -2.7 and child
    /// 2 to 1.3. With three entries here and childs[2] used in InitSprite, the childs array must
    /// hold exactly three entries.
    /// </summary>
    private int[] positionIndex = new int[]
    {
        1,
        0,
        2,
    };

    protected override bool defaultAniValue { get { return false; } }
    public override bool useCustomAnimationInfo { get { return true; } }
    protected override float maxAnimationSpeed { get { return 5f; } }

    protected override void Awake()
    {
        base.Awake();

        // Captured once; every start of AnimationUpdate snaps all children back to this point.
        originPos = childs[0].transform.localPosition;
    }

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        base.InitSprite(group, interior);

        if (useDefaultAni == false)
        {
            body.sprites = group.Find("BossIdle_body").sprites;
            body.Change(0);

            // Starts at 1, so childs[0] keeps its own sprites while the copies share the body's
            // sprite array.
            for (int i = 1; i < childs.Length; ++i)
            {
                childs[i].sprites = body.sprites;
                childs[i].Change(0);
            }
        }

        // Outside the if, so the two copies are hidden whenever the default animation is used.
        childs[1].gameObject.SetActive(useDefaultAni == false);
        childs[2].gameObject.SetActive(useDefaultAni == false);
    }

    protected override IEnumerator AnimationUpdate()
    {
        float animationElapsedTime = 0f;
        // Starts as Entry, so the first Entry band does not snap again; the reset just below has
        // already placed the children.
        BossNinja.AnimationState animationState = BossNinja.AnimationState.Entry;

        for (int i = 0; i < childs.Length; ++i)
        {
            childs[i].transform.localPosition = originPos;
        }

        // Equals originPos after the reset above; every band measures from this point.
        Vector3 centerPos = childs[0].transform.localPosition;

        while (true)
        {
            if (useDefaultAni == true)
            {
                // After the base animation finishes, the while loop checks the flag again.
                yield return base.AnimationUpdate();
            }
            else
            {
                yield return null;

                // Time is scaled by the global animation time scale and this boss's
                // animationSpeed, so all band edges below are in scaled seconds.
                animationElapsedTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;

                if (animationElapsedTime < 1.5f)
                {
                    // Runs only on the switch into Entry after the timer wraps, pulling the
                    // children back from their spread or faded positions.
                    if (animationState != BossNinja.AnimationState.Entry)
                    {
                        animationState = BossNinja.AnimationState.Entry;
                        for (int i = 0; i < childs.Length; ++i)
                        {
                            childs[i].transform.localPosition = centerPos;
                        }
                    }
                }
                else if (animationElapsedTime < 1.75f) // Shake
                {
                    if (animationState != BossNinja.AnimationState.Shake)
                    {
                        animationState = BossNinja.AnimationState.Shake;
                    }

                    for (int i = 0; i < childs.Length; ++i)
                    {
                        // t runs from 0 to 0.25 in this band. The offsets go -0.5, +0.5, -0.2 and
                        // +0.2 in 0.05 steps, and the last 0.05 holds the center. Example: elapsed
                        // 1.62 gives t 0.12 and an offset of -0.2.
                        float t = animationElapsedTime - 1.5f;
                        Vector3 shake = Vector3.zero;
                        if (t < 0.05f)
                        {
                            shake = new Vector3(-0.5f, 0f, 0f);
                        }
                        else if (t < 0.1f)
                        {
                            shake = new Vector3(0.5f, 0f, 0f);
                        }
                        else if (t < 0.15f)
                        {
                            shake = new Vector3(-0.2f, 0f, 0f);
                        }
                        else if (t < 0.2f)
                        {
                            shake = new Vector3(0.2f, 0f, 0f);
                        }
                        else
                        {
                            shake = Vector3.zero;
                        }

                        childs[i].transform.localPosition = centerPos + shake;
                    }
                }
                else if (animationElapsedTime < 6.5f) // Move Position
                {
                    // Alpha is restored on entry because the End band of the previous cycle faded
                    // the copies out.
                    if (animationState != BossNinja.AnimationState.MirrorImage)
                    {
                        animationState = BossNinja.AnimationState.MirrorImage;
                        for (int i = 0; i < childs.Length; ++i)
                        {
                            childs[i].alpha = 1f;
                        }
                    }

                    for (int i = 0; i < childs.Length; ++i)
                    {
                        // Example: at elapsed 2.25 the factor is 0.5, so child 0 sits halfway
                        // between the center and x -0.7.
                        childs[i].transform.localPosition = Vector3.Lerp(centerPos, POSITIONS[positionIndex[i]], (animationElapsedTime - 1.75f) / MOVE_POSITION_TIME);
                    }
                }
                else if (animationElapsedTime < 7.5f)
                {
                    if (animationState != BossNinja.AnimationState.End)
                    {
                        animationState = BossNinja.AnimationState.End;
                        for (int i = 1; i < childs.Length; ++i)
                        {
                            // Fades every child after the first to zero alpha over 0.5, leaving
                            // the first visible.
                            childs[i].CrossFadeAlpha(0, 0.5f);
                        }
                    }
                }
                else
                {
                    // A whole cycle is 7.5 scaled seconds, and the next frame lands in Entry. A
                    // band runs only on frames whose time falls inside it, so one large time step
                    // can skip a band entirely.
                    animationElapsedTime = 0f;
                }
            }
        }
    }
}
