/*
 * Drives a stage boss that, once research starts, hides its own sprite and plays a curtain scene
 * across the BossMap areas under AreaManager's second topography object. StageOpen stops
 * elapsed-time growth, brings the main curtain down while revealing the stage, and lifts it again.
 * It then sets opening, which lets ResearchUpdate run its loop. Each loop picks two different
 * areas, opens both curtains and slides the cat out of only one of them. After hitTime the cat
 * hides and both curtains close, and two seconds later the loop repeats. The touch area follows
 * the cat and takes touches only from the start of a loop until hitTime.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BossOpera : AreaCat {
    private const float CURTAIN_MAX = -8.8f;
    private const float CURTAIN_MIN = 9.5f;
    private const float MOVE_CAT_RANGE = 2.5f;

    private enum AnimationState {
        Ready = 0,
        Entry,
        MoveUp,
        End,
    }

    [SerializeField] private SpriteRenderer child;
    [SerializeField] private SpriteMask mask;

    [SerializeField] private ParticleSystem particle;

    private BossMap[] topographyList;
    /// <summary>
    /// Left and right curtains of the area holding the cat and of the decoy area, taken from each
    /// BossMap's first two children.
    /// </summary>
    private SpriteChanger[] currCurtain = new SpriteChanger[2];
    private SpriteChanger[] fakeCurtain = new SpriteChanger[2];
    private Transform curtain;

    private AnimationState animationState;
    private float animationElapsedTime;
    /// <summary>
    /// Set only when StageOpen finishes; until then ResearchUpdate does nothing past the base
    /// update and the start step.
    /// </summary>
    private bool opening;

    /// <summary>
    /// A permutation of area indices that is reshuffled in place each loop and never reset, so
    /// entries 0 and 1 name two different areas whenever there are at least two.
    /// </summary>
    private int[] randomArea;
    private int currArea;
    private int fakeArea;

    private ResearchTouchArea touchArea;

    /// <summary>
    /// Seconds the cat stays out in each loop, read from the boss info for the current research
    /// level.
    /// </summary>
    private float hitTime;

    private ParticleSystemRenderer[] particleRenderer;

    private readonly Vector2 DEFAULT_TOUCH_SIZE = new Vector2(580f, 650f);
    private readonly Vector3 ORIGIN_CURATIN_POS = new Vector3(0f, 22.38f, 0f);


    protected override BossDatabase.BossInfo bossInfo {
        get { return bossDB.Opera; }
    }
    protected override bool useDefaultShadow {
        get { return false; }
    }
    private int particleSortingOrder {
        set {
            for (int i = 0; i < particleRenderer.Length; i++) {
                // Applied to every renderer collected from the particle system, including inactive
                // children.
                particleRenderer[i].GetComponent<ParticleSystemRenderer>().sortingOrder = value;
            }            
        }
    }

    protected override bool AppearUpdate() {
        mask.enabled = false;
        return base.AppearUpdate();
    }
    protected override void InitStatus(double defaultHP, float defaultResearchTime) {        
        base.InitStatus(defaultHP, defaultResearchTime);
        _dmgRatio = 1f;

        hitTime = (bossInfo as BossDatabase.HitInfo).hitTime[researchLevel];

        // The cat stays at quarter scale until research starts, when it is set to full scale.
        child.transform.localScale = Vector3.one * 0.25f;
        mask.enabled = true;

        animationState = AnimationState.Ready;
    }
    protected override void ActivateResearchTool(bool useDefaultTouchArea, int activeTouchCount) {
        base.ActivateResearchTool(true, 1);
        touchArea = ResearchTool.inst.GetTouch(1);
        touchArea.rectTransform.anchoredPosition = new Vector2(0f, 0f);
        touchArea.rectTransform.sizeDelta = DEFAULT_TOUCH_SIZE;

        AreaManager.inst.topography[1].SetActive(true);
        curtain = AreaManager.inst.topography[1].transform.Find("Curtain");
        topographyList = AreaManager.inst.topography[1].GetComponentsInChildren<BossMap>();
        opening = false;

        randomArea = new int[topographyList.Length];
        for (int i = 0; i < topographyList.Length; i++) {
            randomArea[i] = i;
        }

        // At first only the curtain child of the stage is shown; StageOpen reveals the rest once
        // the curtain is down.
        for (int i = 0; i < AreaManager.inst.topography[1].transform.childCount; i++) {
            Transform child = AreaManager.inst.topography[1].transform.GetChild(i);
            child.gameObject.SetActive(curtain == child);
        }
        curtain.localPosition = ORIGIN_CURATIN_POS;

        particleRenderer = particle.GetComponentsInChildren<ParticleSystemRenderer>(true);
    }

    protected override bool ResearchUpdate() {
        bool ret = base.ResearchUpdate();
        if (ret) {
            // When the base update returns true, the movement and scale coroutines stop, the boss
            // slides two units right over the entry time, and the stage-opening sequence begins.
            StopCoroutine(moveUpdate);
            StopCoroutine(scaleUpdate);

            Vector3 entryPos = transform.position;
            entryPos.x += 2f;
            TweenSlerpPosition(entryPos, researchEntryTime);

            spriteChanger.gameObject.SetActive(false);
            child.transform.localScale = Vector3.one;

            StartCoroutine(StageOpen());
        }

        if (!opening)
            return ret;

        animationElapsedTime += TimeManager.inst.deltaTime;
        if (animationState == AnimationState.Ready) {
            if (elapsedTime >= researchEntryTime) {
                // Zero-duration tweens snap the boss to the main camera and full scale on every
                // frame of this state.
                TweenSlerpPosition(Camera.main.transform.position, 0f);
                TweenScale(1f, 0f);
            }
            // Entry waits until elapsedTime is half a second past the entry time.
            if (elapsedTime >= researchEntryTime + 0.5f) {
                animationState = AnimationState.Entry;
                child.sortingLayerName = "Upper";
            }
        }

        if (animationState == AnimationState.Entry) {
            ShuffleArea();
            currArea = randomArea[0];
            fakeArea = randomArea[1];
            transform.position = topographyList[currArea].transform.position;
            // The cat starts offset 2.3 units left and 1 down from the area, with a sorting order
            // one below that area's first curtain, so it is drawn behind it.
            child.transform.position = topographyList[currArea].transform.position + Vector3.left * 2.3f + Vector3.down;
            child.sortingOrder = topographyList[currArea].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder - 1;

            for (int i = 0; i < 2; i++) {
                currCurtain[i] = topographyList[currArea].transform.GetChild(i).GetComponent<SpriteChanger>();
                fakeCurtain[i] = topographyList[fakeArea].transform.GetChild(i).GetComponent<SpriteChanger>();
            }

            // Both areas open their curtains, but the cat appears only in currArea.
            StartCoroutine(OpenCurtain(currCurtain[0], currCurtain[1], true));
            StartCoroutine(OpenCurtain(fakeCurtain[0], fakeCurtain[1], true));

            StartCoroutine(AppearCat(child.transform, true));
            // Touches count only from here until the MoveUp branch turns them off at hitTime.
            touchArea.image.raycastTarget = true;

            animationState = AnimationState.MoveUp;
        } else if (animationState == AnimationState.MoveUp) {
            // The retreat and the curtain closing start together, and the closing first waits 0.5
            // seconds.
            if (animationElapsedTime > hitTime) {
                StartCoroutine(AppearCat(child.transform, false));
                StartCoroutine(OpenCurtain(currCurtain[0], currCurtain[1], false));
                StartCoroutine(OpenCurtain(fakeCurtain[0], fakeCurtain[1], false));

                touchArea.image.raycastTarget = false;

                animationState = AnimationState.End;
                animationElapsedTime = 0f;
            }
        } else if (animationState == AnimationState.End) {
            // End lasts two seconds, after which Entry picks new areas on the next update.
            if (animationElapsedTime > 2f) {
                animationState = AnimationState.Entry;
                animationElapsedTime = 0f;
            }
        }

        // The touch area sits 3 units above the cat's pivot.
        touchArea.rectTransform.position = GameUtils.WorldToUIPosition(child.transform.position + Vector3.up * 3f, ResearchTool.inst.rectTransform, MeowCamera.cam);
        return ret;
    }

    public override bool TouchCat(int touchAreaIndex) {
        _dmgRatio = touchAreaIndex == 1 ? 1f : _noHitDmgRatio;
        _isDefaultTouchAnimated = touchAreaIndex == 1 ? true : false;
        bool ret = base.TouchCat(touchAreaIndex);

        return ret;
    }

    protected override bool ResearchSuccessUpdate() {
            // Both result paths turn off the mask, set every curtain back to frame 0 and hide the
            // stage before the base update runs.
            mask.enabled = false;
            ResetUpdate();
        return base.ResearchSuccessUpdate();
    }

    protected override bool ResearchFailUpdate() {
        mask.enabled = false;
        ResetUpdate();
        return base.ResearchFailUpdate();
    }

    private void ShuffleArea() {
        // Thirty random swaps of two indices; a swap keeps randomArea a permutation even when both
        // picks match.
        for (int i = 0; i < 30; i++) {
            int index1 = Random.Range(0, topographyList.Length);
            int index2 = Random.Range(0, topographyList.Length);

            int temp = randomArea[index1];
            randomArea[index1] = randomArea[index2];
            randomArea[index2] = temp;
        }
    }
    private void ResetUpdate() {
        for (int i = 0; i < topographyList.Length; i++) {
            topographyList[i].transform.GetChild(0).GetComponent<SpriteChanger>().Change(0);
            topographyList[i].transform.GetChild(1).GetComponent<SpriteChanger>().Change(0);
        }
        AreaManager.inst.topography[1].SetActive(false);
    }

    /// <summary>
    /// Slides the cat out (left true) or back (left false) after a 0.2-second wait. accumTime grows
    /// five times faster than deltaTime, so with the default of 8 the way out takes about 1.6
    /// seconds. On the way back time is halved to 4, so it takes about 0.8 seconds. Lerping from
    /// the current position with a rising factor eases the motion out and lands exactly on the
    /// target once t reaches 1.
    /// </summary>
    IEnumerator AppearCat(Transform tr, bool left, float time = 8f) {
        float accumTime = 0f;
        float t = 0f;

        if (!left)
            time /= 2f;

        // Net movement is 2.5 right and 0.44 up on the way out, and 2.5 left and 1.56 down on the
        // way back. The gap does not build up, because Entry re-places the cat each loop.
        Vector3 target = left ? tr.position + Vector3.right * MOVE_CAT_RANGE + Vector3.up : tr.position + Vector3.left * MOVE_CAT_RANGE + Vector3.down;
        target += new Vector3(0f, -0.56f, 0f); 

        if (!left)
            child.sortingOrder = topographyList[currArea].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder - 2;

        yield return new WaitForSeconds(0.2f);
        // played starts true on the way back, so the sorting change and the particles run only on
        // the way out.
        bool played = left ? false : true;

        if (left)
            SoundManager.inst.Play2DSE("Sound/Ta-Da - Piano", string.Empty, null, false, false, 0.5f);

        while (true) {
            yield return null;
            accumTime += TimeManager.inst.deltaTime * 5f;
            t = accumTime / time;

            tr.position = Vector3.Lerp(tr.position, target, t);

            // child 등장시 sorting 바꿈
            if (!played)
            if ((tr.position - target).sqrMagnitude < 0.1f && left) {
                // Once within about 0.32 units of the target (squared distance 0.1), the cat moves
                // above the curtain and the particles go just under the cat; the particles play
                // once.
                child.sortingOrder = topographyList[currArea].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder + 2;
                particleSortingOrder = child.sortingOrder - 1;

                particle.Play();
                played = true;
            }

            if (t >= 1f)
                break;
        }
    }

    /// <summary>
    /// Sets the elapsed-time scale to zero and elapsedTime to the entry time for the whole scene.
    /// The curtain moves from ORIGIN_CURATIN_POS to the local origin over one second of game delta
    /// time, then every stage child is shown. After 0.2 seconds the curtain moves back up, and
    /// another 0.2 seconds later time resumes, opening is set and the curtain is hidden.
    /// </summary>
    IEnumerator StageOpen() {
        float moveTime = 1f;
        float deltaTime = 0f;

        _elapsedTimeScale = 0f;        
        elapsedTime = researchEntryTime;        
        while (deltaTime < moveTime) {
            curtain.localPosition = Vector3.Lerp(ORIGIN_CURATIN_POS, Vector3.zero, deltaTime / moveTime);
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
        }
        // The loop ends with a factor below 1, so the final position is set explicitly after each
        // move.
        curtain.localPosition = Vector3.zero;

        for (int i = 0; i < AreaManager.inst.topography[1].transform.childCount; i++) {
            Transform child = AreaManager.inst.topography[1].transform.GetChild(i);
            child.gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(0.2f);

        deltaTime = 0f;
        while (deltaTime < moveTime) {
            curtain.localPosition = Vector3.Lerp(Vector3.zero, ORIGIN_CURATIN_POS, deltaTime / moveTime);
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
        }
        curtain.localPosition = ORIGIN_CURATIN_POS;

        yield return new WaitForSeconds(0.2f);        

        _elapsedTimeScale = 1f;
        opening = true;
        curtain.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opening steps through frames 0 to 7, one per rendered frame. Closing waits half a second,
    /// then steps from 7 back to 0, ending on the same frame ResetUpdate sets.
    /// </summary>
    IEnumerator OpenCurtain(SpriteChanger curtainLeft, SpriteChanger curtainRight, bool open) {
        if (open) {
            for (int i = 0; i < 8; i++) {
                yield return null;
                curtainLeft.Change(i);
                curtainRight.Change(i);
            }
        } else {
            yield return new WaitForSeconds(0.5f);

            for (int i = 7; i >= 0; i--) {
                yield return null;
                curtainLeft.Change(i);
                curtainRight.Change(i);
            }
        }
    }

}
