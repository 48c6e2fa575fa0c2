/*
 * Runs a boss research phase in which the robot's head rockets around a closed spline built from
 * keyPointRoot's children, and the head touch area follows it. After each pause the head
 * accelerates along the path and slows after endDistance. On finishing the loop it rests for 1.5
 * time units; the first pause lasts 2. Touches on the head area deal full damage, and the head
 * animator's time parameter, lowered every frame, drives a hit reaction.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossCatRobot : AreaCat
{
    private Spline spline;
    private Transform headModel;
    private Animator headAnimatior;

    /// <summary>
    /// Rest time before launch; while it is positive, the head sits still and the touch area covers
    /// the whole robot.
    /// </summary>
    private float moveDelay;
    private float distance;
    /// <summary>
    /// Speed multiplier on detailInfo.speed; it starts at 0 for the first launch and is set to 0.1
    /// after each loop.
    /// </summary>
    private float vel;
    private ResearchTouchArea headTouchArea;

    private float endDistance;
    private BossDatabase.CatRobotInfo detailInfo;
    private readonly Vector2 DEFAULT_TOUCH_SIZE = new Vector2(800.0f, 1202.0f);
    private readonly Vector2 HEAD_TOUCH_SIZE = new Vector2(650.0f, 550.0f);

    #region Internal_Properties
    private float splineLength
    {
        get
        {
            return spline.TotalLength;
        }
    }

    #endregion

    #region InspectorVariables
    [SerializeField]
    private Transform head;
    [SerializeField]
    private Transform notHead;
    [SerializeField]
    private ParticleSystem headParticle;
    [SerializeField]
    private Transform keyPointRoot;
    #endregion

    #region VariableOverrides
    protected override BossDatabase.BossInfo bossInfo
    {
        get
        {
            return bossDB.CatRobot;
        }
    }
    float speed { get { return detailInfo.speed[researchLevel]; } }
    SoundObject seObj { get; set; }
    #endregion

    protected override void Awake()
    {
        base.Awake();
        headModel = head.GetChild(0);
        headAnimatior = head.GetComponent<Animator>();
    }

    protected override void InitStatus(double defaultHP, float defaultResearchTime)
    {
        base.InitStatus(defaultHP, defaultResearchTime);
        detailInfo = bossInfo as BossDatabase.CatRobotInfo;

        moveDelay = 2.0F;
        headParticle.Stop();

        _dmgRatio = 1.0f;
    }

    protected override void ActivateResearchTool(bool useDefaultTouchArea, int activeTouchCount)
    {
        base.ActivateResearchTool(true, 1);

        headTouchArea = ResearchTool.inst.GetTouch(1);
        headTouchArea.rectTransform.anchoredPosition = new Vector2(0f, 0f);
        headTouchArea.rectTransform.sizeDelta = HEAD_TOUCH_SIZE;
    }

    protected override bool ResearchUpdate()
    {
        bool isEnded = base.ResearchUpdate();
        if (isEnded)
        {
            body.gameObject.SetActive(false);
            head.gameObject.SetActive(true);
            notHead.gameObject.SetActive(true);

            // The animator time parameter starts at -10 and is lowered every frame at the end of
            // ResearchUpdate; TouchCat raises it to 0.2.
            headAnimatior.SetFloat("time", -10);
            headAnimatior.Play("robot_normal");
        }


        if (elapsedTime >= researchEntryTime)
        {
            if (moveDelay > 0)
            {
                moveDelay -= TimeManager.inst.deltaTime;
                headTouchArea.rectTransform.position = GameUtils.WorldToUIPosition(this.transform.position, ResearchTool.inst.rectTransform, MeowCamera.cam as Camera);
                headTouchArea.rectTransform.sizeDelta = DEFAULT_TOUCH_SIZE;
            }
            else
            {
                if (headParticle.isPlaying == false)
                {
                    headParticle.Play();
                    // Any earlier launch sound is stopped before a new one starts, so only one
                    // plays.
                    if (seObj != null)
                    {
                        seObj.Stop();
                    }
                    seObj = SoundManager.inst.Play2DSE("Sound/Rocket Launch");

                }

                if (spline == null)
                {
                    List<Vector2> sample = new List<Vector2>();
                    for (int i = 0; i < keyPointRoot.childCount; ++i)
                    {
                        sample.Add(keyPointRoot.GetChild(i).transform.localPosition);
                    }
                    // Appending the first key point closes the loop, so the head ends where it
                    // started.
                    sample.Add(sample[0]);

                    spline = new Spline();
                    spline.GenerateCurve(sample);
                    // Slowdown begins at the value the spline returns for phase sample.Count - 3;
                    // for example, five key points give six samples and phase 3.
                    endDistance = spline.CalcTimeForPhase(sample.Count - 3);
                }

                distance += speed * vel * TimeManager.inst.deltaTime;
                // Passing the total length ends the loop: the head rests 1.5 time units and
                // relaunches at vel 0.1.
                if (distance > splineLength)
                {
                    vel = 0.1f;
                    distance = 0;
                    moveDelay = 1.5f;
                    headParticle.Stop();
                    if (seObj != null)
                    {
                        seObj.Stop();
                        seObj = null;
                    }
                }
                else
                {
                    Vector2 tangent = GameUtils.CalcTangent(spline, distance);
                    head.localPosition = GameUtils.CalcLocalPosition(spline, distance);

                    if (distance >= endDistance)
                    {
                        // After endDistance, vel falls by 0.7 per time unit but never below 0.2,
                        // so the head still reaches the end. Before that point, vel rises by 0.5
                        // per time unit up to 1.
                        vel = Mathf.Clamp(vel -= (TimeManager.inst.deltaTime * 0.7f), 0.2f, 1f);
                        head.localRotation = Quaternion.identity;
                    }
                    else
                    {
                        vel = Mathf.Clamp(vel += (TimeManager.inst.deltaTime * 0.5f), 0, 1f);
                        // Turns the head's up axis onto the path tangent; for example, a tangent
                        // of (1, 0) gives atan2 = 0° and a rotation of -90°.
                        head.localRotation = Quaternion.Euler(0, 0, (Mathf.Rad2Deg * Mathf.Atan2(tangent.y, tangent.x) - 90));
                    }
                    headTouchArea.rectTransform.position = GameUtils.WorldToUIPosition(headModel.position, ResearchTool.inst.rectTransform, MeowCamera.cam as Camera);
                    headTouchArea.rectTransform.sizeDelta = HEAD_TOUCH_SIZE;
                }
            }
        }

        headAnimatior.SetFloat("time", headAnimatior.GetFloat("time") - TimeManager.inst.deltaTime);
        return isEnded;
    }

    public override bool TouchCat(int touchAreaIndex)
    {
        _dmgRatio = (touchAreaIndex == 1) ? 1F : _noHitDmgRatio;
        // While the head is flying (distance above 0), the default touch animation is skipped and
        // a successful head touch sets the animator time to 0.2 instead.
        _isDefaultTouchAnimated = ((distance <= 0) && (touchAreaIndex == 1));

        bool result = base.TouchCat(touchAreaIndex);

        if (result && !isDefaultTouchAnimated && touchAreaIndex == 1)
        {
            headAnimatior.SetFloat("time", 0.2f);
        }

        return result;
    }

    protected override bool ResearchSuccessUpdate()
    {
        bool isEnded = base.ResearchSuccessUpdate();
        if (isEnded)
        {
            headParticle.Stop();
        }
        return isEnded;
    }

    protected override bool ResearchFailUpdate()
    {
        bool isEnded = base.ResearchFailUpdate();
        if (isEnded)
        {
            headParticle.Stop();
        }
        return isEnded;
    }

    protected override bool EndUpdate()
    {
        // Stops the launch sound if the research ends mid-flight.
        if (seObj != null)
        {
            seObj.Stop();
            seObj = null;
        }

        return base.EndUpdate();
    }
}
