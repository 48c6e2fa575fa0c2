/*
 * Runs a boss research phase in which touches on a tall central touch area push a price gauge up
 * while the gauge decays over time. The gauge, clamped to 0..1, positions two body parts. Reaching
 * 1 starts the Gazua coroutine, which spawns coin bundles and plays effects. The state then waits
 * in JohnBo until the price falls under the level's reload value before another payout can start.
 * Spawned bundles are kept in fur, so success collects them automatically and failure returns them
 * to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossBitCoin : AreaCat
{
    private enum AniState
    {
        Hangang,
        Gazua,
        JohnBo
    }
    private const float HAPPY_TIME = 0.3f;
    private const float POS_MIN = -1.0f;
    private const float POS_MAX = 2.24f;
    private BossDatabase.BitCoinInfo detailInfo;

    private AniState aniState = AniState.Hangang;
    private float aniElapsedTime = 0;
    /// <summary>
    /// A 0..1 gauge: each successful area-1 touch adds upSpeed, and each frame subtracts downSpeed
    /// times deltaTime.
    /// </summary>
    private float marketPrice = 0.0f;
    private float happyTime = 0;
    private ResearchTouchArea touchArea;
    private Coroutine gazuaUpdate;
    private List<MoneyBundle> fur = new List<MoneyBundle>();
    private double gazuaReward;

    #region InspectorVariables
    [SerializeField]
    private Transform body2;
    [SerializeField]
    private Transform body3;
    [SerializeField]
    private SpriteChanger eye;
    [SerializeField]
    private SpriteChanger coin;
    [SerializeField]
    private ParticleSystem particle;
    [SerializeField]
    private Transform text;
    #endregion

    #region VariableOverrides
    protected override bool isRewardFur { get { return false; } }
    protected override BossDatabase.BossInfo bossInfo
    {
        get
        {
            return bossDB.BitCoin;
        }
    }
    #endregion

    protected override void InitStatus(double defaultHP, float defaultResearchTime)
    {
        base.InitStatus(defaultHP, defaultResearchTime);
        detailInfo = bossInfo as BossDatabase.BitCoinInfo;
        // The reward per bundle is this research-money value scaled by the level's rewardRatio
        // when Gazua spawns it.
        gazuaReward = Calculator.SuccessResearchMoney(CatGrade.Boss, level);
    }
    protected override void ActivateResearchTool(bool useDefaultTouchArea, int activeTouchCount)
    {
        base.ActivateResearchTool(useDefaultTouchArea, 1);

        touchArea = ResearchTool.inst.GetTouch(1);
        touchArea.rectTransform.anchoredPosition = Vector2.zero;
        touchArea.rectTransform.sizeDelta = new Vector2(800.0f, 2560.0f);
    }
    public override bool TouchCat(int touchAreaIndex)
    {
        // Only area 1 deals full damage and plays the default touch animation, and the gauge moves
        // only when the base touch succeeds on that area.
        _dmgRatio = (touchAreaIndex == 1) ? 1F : _noHitDmgRatio;
        _isDefaultTouchAnimated = (touchAreaIndex == 1) ? true : false;

        bool result = base.TouchCat(touchAreaIndex);

        if (touchAreaIndex == 1 && result)
        {
            marketPrice += detailInfo.upSpeed[researchLevel];
            // The eye uses sprite 0 for 0.3 time units after each hit, then returns to sprite 1.
            happyTime = HAPPY_TIME;
        }

        return result;
    }

    protected override bool ResearchUpdate()
    {
        bool isEnded = base.ResearchUpdate();

        if (isEnded)
        {
            spriteChanger.visible = false;
            body2.gameObject.SetActive(true);
            body3.gameObject.SetActive(true);
            body2.localPosition = new Vector3(0, POS_MIN, 0);
            body3.localPosition = body2.localPosition;
            eye.Change(1);
        }

        if (elapsedTime > researchEntryTime)
        {
            if (coin.gameObject.activeInHierarchy == false)
            {
                coin.gameObject.SetActive(true);
            }

            aniElapsedTime += TimeManager.inst.deltaTime;

            marketPrice -= detailInfo.downSpeed[researchLevel] * TimeManager.inst.deltaTime;

            if (marketPrice < 0)
                marketPrice = 0.0f;

            if (marketPrice > 1)
                marketPrice = 1;

            happyTime -= TimeManager.inst.deltaTime;

            eye.Change(happyTime > 0 ? 0 : 1);
            // Maps price linearly to body height; for example, 0.5 gives -1 + 3.24 × 0.5 = 0.62.
            // body3 then copies body2's world y.
            body2.localPosition = new Vector3(0, (POS_MAX - POS_MIN) * marketPrice + POS_MIN, 0);
            body3.position = new Vector3(body3.position.x, body2.position.y, 0);

            switch (aniState)
            {
                case AniState.Hangang:
                    // The coroutine handle is stored, and the Gazua state waits until the
                    // coroutine clears it.
                    if (marketPrice >= 1.0f)
                    {
                        aniElapsedTime = 0;
                        aniState = AniState.Gazua;
                        gazuaUpdate = StartCoroutine(Gazua());
                    }
                    break;
                case AniState.Gazua:
                    if (gazuaUpdate == null)
                    {
                        aniElapsedTime = 0;
                        aniState = AniState.JohnBo;
                    }
                    break;
                case AniState.JohnBo:
                    // The price must drop below reload before the next payout. Until then the
                    // coin, faded out by Gazua, comes back at half alpha.
                    if (marketPrice < detailInfo.reload[researchLevel])
                    {
                        aniElapsedTime = 0;
                        aniState = AniState.Hangang;
                        coin.alpha = 0.5F;
                    }
                    break;
                default:
                    break;
            }
        }

        return isEnded;
    }

    protected override bool ResearchSuccessUpdate()
    {
        bool success = base.ResearchSuccessUpdate();
        if (success)
        {
            for (int i = 0; i < fur.Count; ++i)
            {
                if (fur[i].gameObject.activeInHierarchy)
                {
                    fur[i].autoGet = true;
                }
            }
        }
        return success;
    }

    protected override bool ResearchFailUpdate()
    {
        bool success = base.ResearchFailUpdate();

        if (success)
        {
            for (int i = 0; i < fur.Count; ++i)
            {
                if (fur[i].gameObject.activeInHierarchy)
                {
                    ObjectPoolManager.inst.Return(fur[i]);
                }
            }
        }

        return success;
    }

    /// <summary>
    /// Spawns coinCount bundles at the coin, each aimed at a random point up to 5 units left or
    /// right of the camera position and 6 to 8 units below it. It then waits for the particle to
    /// finish before clearing gazuaUpdate, which lets ResearchUpdate move on.
    /// </summary>
    IEnumerator Gazua()
    {
        var camPos = MeowCamera.camPosition;
        text.gameObject.SetActive(true);
        Coroutine textAni = StartCoroutine(TextAniUpdate(1000f));
        for (int i = 0; i < detailInfo.coinCount[researchLevel]; ++i)
        {
            var item = ObjectPoolManager.inst.GetObjectComponent<MoneyBundle>("MoneyBundle");
            item.transform.SetParent(AreaManager.inst.floccusRoot, false);
            item.Init(new MoneyBundle.MoneyData(MoneyKind.coin, 0, gazuaReward * detailInfo.rewardRatio[researchLevel]), false, coin.transform.position, camPos + new Vector2(Random.Range(-5f, 5f), Random.Range(-8f, -6f)));

            fur.Add(item);
        }

        QuestManager.inst.CheckQuestTarget("MISSION_Boss_BitCoin_Get_Coin", detailInfo.coinCount[researchLevel]);

        particle.Play();
        coin.CrossFadeAlpha(0, 0.2F);
        yield return new WaitWhile(() => particle.isPlaying);
        text.gameObject.SetActive(false);
        gazuaUpdate = null;
        // Stopping the text coroutine here ends it early; by itself it would loop until 1000 time
        // units passed.
        StopCoroutine(textAni);
    }

    IEnumerator TextAniUpdate(float time)
    {
        text.localScale = new Vector3(0.5f, 0.5f);
        Vector2 targetScale = new Vector2(0.5f, 0.5f);
        float accumTime = 0;
        Vector2 vel = new Vector2(1.5f, 1.5f);
        Vector2 dir = new Vector2(1f, -1f);
        Vector2 minLimit = new Vector2(Random.Range(0.8f, 1.0f), Random.Range(0.8f, 1.0f));
        Vector2 maxLimit = new Vector2(Random.Range(1.55f, 1.6f), Random.Range(1.55f, 1.6f));

        int SEMaxCnt = 3;
        int SECurrCnt = 0;

        while (true)
        {
            // With time 1000 and SEMaxCnt 3, the sound thresholds are 0, 250, 500 and 750, so the
            // first sound plays on the first frame.
            if (accumTime >= time / (SEMaxCnt + 1) * SECurrCnt)
            {
                SoundManager.inst.Play2DSE("Sound/boing");
                SECurrCnt++;
            }

            yield return null;
            accumTime += TimeManager.inst.deltaTime;

            float t = accumTime / time;

            // Each axis reverses whenever its scale is at or beyond its random limits. The step is
            // 1.5 × 0.7 = 1.05 scale per time unit.
            if (targetScale.x <= minLimit.x || targetScale.x >= maxLimit.x) dir.x *= -1f;
            if (targetScale.y <= minLimit.y || targetScale.y >= maxLimit.y) dir.y *= -1f;

            targetScale += Vector2.Scale(vel, dir) * TimeManager.inst.deltaTime * 0.7f;

            text.localScale = targetScale;

            if (t >= 1)
            {
                text.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                break;
            }
        }
    }
}
