/*
 * Runs a boss that, during research, repeats a timed attack cycle. It waits, plays its resting arm
 * forward, and launches two arms along spline paths, with the two head touch areas following them.
 * It then waits for the arm trails to finish, plays the resting arm back and waits again.
 * ResearchUpdate advances this cycle every frame from aniState. TouchCat scales damage by which
 * touch area was hit and resets an arm animator's time on a hit during flight. The success, fail
 * and end updates stop the arm particles and the launch sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossCatRobot2 : AreaCat
{
    /// <summary>
    /// Phases of the attack cycle, entered in the order listed and wrapping from End back to Wait.
    /// </summary>
    public enum State
    {
        Wait,
        Ready,
        Fire,
        Adhesion,
        End,
    }

    /// <summary>
    /// Seconds per frame of the resting arm animation; also the lower clamp of vel near a path end,
    /// and the value written to an arm animator's time on a hit.
    /// </summary>
    public const float FRAME = 0.2f;

    [SerializeField] SpriteChanger body2;
    [SerializeField] ParticleSystem body2Particle;

    [SerializeField] Transform defaultArm;
    [SerializeField] Transform[] moveableArms;
    [SerializeField] ParticleSystem[] armParticles;
    [SerializeField] Transform[] armPaths;

    private SpriteChanger defaultArmAni;
    /// <summary>
    /// Index i of moveableArms, armParticles, armPaths, splines, armAnis and headTouchArea all
    /// refer to the same arm.
    /// </summary>
    private Animator[] armAnis = new Animator[2];

    /// <summary>
    /// Built on the first Fire frame from the world positions of each armPaths child and reused
    /// afterwards, so later moves of those children do not change the path.
    /// </summary>
    private Spline[] splines = new Spline[2];

    /// <summary>
    /// Touch areas 1 and 2 of the research tool; headTouchArea[i] follows arm i during Fire.
    /// </summary>
    private ResearchTouchArea[] headTouchArea = new ResearchTouchArea[2];

    State aniState;
    /// <summary>
    /// Seconds left in Wait: 2 after InitStatus, 2.5 after each later cycle.
    /// </summary>
    float moveDelay;
    float aniTime;

    /// <summary>
    /// Length travelled along the splines, shared by both arms.
    /// </summary>
    float distance;
    /// <summary>
    /// Factor in [0, 1] applied to speed; it starts at 0, is left at 0.1 after each flight, and is
    /// adjusted once per arm on every Fire frame.
    /// </summary>
    float vel;

    private BossDatabase.CatRobotInfo detailInfo;

    private SoundObject seObj { get; set; }

    protected override BossDatabase.BossInfo bossInfo
    {
        get
        {
            return bossDB.CatRobot2;
        }
    }

    /// <summary>
    /// Per-level arm speed along the splines, read from the CatRobotInfo cast in InitStatus.
    /// </summary>
    private float speed
    {
        get
        {
            return detailInfo.speed[researchLevel];
        }
    }

    /// <summary>
    /// Size used while both areas sit on the body; they switch to HEAD_TOUCH_SIZE while following
    /// the arms.
    /// </summary>
    private readonly Vector2 DEFAULT_TOUCH_SIZE = new Vector2(800f, 1202);
    private readonly Vector2 HEAD_TOUCH_SIZE = new Vector2(650f, 550);

    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < armAnis.Length; i++)
        {
            armAnis[i] = moveableArms[i].GetComponent<Animator>();
        }

        defaultArmAni = defaultArm.GetComponentInChildren<SpriteChanger>(true);
    }

    protected override void InitStatus(double defaultHP, float defaultResearchTime)
    {
        base.InitStatus(defaultHP, defaultResearchTime);

        detailInfo = bossInfo as BossDatabase.CatRobotInfo;

        moveDelay = 2;
        _dmgRatio = 1;
        aniState = BossCatRobot2.State.Wait;

        for (int i = 0; i < armParticles.Length; i++)
        {
            armParticles[i].Stop();
        }
    }

    /// <summary>
    /// Ignores its arguments and always enables the default area plus two touches, then sizes areas
    /// 1 and 2 as heads; ResearchUpdate sets their positions every frame.
    /// </summary>
    protected override void ActivateResearchTool(bool useDefaultTouchArea, int activeTouchCount)
    {
        base.ActivateResearchTool(true, 2);

        for (int i = 0; i < headTouchArea.Length; i++)
        {
            headTouchArea[i] = ResearchTool.inst.GetTouch(i + 1);
            headTouchArea[i].rectTransform.anchoredPosition = new Vector2(0f, 0f);
            headTouchArea[i].rectTransform.sizeDelta = HEAD_TOUCH_SIZE;
        }
    }

    protected override bool ResearchUpdate()
    {
        bool result = base.ResearchUpdate();

        // When base reports true, the robot switches to its second body with the launched arms
        // hidden and the resting arm shown, the pose Wait expects.
        if (result)
        {
            body.gameObject.SetActive(false);
            body2.gameObject.SetActive(true);

            for (int i = 0; i < armAnis.Length; i++)
            {
                armAnis[i].gameObject.SetActive(false);
            }

            defaultArm.gameObject.SetActive(true);
        }

        if (elapsedTime >= researchEntryTime)
        {
            if (aniState == BossCatRobot2.State.Wait)
            {
                // While waiting, both head areas sit on the body at the default size, so touches
                // there count as head touches.
                moveDelay -= TimeManager.inst.deltaTime;

                for (int i = 0; i < headTouchArea.Length; i++)
                {
                    headTouchArea[i].rectTransform.position = GameUtils.WorldToUIPosition(transform.position, ResearchTool.inst.rectTransform, MeowCamera.cam);
                    headTouchArea[i].rectTransform.sizeDelta = DEFAULT_TOUCH_SIZE;
                }

                if (moveDelay <= 0)
                {
                    aniState = BossCatRobot2.State.Ready;
                    aniTime = 0;
                }
            }
            else if (aniState == BossCatRobot2.State.Ready)
            {
                aniTime += TimeManager.inst.deltaTime;

                // Plays the resting arm forward one frame per FRAME seconds, holding the last
                // frame; with 5 frames the index runs 0 to 4 and the state ends at 0.2*5+0.2 = 1.2
                // s, so frame 4 shows for two steps.
                defaultArmAni.Change(Mathf.Clamp((int)(aniTime / BossCatRobot2.FRAME), 0, defaultArmAni.length - 1));

                if (aniTime >= BossCatRobot2.FRAME * defaultArmAni.length + BossCatRobot2.FRAME)
                {
                    defaultArmAni.visible = false;

                    for (int i = 0; i < armAnis.Length; i++)
                    {
                        armAnis[i].gameObject.SetActive(true);
                    }

                    body2.Change(1);
                    body2Particle.Play();

                    distance = 0;
                    aniState = BossCatRobot2.State.Fire;

                    // Any sound left from an earlier launch is stopped first, so seObj holds at
                    // most one playing launch sound.
                    if (seObj != null)
                    {
                        seObj.Stop();
                    }

                    seObj = SoundManager.inst.Play2DSE("Sound/Rocket Launch", string.Empty, null, false, false, 1, 0);
                }
            }
            else if (aniState == BossCatRobot2.State.Fire)
            {
                // On the very first launch vel is 0 and climbs 0.5 per second, so the arms start
                // from rest.
                distance += speed * vel * TimeManager.inst.deltaTime;

                for (int i = 0; i < moveableArms.Length; i++)
                {
                    if (!armParticles[i].isPlaying)
                    {
                        armParticles[i].Play();
                    }

                    if (splines[i] == null)
                    {
                        List<Vector2> points = new List<Vector2>();
                        for (int j = 0; j < armPaths[i].childCount; j++)
                        {
                            points.Add(armPaths[i].GetChild(j).transform.position);
                        }

                        splines[i] = new Spline();
                        splines[i].GenerateCurve(points);
                    }

                    // Past an arm's path end its trail stops. The state moves to Adhesion only
                    // while handling arm 1, once distance is also past arm 0's path, and vel drops
                    // to 0.1 for the next launch.
                    if (distance > splines[i].TotalLength)
                    {
                        if (i == 1 && distance > splines[0].TotalLength)
                        {
                            vel = 0.1f;
                            aniState = BossCatRobot2.State.Adhesion;
                        }

                        armParticles[i].Stop();
                    }

                    Vector2 tangent = GameUtils.CalcTangent(splines[i], distance);
                    moveableArms[i].position = GameUtils.CalcLocalPosition(splines[i], distance);

                    // In the last 10% of a path vel falls 0.7 per second but not below FRAME, and
                    // the arm returns to its rest rotation. Before that, vel rises 0.5 per second
                    // up to 1 and the arm turns so its local up axis follows the tangent; the -90
                    // converts from the x axis.
                    if (distance >= splines[i].TotalLength * 0.9f)
                    {
                        vel = Mathf.Clamp(vel -= TimeManager.inst.deltaTime * 0.7f, BossCatRobot2.FRAME, 1f);
                        moveableArms[i].localRotation = Quaternion.identity;
                    }
                    else
                    {
                        vel = Mathf.Clamp(vel += TimeManager.inst.deltaTime * 0.5f, 0, 1f);
                        moveableArms[i].localRotation = Quaternion.Euler(0f, 0f, Mathf.Rad2Deg * Mathf.Atan2(tangent.y, tangent.x) - 90);
                    }

                    // The head touch areas follow the arms in screen space at head size.
                    headTouchArea[i].rectTransform.position = GameUtils.WorldToUIPosition(moveableArms[i].position, ResearchTool.inst.rectTransform, MeowCamera.cam);
                    headTouchArea[i].rectTransform.sizeDelta = HEAD_TOUCH_SIZE;
                }
            }
            else if (aniState == BossCatRobot2.State.Adhesion)
            {
                bool isEnd = true;

                // Touch areas return to the body while the arm trails finish.
                for (int i = 0; i < headTouchArea.Length; i++)
                {
                    headTouchArea[i].rectTransform.position = GameUtils.WorldToUIPosition(transform.position, ResearchTool.inst.rectTransform, MeowCamera.cam);
                    headTouchArea[i].rectTransform.sizeDelta = DEFAULT_TOUCH_SIZE;
                }

                // The cycle advances only once no arm particle system reports playing.
                for (int i = 0; i < armParticles.Length; i++)
                {
                    if (armParticles[i].isPlaying)
                    {
                        isEnd = false;
                        break;
                    }
                }

                if (isEnd)
                {
                    for (int i = 0; i < armAnis.Length; i++)
                    {
                        armAnis[i].gameObject.SetActive(false);
                    }

                    // aniTime restarts so End can play the resting arm frames in reverse.
                    aniTime = 0;
                    defaultArmAni.visible = true;
                    body2.Change(0);
                    body2Particle.Stop();

                    aniState = BossCatRobot2.State.End;

                    if (seObj != null)
                    {
                        seObj.Stop();
                        seObj = null;
                    }
                }
            }
            else if (aniState == BossCatRobot2.State.End)
            {
                aniTime += TimeManager.inst.deltaTime;

                // Reverse frame index: with 5 frames, aniTime 0 and 0.2 both give 4 (5 is
                // clamped), 0.4 gives 3, and 1.0 gives 0; after 1.2 s, Wait begins with a 2.5 s
                // delay.
                defaultArmAni.Change(Mathf.Clamp(defaultArmAni.length - (int)(aniTime / BossCatRobot2.FRAME), 0, defaultArmAni.length - 1));

                if (aniTime >= BossCatRobot2.FRAME * defaultArmAni.length + BossCatRobot2.FRAME)
                {
                    moveDelay = 2.5f;
                    aniState = BossCatRobot2.State.Wait;
                }
            }
        }

        // The animator's time parameter, set to FRAME by a hit in TouchCat, counts down on every
        // frame its arm is active, in any state, and keeps falling below zero.
        for (int i = 0; i < armAnis.Length; i++)
        {
            if (armAnis[i].gameObject.activeInHierarchy)
            {
                armAnis[i].SetFloat("time", armAnis[i].GetFloat("time") - TimeManager.inst.deltaTime);
            }
        }
        return result;
    }

    public override bool TouchCat(int touchAreaIndex)
    {
        // Area 0 is the body and deals the no-hit ratio; head areas 1 and 2 deal full damage.
        _dmgRatio = touchAreaIndex >= 1 ? 1 : _noHitDmgRatio;

        // The default touch animation is off during flight; otherwise it plays only for head
        // touches.
        if (aniState == BossCatRobot2.State.Fire)
        {
            _isDefaultTouchAnimated = false;
        }
        else
        {
            _isDefaultTouchAnimated = touchAreaIndex >= 1 ? true : false;
        }

        bool isHit = base.TouchCat(touchAreaIndex);

        if (isHit)
        {
            if (aniState == BossCatRobot2.State.Fire)
            {
                if (touchAreaIndex >= 1)
                {
                    // Head area n belongs to arm n-1, so a head hit during flight resets that
                    // arm's animator time to FRAME.
                    armAnis[touchAreaIndex - 1].SetFloat("time", FRAME);
                }
            }
        }

        return isHit;
    }

    protected override bool ResearchSuccessUpdate()
    {
        bool result = base.ResearchSuccessUpdate();

        // Arm trails stop once base reports the success result.
        if (result)
        {
            for (int i = 0; i < armParticles.Length; i++)
            {
                armParticles[i].Stop();
            }
        }

        return result;
    }

    protected override bool ResearchFailUpdate()
    {
        bool result = base.ResearchFailUpdate();

        // Arm trails stop once base reports the fail result.
        if (result)
        {
            for (int i = 0; i < armParticles.Length; i++)
            {
                armParticles[i].Stop();
            }
        }

        return result;
    }

    protected override bool EndUpdate()
    {
        // The launch sound is stopped here as well, because Adhesion stops it only when a cycle
        // completes.
        if (seObj != null)
        {
            seObj.Stop();
            seObj = null;
        }

        return base.EndUpdate();
    }
}
