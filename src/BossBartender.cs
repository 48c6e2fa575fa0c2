/*
 * Runs a boss research phase as a cocktail game. Each round picks a three-material recipe and
 * shows four material cards, one per screen column. An upward swipe on a column flies that
 * material toward the boss's glass. A shared state value cycles Ready, Mix, Hittable:
 * ResearchUpdate deals the recipe, shows the receive pose while moves are pending, and counts down
 * a window in which touches deal full damage. MoveUpdate coroutines, at most one per material slot
 * in moveData, add ingredients and switch to Hittable once the glass holds every recipe item. The
 * UI is parented to the research tool while active and returned on success or failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class BossBartender : AreaCat
{
    private enum AnimationName
    {
        Wait,
        Receive,
        Drink
    }
    private enum AniState
    {
        Ready,
        Mix,
        Hittable
    }
    /// <summary>
    /// Per-material move slot. update holds the running MoveUpdate coroutine, and deltaTime is its
    /// progress in TimeManager time. deltaTime is set to -1 when a move ends and to 0 by
    /// ClearGlass; a new move starts only while it is at most 0. isLeft records which side the
    /// material flew to.
    /// </summary>
    private struct MoveUpdateData
    {
        public Coroutine update;
        public float deltaTime;
        public bool isLeft;
    }

    private const int MATERIAL_COUNT = 6;
    private const int RECIPE_COUNT = 3;
    private const int RECIPE_UI_COUNT = 4;
    private const float MOVE_DELTA_TIME = 0.5f;
    private static readonly Vector3 MOVE_TARGET_SIZE = new Vector3(0.7f, 0.7f, 0.7f);
    private const float THRESHOLD = 300.0f;
    private BossDatabase.HitInfo detailInfo;
    private AniState aniState = AniState.Ready;
    /// <summary>
    /// Indexed by material number 0..5, the same number used for glass children, materialImages and
    /// recipeImages.
    /// </summary>
    private MoveUpdateData[] moveData = new MoveUpdateData[MATERIAL_COUNT];
    private ResearchTouchArea touchArea;
    private TouchGuide touchGuide;
    private float dragBonusTime = 0;
    /// <summary>
    /// After MakeRecipe this always holds material 0 plus two distinct numbers from 1..5.
    /// </summary>
    private List<int> recipeNames = new List<int>(RECIPE_COUNT);
    private RectTransform[] recipeImages = new RectTransform[MATERIAL_COUNT];
    private RectTransform[] materialImages = new RectTransform[MATERIAL_COUNT];
    /// <summary>
    /// Recipe materials still in flight; order[0] decides which way the boss faces while receiving.
    /// </summary>
    private List<int> order = new List<int>();

    private readonly Vector2 DEFAULT_TOUCH_SIZE = new Vector2(692.0f, 1330.0f);
    #region InspectorVariables
    [SerializeField]
    private SpriteRenderer glass;
    [SerializeField]
    private GameObject[] moveTargets;
    [SerializeField]
    private RectTransform ui;
    [SerializeField]
    private RectTransform recipeRoot;
    [SerializeField]
    private RectTransform materialRoot;
    [SerializeField]
    private RectTransform touchGuidePos;
    #endregion

    #region VariableOverrides
    protected override BossDatabase.BossInfo bossInfo
    {
        get
        {
            return IDatabase<BossDatabase>.inst.Bartender;
        }
    }
    protected override float researchEntryBodyScale { get { return 0.8f; } }
    #endregion

    protected override void InitStatus(double defaultHP, float defaultResearchTime)
    {
        base.InitStatus(defaultHP, defaultResearchTime);
        detailInfo = bossInfo as BossDatabase.HitInfo;

    }
    /// <summary>
    /// The full-damage window is open while dragBonusTime, set to hitTime when a cocktail
    /// completes, stays above zero.
    /// </summary>
    bool isTouchSuccess { get { return dragBonusTime > 0; } }
    float hitTime { get { return detailInfo.hitTime[researchLevel]; } }

    protected override void Awake()
    {
        base.Awake();
        // Child i of each root is stored as material i before MakeRecipe reorders siblings, so
        // these arrays keep fixed material slots.
        for (int i = 0; i < MATERIAL_COUNT; ++i)
        {
            recipeImages[i] = recipeRoot.GetChild(i) as RectTransform;
            materialImages[i] = materialRoot.GetChild(i) as RectTransform;
        }
    }

    protected override void ActivateResearchTool(bool useDefaultTouchArea, int activeTouchCount)
    {
        // The arguments are ignored: the default touch area plus one extra area (index 1) are
        // always requested.
        base.ActivateResearchTool(true, 1);

        touchArea = ResearchTool.inst.GetTouch(1);
        touchArea.rectTransform.anchoredPosition = new Vector2(0, 0);
        touchArea.rectTransform.sizeDelta = DEFAULT_TOUCH_SIZE;
        ResearchTool.inst.AddDragListener(delegate (PointerEventData eventData, ResearchTouchArea researchTouchArea)
        {
            // Only drags that have moved at least 300 pixels up from the press point count. The
            // listener can fire on every drag event, so the coroutine check below keeps one flight
            // per material.
            if (eventData.position.y - eventData.pressPosition.y >= THRESHOLD)
            {
                if (aniState != AniState.Mix)
                    return;

                // Screen width is cut into four equal columns matching the four visible cards. For
                // example, width 1080 gives 270-pixel columns, and a press at x = 600 selects
                // column 2 (540 to 810).
                float interval = Screen.width / (float)RECIPE_UI_COUNT;
                float pressMin = 0.0f;
                float pressMax = interval;
                for (int targetIndex = 0; targetIndex < RECIPE_UI_COUNT; ++targetIndex)
                {
                    if (pressMin <= eventData.pressPosition.x && eventData.pressPosition.x < pressMax)
                    {
                        // The column index picks the materialRoot child at that position, and its
                        // name is parsed as the material number. Children must therefore be named
                        // after their slots 0..5, and MakeRecipe must keep the visible cards
                        // first.
                        int matName = int.Parse(materialRoot.transform.GetChild(targetIndex).gameObject.name);
                        if (moveData[matName].update == null && moveData[matName].deltaTime <= 0)
                            moveData[matName].update = StartCoroutine(MoveUpdate(matName, (eventData.position.x - eventData.pressPosition.x) <= 0));
                        break;
                    }
                    pressMin = pressMax;
                    pressMax += interval;
                }
            }
        });

        // The recipe UI sits under the research tool during the research; the success and fail
        // updates put it back under this boss.
        ui.transform.SetParent(ResearchTool.inst.rectTransform, false);
        GameUtils.StretchRectTransform(ui);
    }

    public override bool TouchCat(int touchAreaIndex)
    {
        // Area 1 deals full damage only inside the window after a finished cocktail. Every other
        // touch uses the no-hit ratio and skips the default touch animation.
        bool result = isTouchSuccess && touchAreaIndex == 1;
        _dmgRatio = result ? 1F : _noHitDmgRatio;
        _isDefaultTouchAnimated = result;
        return base.TouchCat(touchAreaIndex);
    }

    protected override bool ResearchUpdate()
    {
        bool isEnded = base.ResearchUpdate();
        if (isEnded)
        {
            glass.gameObject.SetActive(true);

            SetAnimation(AnimationName.Wait);

            // The guide object is fetched immediately but shown only after the entry time plus
            // 1.5. A drag before then returns it and cancels the hint.
            StartCoroutine(DelayActiveGuide(researchEntryTime + 1.5f));
        }

        // The game starts one time unit after the research entry, and the first Ready pass deals
        // the recipe.
        if (elapsedTime > researchEntryTime + 1)
        {
            switch (aniState)
            {
                case AniState.Ready:
                    MakeRecipe();
                    aniState = AniState.Mix;
                    break;
                case AniState.Mix:
                    if (order.Count <= 0)
                    {
                        SetAnimation(AnimationName.Wait);
                    }
                    else
                    {
                        SetAnimation(AnimationName.Receive);
                        // A negative x scale mirrors the boss sprite to face the left target when
                        // the earliest pending material flew left.
                        spriteChanger.transform.localScale = new Vector3(moveData[order[0]].isLeft ? -1 : 1, 1, 1);
                    }
                    break;
                case AniState.Hittable:
                    // Once the countdown reaches zero, the glass is emptied and the next frame's
                    // Ready branch deals a new recipe.
                    if (dragBonusTime > 0) dragBonusTime -= TimeManager.inst.deltaTime;

                    if (dragBonusTime <= 0)
                    {
                        ClearGlass();
                        aniState = AniState.Ready;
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
            ui.transform.SetParent(this.transform, false);
            if (touchGuide != null)
            {
                ObjectPoolManager.inst.Return(touchGuide);
                touchGuide = null;
            }
        }
        return success;
    }

    protected override bool ResearchFailUpdate()
    {
        bool success = base.ResearchFailUpdate();
        if (success)
        {
            ui.transform.SetParent(this.transform, false);
            if (touchGuide != null)
            {
                ObjectPoolManager.inst.Return(touchGuide);
                touchGuide = null;
            }
        }
        return success;
    }

    /// <summary>
    /// Flies one material card to a side target over 0.5 time units. Then, if the recipe needs that
    /// material and the glass lacks it, the ingredient appears in the glass and completion is
    /// checked.
    /// </summary>
    IEnumerator MoveUpdate(int matName, bool isLeft)
    {
        if (touchGuide != null)
        {
            ObjectPoolManager.inst.Return(touchGuide);
            touchGuide = null;
        }

        // Grid layout is turned off so it does not overwrite the card position during the
        // animation; MakeRecipe turns it back on.
        materialRoot.GetComponent<GridLayoutGroup>().enabled = false;

        // A recipe material already shown in the glass, or any non-recipe material, still flies
        // but adds nothing and is not queued in order.
        bool needMat = recipeNames.Contains(matName);
        if (needMat)
        {
            GameObject mat = glass.transform.GetChild(matName).gameObject;
            if (mat.gameObject.activeInHierarchy)
            {
                needMat = false;
            }
            else
            {
                order.Add(matName);
            }
        }

        moveData[matName].deltaTime = 0;
        moveData[matName].isLeft = isLeft;

        Vector3 originPos = materialImages[matName].GetChild(0).position;
        Vector3 targetPos = GameUtils.WorldToUIPosition(moveTargets[isLeft ? 0 : 1].transform.position, ResearchTool.inst.rectTransform, MeowCamera.cam as Camera);
        Vector3 controlPos = new Vector2(originPos.x + (isLeft ? -7 : 7), originPos.y);
        // t = deltaTime / 0.5 runs from 0 to about 1. At t = 0.25 the card is scaled to Lerp(1,
        // 0.7, 0.5) = 0.85 on each axis.
        while (moveData[matName].deltaTime < MOVE_DELTA_TIME)
        {
            materialImages[matName].GetChild(0).position = GameUtils.CubicBezierPoint(originPos, targetPos, controlPos, targetPos + new Vector3(0.0f, 6.0f), moveData[matName].deltaTime / MOVE_DELTA_TIME);

            materialImages[matName].GetChild(0).localScale = Vector3.Lerp(Vector3.one, MOVE_TARGET_SIZE, moveData[matName].deltaTime / MOVE_DELTA_TIME);

            yield return null;
            moveData[matName].deltaTime += TimeManager.inst.deltaTime;
        }

        if (needMat)
        {
            glass.transform.GetChild(matName).gameObject.SetActive(true);
        }

        // The card hides at the target, and its anchored position and scale are reset so it can
        // reappear in its slot after the pause.
        materialImages[matName].GetChild(0).gameObject.SetActive(false);
        (materialImages[matName].GetChild(0) as RectTransform).anchoredPosition3D = Vector3.zero;
        materialImages[matName].GetChild(0).localScale = Vector3.one;

        // This pause keeps the material in order a further 0.5 seconds, so the receive pose stays
        // on screen.
        yield return new WaitForSeconds(MOVE_DELTA_TIME);

        if (needMat)
            order.Remove(matName);

        if (IsFinishCocktail())
        {
            // Completion hides both card rows and opens the full-damage window, using hitTime for
            // the current research level.
            dragBonusTime = hitTime;
            aniState = AniState.Hittable;

            recipeRoot.gameObject.SetActive(false);
            materialRoot.gameObject.SetActive(false);
            SetAnimation(AnimationName.Drink);
        }

        materialImages[matName].GetChild(0).position = originPos;
        moveData[matName].update = null;
        // -1 marks the slot finished but still allows a new drag, because the listener accepts any
        // deltaTime at most 0.
        moveData[matName].deltaTime = -1;
        materialImages[matName].GetChild(0).gameObject.SetActive(true);
    }

    /// <summary>
    /// Enum values double as SpriteChanger indices, and each pose moves and tilts the glass to
    /// match that sprite.
    /// </summary>
    void SetAnimation(AnimationName state)
    {
        switch (state)
        {
            case AnimationName.Wait:
                spriteChanger.Change((int)AnimationName.Wait);
                glass.transform.localPosition = new Vector3(1.73f, 0.89f, 0);
                glass.transform.localRotation = Quaternion.identity;
                break;
            case AnimationName.Receive:
                spriteChanger.Change((int)AnimationName.Receive);
                glass.transform.localPosition = new Vector3(4.55f, 0.89f, 0);
                glass.transform.localRotation = Quaternion.Euler(0, 0, 10);
                break;
            case AnimationName.Drink:
                spriteChanger.Change((int)AnimationName.Drink);
                glass.transform.localPosition = new Vector3(2.03f, 3.21f, 0);
                glass.transform.localRotation = Quaternion.Euler(0, 0, 33.289f);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Deals a new round. Material 0 plus two random distinct numbers from 1..5 form the recipe,
    /// and the four visible cards are the three recipe materials plus one of the remaining three.
    /// </summary>
    void MakeRecipe()
    {
        materialRoot.GetComponent<GridLayoutGroup>().enabled = true;

        List<int> materialNames = new List<int>();
        for (int i = 1; i < MATERIAL_COUNT; ++i)
            materialNames.Add(i);
        recipeNames.Clear();

        recipeNames.Add(0);
        for (int i = 2; i <= RECIPE_COUNT; ++i)
        {
            int index = UnityEngine.Random.Range(0, materialNames.Count);
            recipeNames.Add(materialNames[index]);
            materialNames.RemoveAt(index);
        }

        for (int i = 0; i < MATERIAL_COUNT; ++i)
        {
            recipeImages[i].gameObject.SetActive(recipeNames.Contains(i));
            materialImages[i].gameObject.SetActive(true);
            materialImages[i].GetChild(0).gameObject.SetActive(true);
        }

        // Ten random move-to-end calls shuffle the sibling order of both rows.
        for (int i = 0; i < 10; ++i)
        {
            recipeImages[UnityEngine.Random.Range(0, recipeImages.Length)].transform.SetAsLastSibling();
            materialImages[UnityEngine.Random.Range(0, materialImages.Length)].transform.SetAsLastSibling();
        }

        // Hides two (6 − 4) of the three non-recipe cards, leaving exactly one distractor among
        // the four shown.
        for (int i = RECIPE_UI_COUNT; i < MATERIAL_COUNT; ++i)
        {
            int index = UnityEngine.Random.Range(0, materialNames.Count);
            materialImages[materialNames[index]].gameObject.SetActive(false);
            materialNames.RemoveAt(index);
        }

        recipeRoot.gameObject.SetActive(true);
        materialRoot.gameObject.SetActive(true);

        // Inactive cards are pushed to the end so the first four children are the visible ones,
        // which the drag columns index by position. This works because both roots were just
        // activated.
        for (int i = 0; i < MATERIAL_COUNT; ++i)
        {
            if (recipeImages[i].gameObject.activeInHierarchy == false)
                recipeImages[i].transform.SetAsLastSibling();
            if (materialImages[i].gameObject.activeInHierarchy == false)
                materialImages[i].transform.SetAsLastSibling();
        }

        // Material 0 is always in the recipe and always visible, so putting it first keeps it in
        // column 0.
        recipeImages[0].transform.SetAsFirstSibling();
        materialImages[0].transform.SetAsFirstSibling();
    }

    void ClearGlass()
    {
        for (int i = 0; i < glass.transform.childCount; ++i)
            glass.transform.GetChild(i).gameObject.SetActive(false);

        // Resetting to zero lets every material be dragged again in the new round.
        for (int i = 0; i < moveData.Length; ++i)
            moveData[i].deltaTime = 0;
    }

    /// <summary>
    /// Returns true only when every recipe material is active in the glass.
    /// </summary>
    bool IsFinishCocktail()
    {
        for (int i = 0; i < recipeNames.Count; ++i)
        {
            if (glass.transform.GetChild(recipeNames[i]).gameObject.activeInHierarchy == false)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Prepares a pooled touch guide, hidden, at touchGuidePos. If nothing returns it during the
    /// wait, it is shown as an upward swipe hint of 6 units, starting 1 unit right of that point.
    /// </summary>
    IEnumerator DelayActiveGuide(float time)
    {
        touchGuide = ObjectPoolManager.inst.GetObjectComponent<TouchGuide>("TouchGuide");
        touchGuide.transform.SetParent(ResearchTool.inst.rectTransform, false);
        touchGuide.transform.localScale = new Vector3(AreaCat.DEFAULT_SHADOW_SCALE, AreaCat.DEFAULT_SHADOW_SCALE, AreaCat.DEFAULT_SHADOW_SCALE);
        touchGuide.rectTrans.transform.position = touchGuidePos.transform.position;
        GameUtils.ResetZPos(touchGuide.rectTrans);
        touchGuide.gameObject.SetActive(false);

        yield return new WaitForSeconds(time);

        if (touchGuide == null)
            yield break;

        Vector3 start = (touchGuide.transform as RectTransform).position + new Vector3(1.0f, 0.0f);
        Vector3 end = start + new Vector3(0.0f, 6.0f);
        touchGuide.gameObject.SetActive(true);
        touchGuide.DragInit(start, end, 0.2f);
    }
}
