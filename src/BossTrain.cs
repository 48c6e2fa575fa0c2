/*
 * Drives a boss encounter in which a train runs along a series of straight tracks, repeating a
 * rail-in, train-run, rail-out cycle once the research entry finishes. ResearchUpdate steps
 * through a small state machine (Init, Open, Moving, Close) timed by stateDeltaTime. SetAniState
 * resets that timer and stateInitialized, so each state's first frame can do its own setup. Track
 * points come from patterns, offset by the camera position captured when the research tool
 * activates, and after each Close the next pattern is taken, wrapping to the first. A single touch
 * area follows the train, and a train sound started in Open is stopped in Close and in EndUpdate.
 */
using System;
using UnityEngine;

public class BossTrain : AreaCat {
    [Serializable]
    public struct Pattern {
        public Vector2 startPos;
        public Vector2 endPos;
    }
    /// <summary>
    /// Init does one-time setup; Open slides the rail in while the train is parked far away; Moving
    /// runs the train; Close slides the rail out.
    /// </summary>
    private enum State {
        Init, Open, Moving, Close,
    }
    /// <summary>
    /// Open and Close each end at RAIL_TIME * 1.5 (0.3 s), so the rail holds still at its target
    /// for the last 0.1 s.
    /// </summary>
    private const float RAIL_TIME = 0.2f;

    private BossDatabase.TrainInfo detailInfo;
    [SerializeField] private SpriteRenderer rail;
    /// <summary>
    /// Used in order through patternIndex; selectPattern indexes it directly, so it needs at least
    /// one entry.
    /// </summary>
    [SerializeField] private Pattern[] patterns;
    [SerializeField] private Transform train;
    [SerializeField] private Transform[] wheels;
    /// <summary>
    /// Exactly one of these is activated on each entry into Moving, chosen at random.
    /// </summary>
    [SerializeField] private GameObject[] cats;
    private ResearchTouchArea touchArea;
    private State aniState;
    private bool stateInitialized;
    private float stateDeltaTime;
    private int patternIndex;
    private Vector3 railOriginPos;
    private Vector3 railTargetPos;
    /// <summary>
    /// Camera position taken when the research tool activates; it is added to every track point, so
    /// tracks are placed relative to that view.
    /// </summary>
    private Vector3 railOffset;

    protected override BossDatabase.BossInfo bossInfo { get { return IDatabase<BossDatabase>.inst.Train; } }
    private readonly Vector2 DEFAULT_TOUCH_SIZE = new Vector2(935, 950);
    protected override bool isPlayResearchEntryAni { get { return false; } }
    private Pattern selectPattern { get { return patterns[patternIndex]; } }
    protected override bool useDefaultShadow { get { return false; } }
    protected override Vector3 appearOffset { get { return base.appearOffset + new Vector3(-1.25f, 0.5f, 0f); } }
    /// <summary>
    /// Seconds for one run from start to end, chosen by researchLevel.
    /// </summary>
    private float moveTime { get { return detailInfo.moveTime[researchLevel]; } }
    private SoundObject seObj { get; set; }

    protected override void InitStatus(double defaultHP, float defaultResearchTime) {
        base.InitStatus(defaultHP, defaultResearchTime);
        detailInfo = bossInfo as BossDatabase.TrainInfo;
        // Back to Init so the next research update runs the one-time setup branch.
        aniState = State.Init;
    }

    protected override void ActivateResearchTool(bool useDefaultTouchArea, int activeTouchCount) {
        // Always requests one touch area; it is parked far off-screen here, and the Moving state
        // then moves it onto the train.
        base.ActivateResearchTool(useDefaultTouchArea, 1);
        touchArea = ResearchTool.inst.GetTouch(1);
        touchArea.rectTransform.sizeDelta = DEFAULT_TOUCH_SIZE;
        touchArea.rectTransform.anchoredPosition = new Vector2(-100000, 0);
        // Detaching the rail keeps it in place while the boss's own transform is tweened; it is
        // reattached on research success or fail.
        rail.transform.SetParent(null, false);
        railOffset = MeowCamera.camPosition;
    }
    public override bool TouchCat(int touchAreaIndex) {
        // 1 : 기관사
        // 2, 3 : 객차
        if (aniState == State.Init) {
            return false;
        }
        // Index 1 gets full damage and the default touch animation; every other index uses
        // _noHitDmgRatio.
        _dmgRatio = touchAreaIndex == 1 ? 1f : _noHitDmgRatio;
        _isDefaultTouchAnimated = touchAreaIndex == 1;
        return base.TouchCat(touchAreaIndex);
    }

