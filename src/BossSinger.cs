/*
 * Runs a rhythm minigame for a boss research phase as a per-frame state machine that goes Init,
 * then Sing, Note and Fever, and then back to Sing. In Sing the boss pulses rhythm sprites at each
 * note time of the chosen pattern. In Note the same notes slide across the screen, and touches
 * near the timing object grade each note Good or Bad. Each Good fills the fever gauge, and Fever
 * then lasts FEVER_TIME times the filled fraction, with every touch succeeding. ResearchUpdate
 * drives the states, TouchCat grades touches and sets the damage ratio before the base class
 * handles them, and the success and fail updates hand the slider back and hide the timing objects.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BossSinger : AreaCat {
    /// <summary>
    /// Seconds a note takes to slide from timingStartPos to timingDestPos during the Note phase.
    /// </summary>
    const float TIMING_MOVE_TIME = 2f;
    /// <summary>
    /// Used for two limits: how far ahead of the timing object a touch can reach a note, and how
    /// far past it an untouched note counts as missed.
    /// </summary>
    const float CHECK_RANGE = 2f;
    /// <summary>
    /// Lowest touch score that counts as Good. The score is 1 - |dx| / CHECK_RANGE, so a note
    /// within 1 unit of the timing object is Good.
    /// </summary>
    const float ACCURACY = 0.5f;
    const float FEVER_TIME = 5f;
    const float MIN_SCALE = 0.3f;

    [SerializeField]
    GameObject rhythmRoot;
    [SerializeField]
    SpriteChanger timingObject;

    [SerializeField]
    GameObject timingLine;

    [SerializeField]
    TextMesh text;

    [SerializeField]
    Transform noteRoot;

    [SerializeField]
    Slider slider;

    [SerializeField]
    Pattern[] level1Pattern;

    [SerializeField]
    Pattern[] level2Pattern;

    [SerializeField]
    Pattern[] level3Pattern;

    [SerializeField]
    SpriteRenderer guitar;

    [SerializeField]
    SpriteRenderer mike;

    [SerializeField]
    SpriteChanger arm;

    [SerializeField]
    SpriteChanger body2;

    [SerializeField]
    SpriteChanger head;

    [SerializeField]
    SpriteChanger mouth;

    int useableIndex;

    /// <summary>
    /// Notes and timing circles are matched to pattern notes by index, so a pattern must not hold
    /// more notes than noteRoot or timingObject has children.
    /// </summary>
    SpriteRenderer[] notes;
    SpriteRenderer[] timingCircles;
    Pattern selectPattern;

    /// <summary>
    /// True from ActiveTiming until InacticeTiming. While it is true, the Sing phase does not pick
    /// a new pattern.
    /// </summary>
    bool activeTiming = false;
    /// <summary>
    /// Counts the notes already pulsed in the current Sing phase, and picks the rhythm slot by
    /// cycling through the slots.
    /// </summary>
    int singIndex = 0;
    public int patternIndex = 0;

    /// <summary>
    /// Remaining fever seconds. TouchCat treats any positive value as an automatic success.
    /// </summary>
    float feverDeltaTime = 0;
    int totalFeverGauge;
    int currFeverGauge;

    /// <summary>
    /// Seconds since the current phase began. Note timings are compared against it, and it is reset
    /// on each phase change.
    /// </summary>
    float deltaTime = 0;
    Vector3 timingStartPos;
    Vector3 timingDestPos;
    State aniState = State.Init;
    SpriteRenderer[] rhythm;
    SpriteRenderer[] rhythmText;
    /// <summary>
    /// The colour and scale each rhythm sprite is animated toward in ResearchUpdate.
    /// </summary>
    Color[] targetColor;
    Vector3[] targetScale;

    protected override BossDatabase.BossInfo bossInfo { get { return IDatabase<BossDatabase>.inst.Singer; } }

    protected override void Awake() {
        base.Awake();
        notes = new SpriteRenderer[noteRoot.childCount];
        for (int i = 0; i < noteRoot.childCount; i++)
            notes[i] = noteRoot.GetChild(i).GetComponent<SpriteRenderer>();

        timingCircles = new SpriteRenderer[timingObject.transform.childCount];
        for (int i = 0; i < timingObject.transform.childCount; i++)
            timingCircles[i] = timingObject.transform.GetChild(i).GetComponent<SpriteRenderer>();

        rhythm = new SpriteRenderer[rhythmRoot.transform.childCount];
        rhythmText = new SpriteRenderer[rhythmRoot.transform.childCount];
        for (int i = 0; i < rhythm.Length; i++) {
            rhythm[i] = rhythmRoot.transform.GetChild(i).GetComponent<SpriteRenderer>();
            rhythmText[i] = rhythm[i].transform.GetChild(0).GetComponent<SpriteRenderer>();
        }

        targetColor = new Color[rhythm.Length];
        targetScale = new Vector3[rhythm.Length];
        for (int i = 0; i < rhythm.Length; i++) {
            // Every rhythm sprite and its text child start fully transparent, with a target scale
            // of 0.5.
            targetColor[i] = new Color(1f, 1f, 1f, 0f);
            targetScale[i] = new Vector3(0.5f, 0.5f, 0.5f);
            rhythm[i].color = targetColor[i];
            rhythmText[i].color = targetColor[i];
        }
    }

    protected override void ActivateResearchTool(bool useDefaultTouchArea, int activeTouchCount) {
        base.ActivateResearchTool(useDefaultTouchArea, activeTouchCount);
        // The start x is the negated left viewport edge plus 3, and the destination mirrors it, so
        // notes slide right to left. With the left edge at -5, the note starts at x 8 and ends at
        // x -8.
        timingStartPos = new Vector3(-(MeowCamera.cam.ViewportToWorldPoint(Vector3.zero).x - 3f), -5f, 0);
        timingDestPos = timingStartPos;
        timingDestPos.x = -timingDestPos.x;

        // The slider sits under the research tool's UI rect while the minigame runs. The success
        // and fail updates move it back under this object.
        slider.transform.SetParent(ResearchTool.inst.rectTransform, false);
        slider.transform.localScale = Vector3.one;
        slider.value = 0;
    }

    public override bool TouchCat(int touchAreaIndex) {
        bool isSuccess = false;
        // A touch during Sing always fails and a touch during fever always succeeds. Otherwise a
        // touch is graded only while notes are active.
        if (aniState == State.Sing)
            isSuccess = false;

        else if (feverDeltaTime > 0)
            isSuccess = true;
        else if (activeTiming) {
            var pos = timingObject.transform.localPosition;
            float minMinus = 999f;
            int index = -1;
            // Notes are scanned in index order. Because minMinus starts at 999, the break fires on
            // the first active note within the window, so a later, closer note is never
            // considered.
            for (int i = 0; i < selectPattern.noteInfo.Length; i++) {
                if (!notes[i].gameObject.activeInHierarchy)
                    continue;
                var posNote = notes[i].transform.localPosition;
                if (pos.x - 1f < posNote.x && posNote.x <= pos.x + CHECK_RANGE) {
                    // A note 0.4 ahead scores 0.8 and counts as Good, while a note 1.5 ahead
                    // scores 0.25 and counts as Bad.
                    float minDistance = 1f - (Mathf.Abs(posNote.x - pos.x) / CHECK_RANGE);

                    if (minMinus > minDistance) {
                        minMinus = minDistance;
                        index = i;
                        break;
                    }
                }
            }

            // Either grade removes the note, so a note can be touched only once. A touch with no
            // note in the window shows no text but still counts as a miss.
            if (index != -1) {
                if (minMinus < ACCURACY) {
                    isSuccess = false;
                    text.text = "Bad";
                    RemoveNote(index);
                } else {
                    SetFeverGauge(currFeverGauge + 1);
                    text.text = "Good";
                    isSuccess = true;
                    RemoveNote(index);
                }
            }

            if (isSuccess) {
                var p = ObjectPoolManager.inst.GetObjectComponent<ParticleSystem>("StarEffect2");
                p.transform.position = timingObject.transform.position;
                p.Play();
            }
        }

        // A success gives full damage and the default touch animation. Any failure uses the no-hit
        // ratio.
        _dmgRatio = isSuccess ? 1f : _noHitDmgRatio;
        _isDefaultTouchAnimated = isSuccess;

        return base.TouchCat(touchAreaIndex);
    }

    protected override bool ResearchUpdate() {
        var isFinish = base.ResearchUpdate();
        // When the base update returns true, the guitar and mike appear and the body sprites move
        // to the Upper sorting layer, five orders higher.
        if (isFinish) {
            guitar.gameObject.SetActive(true);
            mike.gameObject.SetActive(true);
            guitar.sortingLayerName = "Upper";
            mike.sortingLayerName = "Upper";
            arm.spriteRenderer.sortingOrder += 5;
            arm.spriteRenderer.sortingLayerName = "Upper";
            body2.spriteRenderer.sortingOrder += 5;
            body2.spriteRenderer.sortingLayerName = "Upper";
            head.spriteRenderer.sortingOrder += 5;
            head.spriteRenderer.sortingLayerName = "Upper";
            mouth.spriteRenderer.sortingOrder += 5;
            mouth.spriteRenderer.sortingLayerName = "Upper";
        }
        // None of the minigame runs until the entry time has passed.
        if (elapsedTime < researchEntryTime)
            return isFinish;

        deltaTime += TimeManager.inst.deltaTime;

        for (int i = 0; i < rhythm.Length; i++) {
            // A pulse fades only once its scale passes 45% of its target. Alpha starts at 2, so
            // the first fade step clamps it to 1, and it then empties over about half a second.
            if (targetColor[i].a > 0) {
                if (rhythm[i].transform.localScale.x > targetScale[i].x * 0.45f) {
                    targetColor[i].a = Mathf.Clamp01(targetColor[i].a - TimeManager.inst.deltaTime * 2f);
                }
            }
            rhythm[i].color = targetColor[i];
            rhythmText[i].color = targetColor[i];
            // The scale eases toward its target by a factor of 20 times the frame time.
            rhythm[i].transform.localScale = Vector3.Lerp(rhythm[i].transform.localScale, targetScale[i], TimeManager.inst.deltaTime * 20f);
        }

        if (aniState == State.Fever) {
            // The slider shows the fever fraction still left. When fever runs out, the gauge is
            // cleared and a new Sing round starts. With no Good notes, feverDeltaTime starts at 0
            // and fever ends on the first frame.
            if (feverDeltaTime >= 0) {
                feverDeltaTime -= TimeManager.inst.deltaTime;
                slider.value = feverDeltaTime / FEVER_TIME;
                if (feverDeltaTime <= 0) {
                    SetFeverGauge(0);
                    deltaTime = 0;
                    aniState = State.Sing;
                }
            }
        } else if (aniState == State.Sing) {
            // ActiveTiming runs once per round here. It picks the pattern and resets singIndex.
            if (!activeTiming) {
                ActiveTiming();
            }

            // Each note whose time has passed starts a pulse in the next rhythm slot. Its target
            // scale is MIN_SCALE when banbak is set.
            for (int i = singIndex; i < selectPattern.noteInfo.Length; i++) {
                if (selectPattern.noteInfo[i].timming < deltaTime) {
                    int index = singIndex % rhythm.Length;
                    targetColor[index].a = 2f;
                    rhythm[index].transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
                    targetScale[index] = selectPattern.noteInfo[i].banbak ? new Vector3(MIN_SCALE, MIN_SCALE, MIN_SCALE) : new Vector3(0.5f, 0.5f, 0.5f);
                    ++singIndex;
                }
            }

            // Once all notes have pulsed, the clock restarts so the Note phase replays the same
            // timings from zero.
            if (singIndex >= selectPattern.noteInfo.Length) {
                deltaTime = 0;
                aniState = State.Note;
            }
        } else if (aniState == State.Note) {
            var pos = timingObject.transform.localPosition;
            for (int i = 0; i < selectPattern.noteInfo.Length; i++) {
                // time is the number of seconds since this note started moving. time2 trails it by
                // one second and drives the note's circle.
                var time = deltaTime - selectPattern.noteInfo[i].timming;
                var time2 = time - 1f;

                // The circle shrinks from full size to MIN_SCALE over TIMING_MOVE_TIME / 3.4,
                // about 0.59 seconds, and fades out over one second. Both start one second after
                // the note.
                timingCircles[i].transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(MIN_SCALE, MIN_SCALE, MIN_SCALE), (time2 * 3.4f)/ TIMING_MOVE_TIME);
                timingCircles[i].color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, time2));

                if (!notes[i].gameObject.activeInHierarchy)
                    continue;
                var timingPos = Vector3.Lerp(timingStartPos, timingDestPos, (time) / TIMING_MOVE_TIME);
                // A note that slides more than CHECK_RANGE past the timing object without a touch
                // is graded Bad and removed.
                if (timingPos.x < pos.x - CHECK_RANGE) {
                    text.text = "Bad";
                    RemoveNote(i);
                } else {
                    notes[i].transform.localPosition = timingPos;
                    // Notes stay hidden until their start time, and circles stay hidden until one
                    // second after that.
                    notes[i].enabled = time > 0;
                    timingCircles[i].enabled = time2 > 0;
                }
            }

            // Subtracting -TIMING_MOVE_TIME - 0.1 adds 2.1 seconds. For example, with the array's
            // last timing at 3, fever starts once deltaTime passes 5.1. With 3 Good notes out of
            // 4, fever lasts 3.75 seconds.
            if (selectPattern.noteInfo[selectPattern.noteInfo.Length - 1].timming - (-TIMING_MOVE_TIME - 0.1f) < deltaTime) {
                deltaTime = 0;
                aniState = State.Fever;
                text.text = string.Empty;
                feverDeltaTime = FEVER_TIME * slider.value;
                InacticeTiming();
            }
        } else if (aniState == State.Init) {
            // Init leaves on its first frame, so the animation coroutine starts only once.
            InitUI();
            StartCoroutine(UpdateAnimation());
        }

        return isFinish;
    }

    protected override bool ResearchSuccessUpdate() {
        var isFinish = base.ResearchSuccessUpdate();
        if (isFinish) {
            // Puts the slider back under this object, hides the timing objects and removes any
            // notes still out.
            slider.transform.SetParent(transform, false);
            timingObject.gameObject.SetActive(false);
            timingLine.SetActive(false);
            InacticeTiming();
        }
        return isFinish;
    }

    protected override bool ResearchFailUpdate() {
        var isFinish = base.ResearchFailUpdate();
        if (isFinish) {
            slider.transform.SetParent(transform, false);
            timingObject.gameObject.SetActive(false);
            timingLine.SetActive(false);
            InacticeTiming();
        }
        return isFinish;
    }

    private void InitUI() {
        // Moves straight to Sing and places the slider 2 units below the timing object's position
        // in UI space.
        aniState = State.Sing;
        // SetSlider
        (slider.transform as RectTransform).position = GameUtils.WorldToUIPosition(timingObject.transform.position, ResearchTool.inst.rectTransform, MeowCamera.cam) + new Vector3(0, -2f);
    }

    void ActiveTiming() {
        activeTiming = true;
        singIndex = 0;
        text.text = string.Empty;
        timingObject.gameObject.SetActive(true);
        timingLine.gameObject.SetActive(true);
        slider.gameObject.SetActive(true);

        // Levels 0 and 1 each have their own pattern list, and every higher level uses the third.
        // Taking patternIndex modulo the list length cycles through the patterns round by round.
        switch (researchLevel) {
            case 0:
                selectPattern = level1Pattern[patternIndex % level1Pattern.Length];
                break;
            case 1:
                selectPattern = level2Pattern[patternIndex % level2Pattern.Length];
                break;
            default:
                selectPattern = level3Pattern[patternIndex % level3Pattern.Length];
                break;
        }

        ++patternIndex;
        // The gauge maximum equals the note count, so the slider reaches 1 only when every note is
        // Good.
        totalFeverGauge = selectPattern.noteInfo.Length;

        // Notes are activated, but their renderers stay off until the Note phase reaches each
        // start time.
        for (int i = 0; i < selectPattern.noteInfo.Length; i++) {
            notes[i].enabled = false;
            notes[i].gameObject.SetActive(true);

            timingCircles[i].enabled = false;
            timingCircles[i].gameObject.SetActive(true);
        }
    }

    void InacticeTiming() {
        activeTiming = false;
        deltaTime = 0;
        text.text = string.Empty;
        // noteInfo is null until a pattern has been chosen, because Pattern is a struct.
        if (selectPattern.noteInfo != null) {
            for (int i = 0; i < selectPattern.noteInfo.Length; i++)
                RemoveNote(i);
        }
    }

    void RemoveNote(int index) {
        // Parks the note at x 1000 and deactivates it along with its circle. TouchCat and the Note
        // phase both skip inactive notes.
        notes[index].transform.localPosition = new Vector3(1000f, 0f, 0f);
        notes[index].gameObject.SetActive(false);
        timingCircles[index].gameObject.SetActive(false);
    }

    void SetFeverGauge(int value) {
        currFeverGauge = value;
        // For example, a value of 3 out of 4 notes sets the slider to 0.75.
        slider.value = (float)value / totalFeverGauge;
    }

    /// <summary>
    /// Loops forever through 24 frames of head, arm, body and mouth sprites, one frame every 0.2
    /// seconds, for a 4.8-second cycle.
    /// </summary>
    IEnumerator UpdateAnimation() {
        float time = 0.2f;
        while (true) {
            head.Change(5);
            mouth.Change(-1);
            arm.Change(0);
            yield return new WaitForSeconds(time);
            head.Change(4);
            arm.Change(1);
            yield return new WaitForSeconds(time);
            head.Change(3);
            arm.Change(2);
            body2.Change(0);
            yield return new WaitForSeconds(time);
            head.Change(4);
            arm.Change(1);
            body2.Change(1);
            yield return new WaitForSeconds(time);
            head.Change(5);
            arm.Change(0);
            yield return new WaitForSeconds(time);
            head.Change(5);
            arm.Change(1);
            body2.Change(0);
            yield return new WaitForSeconds(time);
            head.Change(4);
            arm.Change(2);
            yield return new WaitForSeconds(time);
            head.Change(3);
            arm.Change(1);
            body2.Change(1);
            yield return new WaitForSeconds(time);
            head.Change(4);
            arm.Change(0);
            yield return new WaitForSeconds(time);
            head.Change(5);
            arm.Change(1);
            body2.Change(0);
            yield return new WaitForSeconds(time);
            head.Change(2);
            arm.Change(2);
            yield return new WaitForSeconds(time);
            head.Change(1);
            arm.Change(1);
            yield return new WaitForSeconds(time);
            head.Change(0);
            mouth.Change(2);
            arm.Change(0);
            yield return new WaitForSeconds(time);
            mouth.Change(1);
            arm.Change(1);
            yield return new WaitForSeconds(time);
            mouth.Change(0);
            arm.Change(2);
            yield return new WaitForSeconds(time);
            mouth.Change(1);
            arm.Change(1);
            yield return new WaitForSeconds(time);
            mouth.Change(2);
            arm.Change(0);
            yield return new WaitForSeconds(time);
            mouth.Change(1);
            arm.Change(1);
            yield return new WaitForSeconds(time);
            mouth.Change(0);
            arm.Change(2);
            yield return new WaitForSeconds(time);
            mouth.Change(1);
            arm.Change(1);
            yield return new WaitForSeconds(time);
            mouth.Change(2);
            arm.Change(0);
            yield return new WaitForSeconds(time);
            head.Change(0);
            arm.Change(1);
            yield return new WaitForSeconds(time);
            head.Change(1);
            arm.Change(2);
            mouth.Change(-1);
            yield return new WaitForSeconds(time);
            head.Change(2);
            arm.Change(1);
            yield return new WaitForSeconds(time);
        }
    }

    [System.Serializable]
    public struct Pattern {
        [System.Serializable]
        public struct Note {
            /// <summary>
            /// Seconds after the phase start at which the note pulses in Sing. The same value is
            /// the offset at which the note starts sliding in Note.
            /// </summary>
            public float timming;
            /// <summary>
            /// When set, the Sing pulse grows only to MIN_SCALE instead of 0.5.
            /// </summary>
            public bool banbak;
        }

        public Note[] noteInfo;
    }

    public enum State {
        Init,
        Sing,
        Note,
        Fever
    }
}
