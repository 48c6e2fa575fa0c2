/*
 * Runs a boss whose research phase lights a centred row of campfires, their count set by research
 * level. Touch area 1 is the body and areas 2 and up are the fires; a fire tap regrows its flame
 * while ResearchUpdate shrinks every flame each frame. A low flame puts the boss in its attack
 * sprite, and body taps only do full damage while it is idle.
 */
using System.Collections;
using UnityEngine;

public class BossSnowTiger : AreaCat
{
    private BossDatabase.SnowTigerinfo detailInfo;

    private const float FRAME = 0.2f;

    [SerializeField]
    private GameObject[] _campfire;
    private readonly Vector2 DEFAULT_TOUCH_SIZE = new Vector2(1000f, 1200f);
    private readonly Vector2 DEFAULT_CAMPFIRE_TOUCH_SIZE = new Vector2(1670f, 1310f);

    /// <summary>
    /// touchArea, activateCampfire and fire are parallel: entry i belongs to campfire i, which
    /// answers to touch index i + 2.
    /// </summary>
    private ResearchTouchArea[] touchArea;
    private GameObject[] activateCampfire;
    private SpriteChanger[] fire;

    private bool initTouchPosition;

    private enum State { Idle, Attack }

    protected override bool isPlayResearchEntryAni { get { return false; } }
    protected override BossDatabase.BossInfo bossInfo { get { return bossDB.SnowTiger; } }

    private bool IsTouchSuccess()
    {
        return spriteChanger.index == 0;
    }

    protected override void InitStatus(double defaultHP, float defaultResearchTime)
    {
        base.InitStatus(defaultHP, defaultResearchTime);
        detailInfo = bossInfo as BossDatabase.SnowTigerinfo;
    }

    protected override void ActivateResearchTool(bool useDefaultTouchArea, int activeTouchCount)
    {
        // One campfire per research level plus one, capped by the number assigned: level 2 with
        // four campfires gives three, with two campfires gives two.
        int activateCampfireLength = Mathf.Min(researchLevel + 1, _campfire.Length);

        base.ActivateResearchTool(true, activateCampfireLength + 1);

        activateCampfire = new GameObject[activateCampfireLength];
        fire = new SpriteChanger[activateCampfireLength];
        touchArea = new ResearchTouchArea[activateCampfireLength];

        float scale = CalcScale(activateCampfireLength);

        ResearchTouchArea bodyTouch = ResearchTool.inst.GetTouch(1);
        bodyTouch.rectTransform.anchoredPosition = Vector3.zero;
        bodyTouch.rectTransform.sizeDelta = DEFAULT_TOUCH_SIZE;

        for (int i = 0; i < activateCampfireLength; ++i)
        {
            activateCampfire[i] = _campfire[i];
            activateCampfire[i].transform.localScale = new Vector3(scale, scale, scale);

            fire[i] = activateCampfire[i].GetComponentInChildren<SpriteChanger>(true);
            fire[i].transform.localScale = Vector3.zero;

            touchArea[i] = ResearchTool.inst.GetTouch(i + 2);
            touchArea[i].rectTransform.sizeDelta = DEFAULT_CAMPFIRE_TOUCH_SIZE * scale;

            GameUtils.ResetZPos(touchArea[i].rectTransform);

            fire[i].Init(fire[i].sprites);

            StartCoroutine(FireAnimation(fire[i]));
        }

        // Centres the row on x = 0: with three campfires and spacing 2, alignPos starts at (0.5 -
        // 1.5) * 2 = -2, giving -2, 0 and 2.
        float alignPos = (0.5f - activateCampfire.Length * 0.5f) * detailInfo.spacing[researchLevel];

        for (int i = 0; i < activateCampfire.Length; ++i)
        {
            activateCampfire[i].transform.localPosition = new Vector3(alignPos, 0f, 0f);
            alignPos += detailInfo.spacing[researchLevel];
        }
    }

