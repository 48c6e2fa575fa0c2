/*
 * Runs a thief boss that periodically reaches a hand up to take back health. Touch area 1 is the
 * body and area 2 the hand; ResearchUpdate moves through Normal, TryHPDown, Fail and Success,
 * enabling the hand touch only during TryHPDown. Hand hits push the hand down and are counted in
 * AccumHP; fifteen of them before the hand climbs HAND_UP_DISTANCE give Success, otherwise the
 * boss regains a fifth of its total HP and goes to Fail.
 */
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;

public class BossThiefCat : AreaCat
{
#pragma warning disable
    [SerializeField]
    private ResearchTouchAnimation hand;
    [SerializeField]
    private GameObject gauge;
#pragma warning restore

    private BossDatabase.ThiefInfo detailinfo;

    private enum AniState
    {
        Normal,
        TryHPDown,
        Fail,
        Success
    }

    private AniState aniState;
    /// <summary>
    /// Counts seconds within the current aniState and is zeroed on every state change.
    /// </summary>
    private float aniElapsedTime;
    private const float STATE_FAIL_TIME = 1f;
    private const float STATE_SUCCESS_TIME = 1f;
    private ResearchTouchArea bodyTouch;
    private ResearchTouchArea handTouch;
    /// <summary>
    /// Hand hits counted in AccumHP during one TryHPDown attempt; reset when the hand appears.
    /// </summary>
    private int handTouchCount;
    private const int HAND_HP_COUNT = 15;
    private const float HAND_UP_DISTANCE = 6.89f;
    private const float HAND_UP_SPEED = 2.4f;
    private const float GET_HP = 0.2f;
    /// <summary>
    /// Set by TouchCat so AccumHP can tell whether the latest tap was on the hand.
    /// </summary>
    private int lastTouchIndex;

    protected override BossDatabase.BossInfo bossInfo { get { return bossDB.ThiefCat; } }

    protected override float researchEntryBodyScale
    {
        get { return 0.8f; }
    }

    /// <summary>
    /// Seconds spent in Normal before the hand comes out, chosen by research level.
    /// </summary>
    private float tryGetHPTime { get { return detailinfo.tryGetHPTime[researchLevel]; } }

    protected override void InitStatus(double defaultHP, float defaultResearchTime)
    {
        base.InitStatus(defaultHP, defaultResearchTime);
        detailinfo = bossInfo as BossDatabase.ThiefInfo;
    }

    protected override void ActivateResearchTool(bool useDefaultTouchArea, int activeTouchCount)
    {
        base.ActivateResearchTool(useDefaultTouchArea, 2);
        bodyTouch = ResearchTool.inst.GetTouch(1);
        bodyTouch.rectTransform.anchoredPosition = Vector2.zero;
        bodyTouch.rectTransform.sizeDelta = new Vector2(800f, 1200f);

        handTouch = ResearchTool.inst.GetTouch(2);
        handTouch.rectTransform.anchoredPosition = new Vector2(147f, 623f);
        handTouch.rectTransform.sizeDelta = new Vector2(353f, 620f);
        // The hand area stays untouchable until a TryHPDown attempt starts.
        handTouch.image.raycastTarget = false;
    }

    public override bool TouchCat(int touchAreaIndex)
    {
        lastTouchIndex = touchAreaIndex;
        switch (touchAreaIndex)
        {
            case 0:
                this._dmgRatio = this._noHitDmgRatio;
                this._isDefaultTouchAnimated = false;
                break;

            case 1:
                this._dmgRatio = 1f;
                this._isDefaultTouchAnimated = true;
                break;

            case 2:
                this._dmgRatio = 1f;
                this._isDefaultTouchAnimated = false;
                // Only once at least one hand hit has been counted in this attempt is
                // animationTime set to 0.4.
                if (handTouchCount > 0)
                {
                    hand.animationTime = 0.4f;
                }
                break;
        }
        return base.TouchCat(touchAreaIndex);
    }

