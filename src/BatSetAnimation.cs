/*
 * Drives a bat figure that sits on a devil-themed interior. The interior's key picks a state, and
 * the state decides which sprite sets InitSprite loads and which motion loop AnimationUpdate runs.
 * Eye blinking and wing flapping run as separate coroutines beside that loop. In DevilSot the loop
 * repeatedly lifts a random snack sprite above the interior and lowers it again, swapping between
 * cached idle and twinkle frames. The flying states move root along a sine bob. GetCapPivot and
 * GetHeadPivot return world points on the moving, possibly mirrored body.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BatSetAnimation : CatAnimation, MoveCapInteriorAnimation.IMoveableCap, WeakScratcherInteriorAnimation.IMoveableHead
{
    public enum State
    {
        Idle = 0,
        Twinkle, //깜빡임
        FlyUpAndDown, //위아래로 남실거리면서 날아다닌다(크레센트 베개효과)
        FlyTraverse, //가로로 이동한다
        DevilSot, //입에서 음식이 나온다
    }

    /// <summary>
    /// Set in InitSprite from the interior key and read by AnimationUpdate to pick the flap timing
    /// and the motion loop, so InitSprite has to run first.
    /// </summary>
    private State state = State.Idle;

    [SerializeField]
    private Transform root = default;
    [SerializeField]
    private SpriteChanger body = default;
    [SerializeField]
    private SpriteChanger eye = default;
    [SerializeField]
    private SpriteChanger fly = default;
    [SerializeField]
    private SpriteChanger tail = default;

    [SerializeField]
    private SpriteChanger snack = default;
    [SerializeField]
    private ParticleSystem snackParticle = default;

    /// <summary>
    /// Filled only in DevilSot, whose loop swaps body, eye, fly and tail between the idle and
    /// twinkle sets on every cycle; in the other states these stay null.
    /// </summary>
    private Sprite[] idleBody;
    private Sprite[] idleEye;
    private Sprite[] idleFly;
    private Sprite[] idleTail;
    private Sprite[] twinkleBody;
    private Sprite[] twinkleEye;
    private Sprite[] twinkleFly;
    private Sprite[] twinkleTail;

    /// <summary>
    /// Offsets from root to the cap and head points for the flipped body, in unscaled units; the
    /// pivot methods negate x when the body is not flipped and multiply by the lossy x scale.
    /// </summary>
    private Vector3 pumpkinOffset = new Vector2(0.18f, 3.15f);
    private Vector3 headOffset = new Vector2(0.27f, -0.37f);

    /// <summary>
    /// upAndDownRange is the bob height before the loop halves it; upAndDownSpeed is how many
    /// radians per second the sine phase advances.
    /// </summary>
    [Header("Up And Down Property")]
    [SerializeField]
    private float upAndDownRange = 2.0f;
    [SerializeField]
    private float upAndDownSpeed = 2.0f;

    /// <summary>
    /// traverseSpeed.x is the horizontal speed in units per second and traverseSpeed.y is the phase
    /// rate of the vertical bob; traverseRange is the bob height before halving.
    /// </summary>
    [Header("Traverse Property")]
    [SerializeField]
    private float traverseRange = 2.0f;
    [SerializeField]
    private Vector2 traverseSpeed = new Vector3(5.0f, 2.0f);
    /// <summary>
    /// World-space x limits at which the traversing bat turns around; at a speed of 5, going from
    /// -10 to 10 takes 4 seconds.
    /// </summary>
    private RangeFloat campRange = new RangeFloat(-10.0f, 10.0f);

    /// <summary>
    /// devilSotStartDelay is the idle pause before each snack lift and moveTime is the length of
    /// the lift; the return leg runs 1.3 times faster.
    /// </summary>
    [Header("Devil Sot Property")]
    [SerializeField]
    private float devilSotStartDelay = 1.0f;
    [SerializeField]
    private float moveTime = 0.5f;

    protected override void Awake()
    {
        base.Awake();

        //스낵 이미지 중에 이거하나 떼서 넣어주자. 최대 6개 (SnackKind 바뀌면this.snack.Init안에 값 넣어줘야함)
        Sprite[] sprites = new Sprite[6];
        var atlas = AtlasManager.Get("ItemIconAtlas");
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i] = atlas.Find(((SnackKind)i).ToString());
        }
        snack.Init(sprites);
    }

    /// <summary>
    /// Maps the interior key to a state, with any other key falling back to Idle, then loads the
    /// sprite sets that state uses.
    /// </summary>
    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        //state 지옥박쥐 방석관련 애니메이션 정리
        if (interior.info.key == "Devil_Bottle")
        {
            this.state = State.Twinkle;
        }
        else if (interior.info.key == "Devil_King")
        {
            this.state = State.FlyUpAndDown;
        }
        else if (interior.info.key == "Devil_Pumpkin" ||
                interior.info.key == "Devil_Skeleton")
        {
            this.state = State.FlyTraverse;
        }
        else if (interior.info.key == "Devil_Sot")
        {
            this.state = State.DevilSot;
        }
        else
        {
            this.state = State.Idle;
        }

        // DevilSot loads both sets up front because AnimationUpdate switches between them, and it
        // starts on the idle set.
        if (state == State.DevilSot)
        {
            idleBody = group.Find("BatIdle_body").sprites;
            idleEye = group.Find("BatIdle_eye").sprites;
            idleFly = group.Find("BatIdle_fly").sprites;
            idleTail = group.Find("BatIdle_tail").sprites;
            twinkleBody = group.Find("BatTwinkle_body").sprites;
            twinkleEye = group.Find("BatTwinkle_eye").sprites;
            twinkleFly = group.Find("BatTwinkle_fly").sprites;
            twinkleTail = group.Find("BatTwinkle_tail").sprites;
            body.sprites = idleBody;
            eye.sprites = idleEye;
            fly.sprites = idleFly;
            tail.sprites = idleTail;

            //스낵안보이게줍시다
            snack.gameObject.SetActive(true);
            // The snack stays active but is parked at x = -10000 until the first lift moves it to
            // its start point.
            snack.transform.localPosition = new Vector3(-10000, 0);
        }
        else if (state == State.Twinkle)
        {
            body.sprites = group.Find("BatTwinkle_body").sprites;
            eye.sprites = group.Find("BatTwinkle_eye").sprites;
            fly.sprites = group.Find("BatTwinkle_fly").sprites;
            tail.sprites = group.Find("BatTwinkle_tail").sprites;

            //스낵안보이게줍시다
            snack.gameObject.SetActive(false);
        }
        else
        {
            body.sprites = group.Find("BatIdle_body").sprites;
            eye.sprites = group.Find("BatIdle_eye").sprites;
            fly.sprites = group.Find("BatIdle_fly").sprites;
            tail.sprites = group.Find("BatIdle_tail").sprites;

            //스낵안보이게줍시다
            snack.gameObject.SetActive(false);
        }

        // Clears any mirroring left from an earlier traverse so every state starts facing the same
        // way; FlyTraverse sets its own flip later.
        for (int i = 0; i < this.changers.Length; i++)
        {
            this.changers[i].spriteRenderer.flipX = false;
        }

        // Shows the first frame of each part before any coroutine runs.
        this.body.Change(0);
        this.eye.Change(0);
        this.fly.Change(0);
        this.tail.Change(0);
    }

    protected override IEnumerator AnimationUpdate()
    {
        // Blinking and flapping run as their own coroutines beside the state loop; for Idle and
        // Twinkle this method ends after starting them, and only these two keep running.
        StartCoroutine(EyeAnimation());
        // Traverse flaps all the time, with a loop of 0.1 + 7 × 0.1 = 0.8 s; the other states take
        // 2.2 + 7 × 0.07 = 2.69 s and mostly rest on frame 0.
        if (state == State.FlyTraverse)
        {
            StartCoroutine(FlyAnimation(0.1f, 0.1f));
        }
        else
        {
            StartCoroutine(FlyAnimation(2.2f, 0.07f));
        }

        if (state == State.DevilSot)
        {
            // Positions are scaled by the lossy x scale; at scale 1 the snack rises from 3 to 7
            // units above the interior.
            Vector3 snackStartPos = interior.transform.position + (new Vector3(0, 3) * transform.lossyScale.x);
            Vector3 snackEndPos = snackStartPos + (new Vector3(0, 4) * transform.lossyScale.x);
            float t = 0;

            while (true)
            {
                // Each cycle starts on the idle set and waits devilSotStartDelay before the snack
                // appears.
                body.sprites = idleBody;
                body.Change(0);
                eye.sprites = idleEye;
                fly.sprites = idleFly;
                tail.sprites = idleTail;

                yield return new WaitForAnimationTime(this, devilSotStartDelay);


                //입에서 스낵 시전
                snackParticle.transform.position = snackEndPos - (new Vector3(0, 3.5f, 0) * transform.lossyScale.x);
                snackParticle.Play();
                // Random.Range with int arguments excludes the upper bound, so any frame from 0 to
                // length - 1 can be picked.
                snack.Change(UnityEngine.Random.Range(0, snack.length));

                body.sprites = twinkleBody;
                body.Change(0);
                eye.sprites = twinkleEye;
                fly.sprites = twinkleFly;
                tail.sprites = twinkleTail;

                t = 0;
                // Time advances after the yield, so the first frame draws at the start point; the
                // snap after the loop covers the last step that falls short of moveTime.
                while (t < moveTime)
                {
                    snack.transform.position = Vector3.Lerp(snackStartPos, snackEndPos, t / moveTime);
                    yield return null;
                    t += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale;
                }

                snack.transform.position = snackEndPos;

                snackParticle.Play();
                // Holds the snack at the top until the second burst ends, then for one more
                // second.
                yield return new WaitWhile(() => { return snackParticle.isPlaying; });
                yield return new WaitForAnimationTime(this, 1);

                t = 0;


                // The return leg scales time by 1.3, so with moveTime 0.5 it takes about 0.38 s.
                while (t < moveTime)
                {
                    snack.transform.position = Vector3.Lerp(snackEndPos, snackStartPos, t / moveTime);
                    yield return null;
                    t += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * 1.3f;
                }
                snack.transform.position = snackStartPos;
            }
        }

        if (state == State.FlyUpAndDown)
        {
            // A random starting phase between 0 and 10 radians keeps several bats from bobbing in
            // step.
            float distance = UnityEngine.Random.Range(0f, 10f);
            float vel = UnityEngine.Random.Range(-2.0f, 2.0f);

            Vector3 pos = root.localPosition;
            pos.y = (Mathf.Sin(distance) * upAndDownRange);
            root.localPosition = pos;

            while (true)
            {
                yield return null;

                // The phase grows by upAndDownSpeed per second of scaled time; at speed 2 one full
                // bob (2π) takes about 3.1 s, and its height is half of upAndDownRange.
                float dt = TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;
                distance += dt * upAndDownSpeed;

                Vector3 newPos = root.localPosition;
                vel = Mathf.Clamp(vel + (UnityEngine.Random.Range(-1.0f, 1.0f) * dt * upAndDownSpeed), -2.5f, 2.5f);
                newPos.y = (Mathf.Sin(distance) * upAndDownRange * 0.5f);
                root.localPosition = newPos;
            }
        }

        if (state == State.FlyTraverse)
        {
            // Random phase for the bob; x restarts from 0 each time this loop begins.
            float distance = UnityEngine.Random.Range(0f, 10f);

            Vector3 pos = root.localPosition;
            pos.x = 0;
            pos.y = (Mathf.Sin(distance) * traverseRange);
            root.localPosition = pos;

            // Starts moving toward +x with the sprites flipped; in this loop flipX true goes with
            // travel to the right.
            float toggle = 1;
            bool flip = toggle > 0;
            for (int i = 0; i < this.changers.Length; i++)
            {
                this.changers[i].spriteRenderer.flipX = flip;
            }

            while (true)
            {
                yield return null;

                float dt = TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;
                distance += dt * traverseSpeed.y;

                Vector3 newPos = root.localPosition;
                // x moves by traverseSpeed.x × dt each frame in the toggle direction, while y
                // follows the sine bob at half of traverseRange.
                newPos.x += traverseSpeed.x * dt * toggle;
                newPos.y = (Mathf.Sin(distance) * traverseRange * 0.5f);
                root.localPosition = newPos;

                // The turn test uses root's world x: crossing max turns the bat left and unflips
                // it, and crossing min turns it right and flips it.
                if (root.position.x > campRange.max)
                {
                    toggle = -1;
                    for (int i = 0; i < this.changers.Length; i++)
                    {
                        this.changers[i].spriteRenderer.flipX = false;
                    }
                }

                if (root.position.x < campRange.min)
                {
                    toggle = 1;
                    for (int i = 0; i < this.changers.Length; i++)
                    {
                        this.changers[i].spriteRenderer.flipX = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Alternates eye frames 0 and 1 every 0.1 s for as long as the coroutine runs.
    /// </summary>
    IEnumerator EyeAnimation()
    {
        while (true)
        {
            eye.Change(0);
            yield return new WaitForAnimationTime(this, 0.1f);
            eye.Change(1);
            yield return new WaitForAnimationTime(this, 0.1f);
        }
    }

    /// <summary>
    /// Holds frame 0 for delay, then plays frames 1, 2, 1, 0, 1, 2, 1 for frame seconds each, which
    /// is two wing beats per loop.
    /// </summary>
    IEnumerator FlyAnimation(float delay, float frame)
    {
        while (true)
        {
            fly.Change(0);
            yield return new WaitForAnimationTime(this, delay);
            fly.Change(1);
            yield return new WaitForAnimationTime(this, frame);
            fly.Change(2);
            yield return new WaitForAnimationTime(this, frame);
            fly.Change(1);
            yield return new WaitForAnimationTime(this, frame);
            fly.Change(0);
            yield return new WaitForAnimationTime(this, frame);
            fly.Change(1);
            yield return new WaitForAnimationTime(this, frame);
            fly.Change(2);
            yield return new WaitForAnimationTime(this, frame);
            fly.Change(1);
            yield return new WaitForAnimationTime(this, frame);
        }
    }

    /// <summary>
    /// Returns root's position plus pumpkinOffset scaled by the lossy x scale, with x negated when
    /// the body is unflipped; unflipped at scale 1 this gives root + (-0.18, 3.15).
    /// </summary>
    public Vector3 GetCapPivot()
    {
        return this.root.position + ((!body.spriteRenderer.flipX ? new Vector3(-this.pumpkinOffset.x, this.pumpkinOffset.y, this.pumpkinOffset.z) : this.pumpkinOffset) * this.transform.lossyScale.x);
    }

    /// <summary>
    /// Same as GetCapPivot but with headOffset; unflipped at scale 1 this gives root + (-0.27,
    /// -0.37), and reading body's flipX keeps the point on the side the bat faces during a
    /// traverse.
    /// </summary>
    public Vector3 GetHeadPivot()
    {
        return this.root.position + ((!body.spriteRenderer.flipX ? new Vector3(-this.headOffset.x, this.headOffset.y, this.headOffset.z) : this.headOffset) * this.transform.lossyScale.x);
    }
}
