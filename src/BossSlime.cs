/*
 * Splits the boss into a pool of mini slimes that share its health and its touch input. Activation
 * works out how many slimes the research level can produce, reserves one UI touch slot per slime
 * and spawns the first slime. NewSlime and ReturnSlime take slimes from the pool and give them
 * back, pairing each one with a free touch slot. HP is reported as the sum over active slimes. A
 * touch on a slime's area damages that slime, and any other touch splits damage among the hittable
 * ones. CombineSlime grows and raises the boss body step by step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 보스
public class BossSlime : AreaCat {
    [SerializeField]
    GameObject slimePools;

    MiniSlime[] slimes;

    ResearchTouchArea[] touchPools;

    MiniSlime touchTarget;
    /// <summary>
    /// For each touch slot, holds the index of the slime it belongs to, or -1 when free. A slot
    /// counts as free while its image is not a raycast target.
    /// </summary>
    int[] touchTargetIdx;

    /// <summary>
    /// Split count for the research level. A fractional part above 0.1 adds a partial final split.
    /// </summary>
    float maxPhas;
    int totalSlimeCount;
    Vector3 bodyTargetScale, bodyTargetPos;
    /// <summary>
    /// Counts slimes spawned at the partial final phase, so that every second one is marked last.
    /// </summary>
    int checkLast;

    readonly Vector2 DEFAULT_TOUCH_SIZE = new Vector2(692, 1330);
    readonly Vector3 MIN_BODY_SCALE = new Vector3(0.2f, 0.2f, 1f);
    readonly Vector3 BODY_START_LOCAL_POSITION = new Vector3(-1.87f, 3.47f);

    protected override bool useDefaultShadow { get { return false; } }
    protected override BossDatabase.BossInfo bossInfo { get { return bossDB.Slime; } }
    protected override bool isEntryResearchSuccess {
        get {
            for (int i = 0; i < slimes.Length; i++) {
                if (slimes[i].gameObject.activeInHierarchy)
                    return false;
            }
            return true;
        }
    }
    public override float researchSuccessToEndStateTime {
        get {
            return 1.5f;
        }
    }

    public override double totalHP {
        get {
            double acc = 0;
            for (int i = 0; i < slimes.Length; i++)
                if (slimes[i].gameObject.activeInHierarchy)
                    acc += slimes[i].totalHP;

            return acc;
        }

        // Assigns the same value to each active slime, so the sum becomes that value times the
        // number of active slimes.
        protected set {
            for (int i = 0; i < slimes.Length; i++)
                if (slimes[i].gameObject.activeInHierarchy)
                    slimes[i].totalHP = value;
        }
    }

    public override double currentHP {
        get {
            double acc = 0;
            for (int i = 0; i < slimes.Length; i++)
                if (slimes[i].gameObject.activeInHierarchy)
                    acc += slimes[i].currHP;

            return acc;
        }

        set {
            for (int i = 0; i < slimes.Length; i++)
                if (slimes[i].gameObject.activeInHierarchy)
                    slimes[i].currHP = value;
        }
    }

    public float minX { get; private set; }
    public float maxX { get; private set; }

    protected override void Awake() {
        base.Awake();
        slimes = slimePools.GetComponentsInChildren<MiniSlime>(true);
    }

    protected override void InitStatus(double defaultHP, float defaultResearchTime) {
        base.InitStatus(defaultHP, defaultResearchTime);

        maxPhas = (bossInfo as BossDatabase.SlimeInfo).splitCount[researchLevel];

        minX = MeowCamera.cam.ViewportToWorldPoint(new Vector3(0, 0, 0)).x;
        maxX = MeowCamera.cam.ViewportToWorldPoint(new Vector3(1f, 0, 0)).x;
    }

    protected override void ActivateResearchTool(bool useDefaultTouchArea, int activeTouchCount) {
        // 총 슬라임 개수 계산
        totalSlimeCount = 2;        
        // The count is 2 to the power of the whole split count, times 1.5 for a partial split. A
        // split count of 3 gives 8 slimes, and 3.5 gives 12.
        int i = Mathf.FloorToInt(maxPhas);
        for (int j = 1; j < i; j++) {
            totalSlimeCount *= 2;
        }
        if (i + 0.1f < maxPhas) {
            totalSlimeCount = (int)(totalSlimeCount * 1.5f);
        }

        base.ActivateResearchTool(useDefaultTouchArea, totalSlimeCount);

        touchPools = new ResearchTouchArea[totalSlimeCount];
        touchTargetIdx = new int[touchPools.Length];
        for (int j = 0; j < touchPools.Length; j++) {
            // Touch index 0 is the default area, so slime slots start at 1 and TouchCat subtracts
            // 1. Every slot starts free, at the default size.
            touchPools[j] = ResearchTool.inst.GetTouch(j + 1);
            touchPools[j].image.raycastTarget = false;
            touchPools[j].rectTransform.sizeDelta = DEFAULT_TOUCH_SIZE;
            touchTargetIdx[j] = -1;
        }

        _isDefaultTouchAnimated = false;

        // 시작 슬라임 초기화
        var scale = 1f;
        // The first slime is phase 0 with the boss's full HP for the level. It is then moved 1
        // unit below this object's origin, and its touch area is placed over the camera position.
        NewSlime(0, defaultHP * bossInfo.hpRatio[researchLevel], scale, MeowCamera.camPosition, Vector3.zero);
        // 시작 슬라임의 정확한 초기위치.
        slimes[0].transform.localPosition = Vector3.zero + new Vector3(0, -1f);
        touchPools[slimes[0].touchIndex].rectTransform.position = GameUtils.WorldToUIPosition(MeowCamera.camPosition, ResearchTool.inst.rectTransform, MeowCamera.cam);
        touchPools[slimes[0].touchIndex].rectTransform.localScale = new Vector3(scale, scale, 1f);
        StatusBar.inst.RefreshHP();
    }

    protected override bool ResearchUpdate() {
        var isFinish = base.ResearchUpdate();
        if(isFinish) {
            bodyTargetScale = MIN_BODY_SCALE;
            bodyTargetPos = BODY_START_LOCAL_POSITION;
            spriteChanger.spriteRenderer.sortingOrder = 0;
            spriteChanger.spriteRenderer.sortingLayerName = "Default";
            body.gameObject.SetActive(false);
        }

        if (elapsedTime < researchEntryTime)
            return isFinish;

        // Each frame the body eases toward the targets that CombineSlime raises, covering a share
        // equal to the frame time.
        body.localPosition = Vector3.Lerp(body.localPosition, bodyTargetPos, TimeManager.inst.deltaTime);
        body.localScale = Vector3.Lerp(body.localScale, bodyTargetScale, TimeManager.inst.deltaTime);

        return isFinish;
    }

    protected override bool ResearchSuccessUpdate() {
        var isFinish = base.ResearchSuccessUpdate();

        body.localPosition = Vector3.Lerp(body.localPosition, bodyTargetPos, TimeManager.inst.deltaTime);
        body.localScale = Vector3.Lerp(body.localScale, bodyTargetScale, TimeManager.inst.deltaTime);

        return isFinish;
    }

    protected override bool ResearchFailUpdate() {
        var isFinish = base.ResearchFailUpdate();
        if (isFinish) {
            // 혹시 실패해도 쉐도우 못 제거해주는 경우 생기므로
            for (int i = 0; i < slimes.Length; i++) {
                slimes[i].RemoveShadow();
            }
        }

        return isFinish;
    }

    public override bool TouchCat(int touchAreaIndex) {
        if (touchAreaIndex == 0) {
            _dmgRatio = _noHitDmgRatio;
            touchTarget = null;
        } else {
            _dmgRatio = 1f;
            touchTarget = slimes[touchTargetIdx[touchAreaIndex-1]];
            // A touch on a slime that is not hittable is dropped and never reaches the base class.
            if (!touchTarget.hittable)
                return false;
        }

        return base.TouchCat(touchAreaIndex);
    }

    public override void AccumHP(double acc) {
        if (touchTarget != null) {
            touchTarget.AccumHP(acc, true);
        } else {
            // With no target, damage is split evenly over the hittable slimes. For example, 90
            // damage over three slimes gives each 30.
            int hittableCount = 0;
            for (int i = 0; i < slimes.Length; i++) {
                if (slimes[i].hittable) {
                    hittableCount++;
                }
            }
            double dmgPerSlime = acc / hittableCount;

            for (int i = 0; i < slimes.Length; i++) {
                if (slimes[i].hittable) {
                    slimes[i].AccumHP(dmgPerSlime, false);
                }
            }
        }
    }

    // 슬라임 생성
    public void NewSlime(int phase, double hp, float scale, Vector3 startPos, Vector3 deltaTargetPos) {
        for (int i = 0; i < slimes.Length; i++) {
            // Takes the first inactive slime in the pool and pairs it with the first free touch
            // slot.
            if (!slimes[i].gameObject.activeInHierarchy) {
                int touchIdx = GetEmptyTouchID();
                if (touchIdx == -1) {
                    Logger.LogError("터치 개수가 부족함");
                }
                touchTargetIdx[touchIdx] = i;
                touchPools[touchIdx].image.raycastTarget = true;

                slimes[i].gameObject.SetActive(true);
                slimes[i].transform.SetParent(transform, false);
                bool isLastSlime;
                // A slime below the whole split count still splits. At a partial phase, every
                // second slime is last. At or beyond the final phase, every slime is last. With a
                // split count of 2.5, phase-2 slimes alternate between not last and last.
                if (phase < Mathf.FloorToInt(maxPhas)) {
                    isLastSlime = false;
                } else if (phase + 0.1f < maxPhas) {
                    isLastSlime = (checkLast++ % 2) == 1;
                } else {
                    isLastSlime = true;
                }
                slimes[i].Init(hp, scale, startPos, deltaTargetPos, touchIdx, phase, isLastSlime);
                // After each spawn, the touch areas are restacked and the HP displays are
                // refreshed.
                SortTouchArea();
                StatusBar.inst.RefreshHP();
                DamageViewer.inst.Init(currentHP, false);
                return;
            }
        }

        // Reached only when every pooled slime is already active.
        Logger.LogError("슬라임이 부족함");
    }

    public void ReturnTouch(int touchIndex) {
        touchPools[touchIndex].image.raycastTarget = false;
        touchTargetIdx[touchIndex] = -1;
    }

    public void SetTouchArea(int touchIndex, Vector3 position, Vector3 localScale) {
        touchPools[touchIndex].rectTransform.position = position;
        touchPools[touchIndex].rectTransform.localScale = localScale;
    }

    public void ReturnSlime(MiniSlime slime) {
        slime.transform.SetParent(slimePools.transform, false);
        slime.gameObject.SetActive(false);
        StatusBar.inst.RefreshHP();
        DamageViewer.inst.Init(currentHP, false);
    }

    public void CombineSlime() {
        if (!body.gameObject.activeInHierarchy)
            body.gameObject.SetActive(true);
        // After totalSlimeCount combines, the body has risen 1 unit and reached a scale of (0.67,
        // 0.7, 1). With 8 slimes, each step adds 0.125 to the height and 0.05875 by 0.0625 to the
        // scale.
        bodyTargetPos += new Vector3(0, 1) / totalSlimeCount;

        bodyTargetScale += (new Vector3(0.67f, 0.7f, 1f) - MIN_BODY_SCALE) / totalSlimeCount;
    }

    public Vector3 GetCombineTargetLocalPos() {
        // Returns a point 70% of the body sprite's half-height above the body, in local space.
        return body.localPosition + new Vector3(0f, spriteChanger.spriteRenderer.bounds.extents.y * 0.7f);
    }

    private int GetEmptyTouchID() {
        for (int i = 0; i < touchPools.Length; i++) {
            if (touchPools[i].image.raycastTarget == false) {
                return i;
            }
        }

        return -1;
    }

    private void SortTouchArea() {
        var sorted = new List<MiniSlime>(slimes);
        // Sorting in ascending order and moving each area to the last sibling leaves the touch
        // area of the highest sortingOrder slime last. This makes the UI stacking follow the
        // slimes' draw order.
        sorted.Sort((MiniSlime a, MiniSlime b) => a.sortingOrder.CompareTo(b.sortingOrder));

        for (int i = 0; i < sorted.Count; i++) {
            if (sorted[i].touchIndex == -1)
                continue;

            touchPools[sorted[i].touchIndex].rectTransform.SetAsLastSibling();
        }
    }
}