    public override void AccumHP(double acc)
    {
        base.AccumHP(acc);

        if (lastTouchIndex == 2)
        {
            // Each hand hit lowers the hand by 0.4 against its 2.4 units per second climb, so
            // about six hits a second hold it in place.
            hand.transform.localPosition -= new Vector3(0f, 0.4f, 0f);
            handTouchCount++;
        }
    }

    protected override bool ResearchUpdate()
    {
        bool b = base.ResearchUpdate();

        if (b)
        {
            // Raises the body sprite by two sorting orders on each frame base.ResearchUpdate
            // reports true.
            var sprite = spriteChanger.spriteRenderer;
#pragma warning disable
            sprite.sortingOrder = sprite.sortingOrder + 2;
#pragma warning restore
        }

        if (elapsedTime > researchEntryTime)
        {
            aniElapsedTime += TimeManager.inst.deltaTime;

            switch (aniState)
            {
                case AniState.Normal:
                    // After tryGetHPTime seconds in Normal, the hand appears and becomes
                    // touchable.
                    if (aniElapsedTime > tryGetHPTime)
                    {
                        aniElapsedTime = 0f;
                        handTouchCount = 0;
                        hand.gameObject.SetActive(true);
                        handTouch.image.raycastTarget = true;
                        aniState = AniState.TryHPDown;
                    }
                    break;

                case AniState.TryHPDown:
                    hand.transform.localPosition += new Vector3(0f, HAND_UP_SPEED * TimeManager.inst.deltaTime, 0f);

                    // The top check runs first, so if the hand reaches HAND_UP_DISTANCE on the
                    // frame of the fifteenth hit, the steal still wins. Heal example: totalHP 1000
                    // and currentHP 900 gives 900 + 200 = 1100, clamped to 1000.
                    if (hand.transform.localPosition.y >= HAND_UP_DISTANCE)
                    {
                        aniElapsedTime = 0f;
                        gauge.gameObject.SetActive(true);
                        handTouch.image.raycastTarget = false;
                        currentHP += totalHP * GET_HP;

                        if (currentHP > totalHP)
                            currentHP = totalHP;

                        DamageViewer.inst.Init(currentHP, false);

                        var effect = ObjectPoolManager.inst.GetObjectComponent<ParticleSystem>("StarEffect");
                        effect.transform.position = gauge.transform.position;
                        effect.Play();

                        SoundManager.inst.Play2DSE("Sound/16447 magic gold tresure ding");

                        aniState = AniState.Fail;
                    }
                    else if (handTouchCount >= HAND_HP_COUNT)
                    {
                        aniElapsedTime = 0f;
                        handTouch.image.raycastTarget = false;
                        aniState = AniState.Success;
                    }
                    break;

                case AniState.Fail:
                    // The hand drops at HAND_UP_DISTANCE per STATE_FAIL_TIME, 6.89 units a second,
                    // clamped at y = 0, so from the top it is about down when the one second ends.
                    Vector3 tempVector = hand.transform.localPosition - new Vector3(0f, HAND_UP_DISTANCE, 0f) / STATE_FAIL_TIME * TimeManager.inst.deltaTime;
                    if (tempVector.y < 0)
                        tempVector.y = 0f;
                    hand.transform.localPosition = tempVector;

                    if (aniElapsedTime >= STATE_FAIL_TIME)
                    {
                        aniElapsedTime = 0f;
                        gauge.SetActive(false);
                        hand.gameObject.SetActive(false);
                        aniState = AniState.Normal;
                    }
                    break;

                case AniState.Success:
                    // Mirrors Fail but leaves the gauge alone, since only Fail showed it.
                    Vector3 tempVector2 = hand.transform.localPosition - new Vector3(0f, HAND_UP_DISTANCE, 0f) / STATE_SUCCESS_TIME * TimeManager.inst.deltaTime;
                    if (tempVector2.y < 0)
                        tempVector2.y = 0f;
                    hand.transform.localPosition = tempVector2;

                    if (aniElapsedTime >= STATE_SUCCESS_TIME)
                    {
                        aniElapsedTime = 0f;
                        hand.gameObject.SetActive(false);
                        aniState = AniState.Normal;
                    }
                    break;
            }
        }

        return b;
    }
}
