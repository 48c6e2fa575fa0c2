/*
 * Runs a robot boss whose two arms detach and travel along splines. A state machine waits, plays
 * the default arm frames forward, then hides them and moves both arm objects along their paths
 * with particles. It waits for those particles to stop, plays the default arm frames backward, and
 * waits again. Awake must build the splines from the child positions under armPaths before
 * AnimationUpdate positions the arms. distance and vel are shared by both arms, so the arms move
 * by a common path length and speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MovingArmAnimation : BossIdleAnimation
{
    private const float SPEED = 3.0f;

    [SerializeField] private Transform[] moveableArms = null;
    [SerializeField] private SpriteChanger head = null;
    [SerializeField] private Transform[] armPaths = null;

    [SerializeField] private ParticleSystem[] armParticles;

    [SerializeField] private ParticleSystem bodyParticle = null;

    [SerializeField] private SpriteChanger defaultArmAni = null;

    private BossCatRobot2.State aniState;

    private float moveDelay;
    private float distance;
    private float aniTime;
    private float vel;
    /// <summary>
    /// One spline per arm. Awake fills both and reads armPaths[0] and armPaths[1].
    /// </summary>
    private Spline[] splines = new Spline[2];

    protected override bool defaultAniValue { get { return false; } }
    public override bool useCustomAnimationInfo { get { return true; } }

    protected override void Awake()
    {
        base.Awake();

        for (int a = 0; a < 2; a++)
        {
            List<Vector2> list = new List<Vector2>();
            for (int b = 0; b < armPaths[a].childCount; b++)
            {
                list.Add(armPaths[a].GetChild(b).transform.localPosition);
            }
            this.splines[a] = new Spline();
            this.splines[a].GenerateCurve(list);
        }
    }

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        base.InitSprite(group, interior);

        // Runs after the base call in both modes, so these sprites replace any default body the
        // base assigned.
        body.sprites = group.Find("MovingArm_body").sprites;
        body.Change(0);

        head.sprites = group.Find("MovingArm_head").sprites;
        head.Change(0);

        defaultArmAni.sprites = group.Find("MovingArm_default_arm").sprites;
        defaultArmAni.Change(0);
        defaultArmAni.visible = true;

        // The true argument lets this find SpriteChangers on arm objects that are inactive.
        var movingSprite1 = moveableArms[0].GetComponentInChildren<SpriteChanger>(true);
        var movingSprite2 = moveableArms[1].GetComponentInChildren<SpriteChanger>(true);

        movingSprite1.sprites = group.Find("MovingArm_hand").sprites;
        movingSprite2.sprites = movingSprite1.sprites;

        movingSprite1.Change(0);
        movingSprite2.Change(0);

        head.gameObject.SetActive(true);
        moveableArms[0].gameObject.SetActive(false);
        moveableArms[1].gameObject.SetActive(false);
    }

    protected override IEnumerator AnimationUpdate()
    {
        if (!useDefaultAni)
        {
            aniState = BossCatRobot2.State.Wait;
            moveDelay = 2.0f;
            distance = 0;
            aniTime = 0;
            vel = 0f;
            // Places both arms at the start of their splines before the first move.
            moveableArms[0].localPosition = GameUtils.CalcLocalPosition(splines[0], distance);
            moveableArms[1].localPosition = GameUtils.CalcLocalPosition(splines[1], distance);
        }

        for (;;)
        {
            if (useDefaultAni)
            {
                yield return base.AnimationUpdate();
            }
            else
            {
                yield return null;
                float deltaTime = TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;
                if (aniState == BossCatRobot2.State.Wait)
                {
                    // The first wait is 2 s. Later waits are 2.5 s, set in the End state.
                    this.moveDelay -= deltaTime;
                    if (this.moveDelay <= 0f)
                    {
                        this.aniState = BossCatRobot2.State.Ready;
                        this.aniTime = 0f;
                    }
                }
                else if (this.aniState == BossCatRobot2.State.Ready)
                {
                    this.aniTime += deltaTime;
                    // The frame index is aniTime/0.2, clamped. With four frames it shows 0, 1, 2,
                    // 3 at 0, 0.2, 0.4 and 0.6 s, then leaves at 1.0 s after holding the last
                    // frame for 0.4 s.
                    this.defaultArmAni.Change(Mathf.Clamp((int)(this.aniTime / 0.2f), 0, this.defaultArmAni.length - 1));
                    if (this.aniTime >= 0.2f * defaultArmAni.length + 0.2f)
                    {
                        defaultArmAni.visible = false;
                        for (int i = 0; i < moveableArms.Length; i++)
                        {
                            moveableArms[i].gameObject.SetActive(true);
                        }
                        body.Change(1);

                        bodyParticle.Play();
                        this.distance = 0f;
                        this.aniState = BossCatRobot2.State.Fire;
                    }
                }
                else if (this.aniState == BossCatRobot2.State.Fire)
                {
                    // vel is 0 on the first pass, so the arms stay put for a frame until the
                    // acceleration below raises it. Later passes start from 0.1.
                    this.distance += SPEED * vel * deltaTime;
                    for (int i = 0; i < this.moveableArms.Length; i++)
                    {
                        if (!this.armParticles[i].isPlaying)
                        {
                            this.armParticles[i].Play();
                        }

                        if (this.splines[i] == null)
                        {
                            List<Vector2> list2 = new List<Vector2>();
                            for (int j = 0; j < this.armPaths[i].childCount; j++)
                            {
                                list2.Add(this.armPaths[i].GetChild(j).transform.position);
                            }
                            this.splines[i] = new Spline();
                            this.splines[i].GenerateCurve(list2);
                        }

                        // Each arm stops its particles once the shared distance passes its own
                        // path length. Only the second arm's check moves on to Adhesion, and only
                        // when distance also passes the first arm's length.
                        if (distance > splines[i].TotalLength)
                        {
                            if (i == 1)
                            {
                                if (distance > splines[0].TotalLength)
                                {
                                    this.vel = 0.1f;
                                    aniState = BossCatRobot2.State.Adhesion;
                                }
                            }
                            this.armParticles[i].Stop();
                        }
                        Vector2 t = GameUtils.CalcTangent(splines[i], distance);
                        moveableArms[i].transform.localPosition = GameUtils.CalcLocalPosition(splines[i], distance);
                        // In the last tenth of a path, vel falls 0.7 per second down to 0.2 and
                        // the arm faces straight. Elsewhere vel rises 0.5 per second up to 1 and
                        // the arm turns to follow its tangent.
                        if (this.distance >= this.splines[i].TotalLength * 0.9f)
                        {
                            // vel is updated once per arm each frame. At dt 0.02 with two arms, it
                            // rises 0.02 per frame rather than 0.01.
                            this.vel = Mathf.Clamp(this.vel -= deltaTime * 0.7f, 0.2f, 1f);
                            this.moveableArms[i].transform.localRotation = Quaternion.identity;
                        }
                        else
                        {
                            this.vel = Mathf.Clamp(this.vel += deltaTime * 0.5f, 0f, 1f);
                            // 57.29578 converts radians to degrees. Subtracting 90 lines up the
                            // arm's local up axis with the path direction.
                            this.moveableArms[i].transform.localRotation = Quaternion.Euler(0, 0, 57.29578f * Mathf.Atan2(t.y, t.x) - 90f);
                        }
                    }
                }
                else if (this.aniState == BossCatRobot2.State.Adhesion)
                {
                    // Moves on only when no arm particle system still reports isPlaying.
                    bool flag = true;
                    for (int k = 0; k < this.armParticles.Length; k++)
                    {
                        if (this.armParticles[k].isPlaying)
                        {
                            flag = false;
                            break;
                        }
                    }
                    if (flag)
                    {
                        for (int l = 0; l < this.moveableArms.Length; l++)
                        {
                            this.moveableArms[l].gameObject.SetActive(false);
                        }
                        this.aniTime = 0f;
                        this.defaultArmAni.visible = true;
                        body.Change(0);
                        this.bodyParticle.Stop();
                        this.aniState = BossCatRobot2.State.End;
                    }
                }
                else
                {
                    this.aniTime += deltaTime;
                    // Plays the frames backward. With four frames, aniTime 0, 0.2, 0.4, 0.6 and
                    // 0.8 gives frames 3, 3, 2, 1 and 0, and after 1.0 s the cycle returns to
                    // Wait.
                    this.defaultArmAni.Change(Mathf.Clamp((this.defaultArmAni.length - (int)(this.aniTime / 0.2f)), 0, this.defaultArmAni.length - 1));
                    if (this.aniTime >= 0.2f * this.defaultArmAni.length + 0.2f)
                    {
                        this.moveDelay = 2.5f;
                        this.aniState = BossCatRobot2.State.Wait;
                    }
                }
            }
        }
    }
}