    public override bool TouchCat(int touchAreaIndex)
    {
        bool b = false;
        
        if(touchAreaIndex > 1)
        {
        // A campfire tap regrows that flame: below perfectFireMin it jumps to fireSize1, otherwise
        // to fireSize2; the tap itself never counts as a hit, so b stays false.
        if (fire[touchAreaIndex - 2].transform.localScale.x < detailInfo.perfectFireMin[researchLevel])
            fire[touchAreaIndex - 2].transform.localScale = new Vector3(detailInfo.fireSize1[researchLevel], detailInfo.fireSize1[researchLevel], detailInfo.fireSize1[researchLevel]);
        else
            fire[touchAreaIndex - 2].transform.localScale = new Vector3(detailInfo.fireSize2[researchLevel], detailInfo.fireSize2[researchLevel], detailInfo.fireSize2[researchLevel]);
        }
        else
        {
            // Only area 1, the body, can hit, and only when the boss shows sprite 0 (State.Idle);
            // area 0 always misses.
            b = (touchAreaIndex == 1) ? IsTouchSuccess() : false;
        }
        
        _dmgRatio = b ? 1f : _noHitDmgRatio;
        _isDefaultTouchAnimated = b;
        return base.TouchCat(touchAreaIndex);
    }

    protected override bool ResearchUpdate()
    {
        bool b = base.ResearchUpdate();

        if (b)
        {
            TweenSlerpPosition(Camera.main.transform.position + new Vector3(0f, DEFAULT_SHADOW_SCALE, 0f), researchEntryTime);
            TweenRotation(0f, 0.5f);
            TweenScale(researchEntryBodyScale, researchEntryTime);
        }

        // Campfires appear and their touch areas are moved onto the flames' projected screen
        // positions only once the entry time has passed.
        if (!initTouchPosition && elapsedTime >= researchEntryTime)
        {
            for (int i = 0; i < touchArea.Length; ++i)
            {
                activateCampfire[i].gameObject.SetActive(true);
                touchArea[i].rectTransform.position = GameUtils.WorldToUIPosition(fire[i].transform.position, ResearchTool.inst.rectTransform, MeowCamera.cam);
            }
            initTouchPosition = true;
        }

        if (elapsedTime < researchEntryTime)
            return b;
        
        for (int i = 0; i < activateCampfire.Length; ++i)
        {
            float f = fire[i].transform.localScale.x;
            // Each flame shrinks by turnOffSpeed per second of game time and stops at zero.
            f -= detailInfo.turnOffSpeed[researchLevel] * TimeManager.inst.deltaTime;
            
            if (f < 0)
                f = 0;
            fire[i].transform.localScale = new Vector3(f, f, f);
        }

        bool isTurnOn = false;
        for (int i = 0; i < fire.Length; ++i)
        {
            // Any one low flame is enough to switch to the attack sprite; Idle is restored only
            // when every flame is above validFireSize.
            if (fire[i].transform.localScale.x <= detailInfo.validFireSize[researchLevel])
            {
                isTurnOn = true;
                spriteChanger.Change((int)State.Attack);
            }
        }

        if (!isTurnOn)
            spriteChanger.Change((int)State.Idle);

        // While attacking, the sprite jitters sideways: elapsedTime % 0.2 of 0.15 gives x = 0.1,
        // of 0.05 gives x = -0.1.
        if (spriteChanger.index == (int)State.Attack)
            spriteChanger.transform.localPosition = ((elapsedTime % FRAME) >= FRAME * 0.5f) ? new Vector3(FRAME * 0.5f, 0f, 0f) : new Vector3(-FRAME * 0.5f, 0f, 0f);
        else
            spriteChanger.transform.localPosition = Vector3.zero;

        return b;
    }

    private float CalcScale(int phase)
    {
        // phase is a campfire count starting at 1, so one campfire reads campfireScale[0].
        return detailInfo.campfireScale[phase - 1];
    }

    private IEnumerator FireAnimation(SpriteChanger fire)
    {
        // A random start delay keeps the fires from flickering in step; the loop then alternates
        // sprites 1 and 0 every FRAME until Unity stops this coroutine.
        yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));

        while (true)
        {
            fire.Change(1);
            yield return new WaitForSeconds(FRAME);
            fire.Change(0);
            yield return new WaitForSeconds(FRAME);
        }
    }
}
