/*
 * Runs a boss whose arm cycles through its frames on a timer after the research entry time. A
 * successful tap in touch area 1 starts a face timer, and while it is positive the face shows
 * frame 1 and the arm cycles four times faster. faceAniDeltaTime is the state shared between
 * TouchCat, which sets it, and ResearchUpdate, which counts it down.
 */
using UnityEngine;

public class BossManekineko : AreaCat
{
    [SerializeField]
    private SpriteChanger arm, face;
    private int armAniIndex = 0;
    private float armAniDeltaTime = 0;
    private float faceAniDeltaTime = 0;
    private ResearchTouchArea touchArea;
    private readonly Vector2 DEFAULT_TOUCH_SIZE = new Vector2(692, 1330);
    private BossDatabase.ManekinekoInfo detailInfo;

    protected override BossDatabase.BossInfo bossInfo => bossDB.Manekineko;

    protected override void InitStatus(double defaultHP, float defaultResearchTime)
    {
        base.InitStatus(defaultHP, defaultResearchTime);
        detailInfo = bossInfo as BossDatabase.ManekinekoInfo;
        // Resets the frames and counters here, so a boss that is initialized again starts from arm
        // frame 0.
        spriteChanger.Change(0);
        _dmgRatio = 1;
        spriteChanger.spriteRenderer.sortingLayerName = "Upper";
        armAniIndex = 0;
        armAniDeltaTime = 0;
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
            face.gameObject.SetActive(true);
            arm.gameObject.SetActive(true);
            arm.Change(0);
            face.Change(0);
            arm.spriteRenderer.sortingLayerName = "Upper";
            face.spriteRenderer.sortingLayerName = "Upper";
        }
        if (elapsedTime < researchEntryTime)
            return ret;
        armAniDeltaTime += TimeManager.inst.deltaTime;
        // Example: armChangeTime 0.8 gives 0.8 seconds per frame normally, and 0.2 seconds while
        // the face timer is positive.
        float changeTime = faceAniDeltaTime > 0 ? detailInfo.armChangeTime[researchLevel] / 4 : detailInfo.armChangeTime[researchLevel];
        if (armAniDeltaTime >= changeTime)
        {
            armAniDeltaTime -= changeTime;
            armAniIndex++;
            // Wraps back to frame 0 after the last frame.
            if (arm.length <= armAniIndex)
                armAniIndex = 0;
            arm.Change(armAniIndex);
        }
        // Counts down every frame and may go below zero; only its sign is used.
        faceAniDeltaTime -= TimeManager.inst.deltaTime;
        face.Change(faceAniDeltaTime > 0 ? 1 : 0);
        return ret;
    }

    protected override bool ResearchFailUpdate()
    {
        bool ret = base.ResearchFailUpdate();
        if (ret)
        {
            // When the base reports a failure, the arm and face fade out over 1 second.
            arm.CrossFadeAlpha(0, 1);
            face.CrossFadeAlpha(0, 1);
        }
        return ret;
    }

    public override bool TouchCat(int touchAreaIndex)
    {
        _dmgRatio = touchAreaIndex == 1 ? 1 : _noHitDmgRatio;
        _isDefaultTouchAnimated = touchAreaIndex == 1 ? true : false;

        bool ret = base.TouchCat(touchAreaIndex);

        // The face timer restarts only when the base call accepts a tap inside area 1.
        if (touchAreaIndex == 1 && ret)
            faceAniDeltaTime = detailInfo.faceChangeTime[researchLevel];

        return ret;
    }
}