    protected override bool ResearchUpdate() {
        // researchEntry 와 관련된 작업
        bool r = base.ResearchUpdate();
        if (r) {
            // On the entry frame the boss body tweens toward a point left of the viewport while
            // the train sequence takes over the screen.
            TweenSlerpPosition(MeowCamera.cam.ViewportToWorldPoint(new Vector3(-0.5f, 0.8f, 0f)), researchEntryTime);
            TweenRotation(0, 0.5f);
        }
        // researchEntry 이 끝난 후의 Update
        if (researchEntryTime > elapsedTime) {
            return r;
        }

        // Accumulates the time since the last SetAniState; every state's timing reads this value.
        stateDeltaTime += TimeManager.inst.deltaTime;
        // 레일 나타나는 모션
        // 기차 투명상태로 이동중
        if (aniState == State.Open) {
            if (!stateInitialized) {
                stateInitialized = true;
                Vector3 railDir = (selectPattern.endPos - selectPattern.startPos).normalized;
                // The rail's resting spot is the midpoint of the track.
                railTargetPos = Vector3.Lerp(selectPattern.startPos, selectPattern.endPos, 0.5f) + railOffset;
                float angle = GameUtils.GetAngle(selectPattern.startPos, selectPattern.endPos);
                rail.transform.rotation = Quaternion.Euler(0f, 0f, angle);
                // Angles in [90, 270) flip the rail's Y scale so it is not drawn upside down; a
                // track pointing left (180) gets a scale of -1.
                rail.transform.localScale = new Vector3(1f, 90f <= angle && 270f > angle ? -1f : 1f, 1f);
                train.transform.rotation = Quaternion.Euler(0f, 0f, angle);

                // The rail starts 10 units behind startPos along the track and slides forward to
                // the midpoint.
                railOriginPos = (Vector3)selectPattern.startPos - (railDir * 10f) + railOffset;
                rail.transform.position = railOriginPos;
            }
            // After RAIL_TIME the ratio passes 1; Vector3.Lerp clamps it, so the rail stays at its
            // target.
            rail.transform.position = Vector3.Lerp(railOriginPos, railTargetPos, stateDeltaTime / RAIL_TIME);
            train.transform.position = new Vector3(-10000f, 0, 0);

            if (stateDeltaTime >= RAIL_TIME * 1.5f) {
                SetAniState(State.Moving);
                // With int arguments Random.Range excludes the upper bound, so every element of
                // cats can be chosen.
                int index = UnityEngine.Random.Range(0, cats.Length);
                for (int i = 0; i < cats.Length; i++) {
                    cats[i].SetActive(i == index);
                }
                // 사운드.
                if (seObj != null) {
                    seObj.StopAllCoroutines();
                    seObj.Stop();
                    seObj = null;
                }
                seObj = SoundManager.inst.Play2DSE("Sound/Train");
                // Starts silent; PingPongVolume then drives the volume over moveTime.
                seObj.localVol = 0;
                seObj.PingPongVolume(1, moveTime);
            }
        }
        // 레일 사라지는 모션
        else if (aniState == State.Close) {
            if (!stateInitialized) {
                stateInitialized = true;
                Vector2 railDir = (selectPattern.endPos - selectPattern.startPos).normalized;
                // Close starts from wherever the rail now is and slides to 10 units past endPos,
                // so it leaves in the direction the train went.
                railOriginPos = rail.transform.position;
                railTargetPos = (Vector3)((selectPattern.endPos) + (railDir * 10f)) + railOffset;
                // 사운드 정지.
                if (seObj != null) {
                    seObj.StopAllCoroutines();
                    seObj.Stop();
                    seObj = null;
                }
            }
            // The rail has had no parent since ActivateResearchTool, so its local position is its
            // world position here.
            rail.transform.localPosition = Vector3.Lerp(railOriginPos, railTargetPos, stateDeltaTime / RAIL_TIME);

            if (stateDeltaTime >= RAIL_TIME * 1.5f) {
                // Advances to the next track, wrapping to the first after the last.
                patternIndex++;
                if (patternIndex >= patterns.Length) {
                    patternIndex = 0;
                }
                SetAniState(State.Open);
            }
        }
        // 기차 이동
        else if (aniState == State.Moving) {
            Vector3 preTrainPos = train.transform.position;
            // The ratio clamps at 1, so the train waits at endPos for the extra 0.05 s before
            // Close begins.
            train.transform.position = Vector3.Lerp(selectPattern.startPos, selectPattern.endPos, stateDeltaTime / moveTime) + railOffset;
            // Moves the touch area to the train's position on screen so taps on the train
            // register.
            touchArea.rectTransform.position = GameUtils.WorldToUIPosition(train.transform.position, ResearchTool.inst.rectTransform, MeowCamera.cam);
            // 바퀴 굴리기
            float dist = ((train.position - preTrainPos) / TimeManager.inst.deltaTime).magnitude;
            float rotZ = dist / 0.7f;
            rotZ = wheels[0].localRotation.eulerAngles.z - rotZ;
            for (int i = 0; i < wheels.Length; i++) {
                wheels[i].localRotation = Quaternion.Euler(0, 0, rotZ);
            }

            if (stateDeltaTime >= moveTime + 0.05f) {
                SetAniState(State.Close);
            }
        }
        // Update 진입 초기.
        else {
            // First update after the entry: shrink the boss, hide its sprite, show the train and
            // rail, then start with Open.
            transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            spriteChanger.visible = false;
            train.gameObject.SetActive(true);
            rail.gameObject.SetActive(true);

            SetAniState(State.Open);
        }
        return r;
    }
    protected override bool ResearchSuccessUpdate() {
        bool r = base.ResearchSuccessUpdate();
        if (r) {
            // Reattaching the rail makes it follow the boss again during the closing animation.
            rail.transform.SetParent(transform);
        }
        return r;
    }
    protected override bool ResearchFailUpdate() {
        bool r = base.ResearchFailUpdate();
        if (r) {
            rail.transform.SetParent(transform);
        }
        return r;
    }
    protected override bool EndUpdate() {
        // Stops the train sound if it is still playing when the encounter ends.
        if (seObj != null) {
            seObj.StopAllCoroutines();
            seObj.Stop();
            seObj = null;
        }
        return base.EndUpdate();
    }
    /// <summary>
    /// Clearing stateInitialized and stateDeltaTime makes the new state's setup branch run once on
    /// the next update, with its timer starting at zero.
    /// </summary>
    private void SetAniState(State state) {
        aniState = state;
        stateInitialized = false;
        stateDeltaTime = 0;
    }
}
