/*
 * Runs a rhythm-game boss. During research it repeatedly picks a random note pattern for the
 * research level, shows the pattern as sung syllable bubbles, and then scrolls the same notes
 * toward a timing marker for the player to tap. The share of Good taps becomes a fever period in
 * which every touch hits. ResearchUpdate moves aniState from Init to Sing, Note and Fever and back
 * to Sing, using deltaTime as the clock of the current phase. TouchCat judges taps and feeds the
 * fever gauge shown on slider, and UpdateAnimation loops the drumming frames until success or
 * failure stops it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BossDancer : AreaCat
{
    public enum State
    {
        Init,
        Sing,
        Note,
        Fever
    }

    [System.Serializable]
    public struct Pattern
    {
        [System.Serializable]
        public struct Note
        {
            public string spriteName;
            public float timming;
            public bool banbak;
        }

        public Note[] noteInfo;
    }

    [SerializeField] GameObject rhythmRoot;
    [SerializeField] SpriteChanger timingObject;
    [SerializeField] GameObject timingLine;
    [SerializeField] TextMesh text;
    [SerializeField] Transform noteRoot;
    [SerializeField] Slider slider;
    [SerializeField] SpriteRenderer body2;
    [SerializeField] SpriteChanger stick, arm;
    [SerializeField] SpriteRenderer janggu;
    /// <summary>
    /// Pattern lists per research level. Note i uses notes[i] and timingCircles[i], so a pattern
    /// can hold no more notes than noteRoot and timingObject have children.
    /// </summary>
    [SerializeField] Pattern[] level1Pattern;
    [SerializeField] Pattern[] level2Pattern;
    [SerializeField] Pattern[] level3Pattern;

    /// <summary>
    /// Seconds a note takes to travel from timingStartPos to timingDestPos in Note.
    /// </summary>
    private const float TIMING_MOVE_TIME = 2;
    /// <summary>
    /// Distance behind the marker after which a note counts as missed.
    /// </summary>
    private const float CHECK_RANGE = 2;
    /// <summary>
    /// Minimum darken score for a Good; darken is 1 - |offset|/2, so offsets of up to 1 unit are
    /// Good.
    /// </summary>
    private const float ACCURACY = .5f;
    /// <summary>
    /// Length of a full fever, scaled by the gauge fraction.
    /// </summary>
    private const float FEVER_TIME = 5;
    private const float MIN_SCALE = .3f;
    /// <summary>
    /// Serves as the step of the drum animation, the starting scale of a new bubble, and the slack
    /// after the last note before Fever.
    /// </summary>
    private const float ANIMATION_TIME = .1f;

    protected override BossDatabase.BossInfo bossInfo
    {
        get
        {
            return IDatabase<BossDatabase>.inst.Dancer;
        }
    }

    private Sprite[] textSprites;
    private int useableIndex;

    private SpriteRenderer[] notes;
    private SpriteRenderer[] timingCircles;

    /// <summary>
    /// This is a default struct until the first ActiveTiming, so its noteInfo is null before then.
    /// </summary>
    private Pattern selectPattern;
    /// <summary>
    /// Set from ActiveTiming in Sing through the end of Note; TouchCat judges notes only while it
    /// is set.
    /// </summary>
    private bool activeTiming;
    private int singIndex;
    /// <summary>
    /// Seconds of fever left; while above zero, every touch is a hit.
    /// </summary>
    private float feverDeltaTime;

    /// <summary>
    /// The gauge maximum equals the note count, so a full gauge means every note was Good.
    /// </summary>
    private int totalFeverGauge;
    private int currFeverGauge;

    public string[] sprites = new string[0];

    /// <summary>
    /// Clock of the current phase, reset at each phase change.
    /// </summary>
    private float deltaTime;
    private Vector3 timingStartPos;
    private Vector3 timingDestPos;
    private State aniState;
    private Coroutine updateAnimation;

    private SpriteRenderer[] rhythm;
    private SpriteRenderer[] rhythmText;
    /// <summary>
    /// Per-bubble target colour and scale that ResearchUpdate eases each bubble toward.
    /// </summary>
    private Color[] targetColor;
    private Vector3[] targetScale;

    protected override void Awake()
    {
        base.Awake();
        // Collects renderers from each note child, each timing-circle child, and each rhythm
        // bubble with its first child as the syllable; all bubbles start transparent at half
        // scale.
        notes = new SpriteRenderer[noteRoot.childCount];
        for (int i = 0; i < noteRoot.childCount; i++)
        {
            notes[i] = noteRoot.GetChild(i).GetComponent<SpriteRenderer>();
        }
        timingCircles = new SpriteRenderer[timingObject.transform.childCount];
        for (int i = 0; i < timingObject.transform.childCount; i++)
        {
            timingCircles[i] = timingObject.transform.GetChild(i).GetComponent<SpriteRenderer>();
        }

        rhythm = new SpriteRenderer[rhythmRoot.transform.childCount];
        rhythmText = new SpriteRenderer[rhythmRoot.transform.childCount];
        for (int i = 0; i < rhythm.Length; i++)
        {
            rhythm[i] = rhythmRoot.transform.GetChild(i).GetComponent<SpriteRenderer>();
            rhythmText[i] = rhythm[i].transform.GetChild(0).GetComponent<SpriteRenderer>();
        }

        targetColor = new Color[rhythm.Length];
        targetScale = new Vector3[rhythm.Length];
        for (int i = 0; i < rhythm.Length; i++)
        {
            targetColor[i] = new Color(1, 1, 1, 0);
            targetScale[i] = new Vector3(0.5f, 0.5f, 0.5f);
            rhythm[i].color = targetColor[i];
            rhythmText[i].color = targetColor[i];
        }
    }

    protected override void ActivateResearchTool(bool useDefaultTouchArea, int activeTouchCount)
    {
        base.ActivateResearchTool(useDefaultTouchArea, activeTouchCount);

        // The start sits at the negated left viewport edge plus 3, and the destination mirrors it;
        // with the left edge at x -10, notes travel from 13 to -13.
        timingStartPos = new Vector3(-(MeowCamera.cam.ViewportToWorldPoint(Vector3.zero).x - 3f), -5f, 0f);
        timingDestPos = timingStartPos;
        timingDestPos.x = -timingDestPos.x;
        // The slider moves under the research tool's UI rect keeping its local values; success or
        // failure moves it back under this transform.
        slider.transform.SetParent(ResearchTool.inst.rectTransform, false);
        slider.transform.localScale = Vector3.one;
        slider.value = 0;

        var atlas = AtlasManager.GetLanguageAtlas();
        // Syllable sprites for the bubbles; Find matches them by sprite name.
        textSprites = new Sprite[] {
            atlas.Find("boss_dung"),
            atlas.Find("boss_gi"),
            atlas.Find("boss_duct"),
            atlas.Find("boss_kung")
        };
    }

    public override bool TouchCat(int touchAreaIndex)
    {
        bool isHit = false;

        // Order matters: taps during Sing never hit, any tap during fever hits, and only otherwise
        // is a note judged.
        if (aniState == BossDancer.State.Sing)
        {
            isHit = false;
        }
        else if (feverDeltaTime > 0)
        {
            isHit = true;
        }
        else if (activeTiming)
        {
            var timingObjPos = timingObject.transform.localPosition;
            var minDarken = 999f;
            var minDarkenIndex = -1;
            // Looks for an active note from 1 unit before to 2 units after the marker's x; since
            // minDarken starts at 999, the first such note is taken and the loop stops.
            for (int i = 0; i < selectPattern.noteInfo.Length; i++)
            {
                var notePos = notes[i].transform.localPosition;
                if (notes[i].gameObject.activeInHierarchy)
                {
                    if (timingObjPos.x - 1 < notePos.x && notePos.x <= timingObjPos.x + 2)
                    {
                        // Example: an offset of 0.6 gives darken 0.7, a Good; an offset of 1.5
                        // gives 0.25, a Bad. Either judgment removes the note, and a tap with no
                        // note in the window judges nothing.
                        var darken = 1 - Mathf.Abs(notePos.x - timingObjPos.x) / 2;
                        if (minDarken > darken)
                        {
                            minDarken = darken;
                            minDarkenIndex = i;
                            break;
                        }
                    }
                }
            }

            if (minDarkenIndex != -1)
            {
                if (minDarken < ACCURACY)
                {
                    isHit = false;
                    text.text = "Bad";
                    RemoveNote(minDarkenIndex);
                }
                else
                {
                    SetFeverGauge(currFeverGauge + 1);
                    text.text = "Good";
                    isHit = true;
                    RemoveNote(minDarkenIndex);
                }
            }

            if (isHit)
            {
                // A pooled star effect plays at the marker on each hit.
                var particle = ObjectPoolManager.inst.GetObjectComponent<ParticleSystem>("StarEffect2");
                particle.transform.position = timingObject.transform.position;
                particle.Play();
            }
        }

        // Hits deal full damage and play the default touch animation; misses use the no-hit ratio.
        _dmgRatio = isHit ? 1 : _noHitDmgRatio;
        _isDefaultTouchAnimated = isHit;

        return base.TouchCat(touchAreaIndex);
    }

    protected override bool ResearchUpdate()
    {

        bool result = base.ResearchUpdate();

        // When base reports true, the drumming body parts replace the default sprite and the drum
        // coroutine starts.
        if (result)
        {
            body2.gameObject.SetActive(true);
            arm.gameObject.SetActive(true);
            janggu.gameObject.SetActive(true);
            stick.gameObject.SetActive(true);

            spriteChanger.gameObject.SetActive(false);

            updateAnimation = StartCoroutine(UpdateAnimation());
        }

        if (elapsedTime < researchEntryTime)
        {
            return result;
        }

        deltaTime += TimeManager.inst.deltaTime;
        // Bubbles ease toward their target scale at rate 20 per second. Once a bubble passes 45%
        // of its target scale, its alpha falls 2 per second, so the alpha of 2 set in Sing keeps
        // it fully opaque for about half a second before it fades.
        for (int i = 0; i < rhythm.Length; i++)
        {
            if (targetColor[i].a > 0f)
            {
                if (rhythm[i].transform.localScale.x > targetScale[i].x*0.45f)
                {
                    targetColor[i].a = Mathf.Clamp01(targetColor[i].a - TimeManager.inst.deltaTime * 2f);
                }
            }

            rhythm[i].color = targetColor[i];
            rhythmText[i].color = targetColor[i];
            rhythm[i].transform.localScale = Vector3.Lerp(rhythm[i].transform.localScale, targetScale[i], TimeManager.inst.deltaTime * 20f);
        }

        if (aniState == State.Fever)
        {
            // The slider shows the fever fraction left. When the fever runs out, the gauge resets
            // and Sing starts over with a new pattern; a fever of 0 s returns to Sing on the next
            // update.
            if (feverDeltaTime >= 0)
            {
                feverDeltaTime -= TimeManager.inst.deltaTime;
                slider.value = feverDeltaTime / FEVER_TIME;
                if (feverDeltaTime <= 0)
                {
                    SetFeverGauge(0);
                    deltaTime = 0;
                    aniState = State.Sing;
                }
            }
        }
        else if (aniState == State.Sing)
        {
            // ActiveTiming runs once per Sing phase, picking the pattern and resetting singIndex.
            if (!activeTiming)
            {
                ActiveTiming();
            }

            // Reveals each note whose time has passed. The bubble slot is singIndex modulo the
            // bubble count, so bubbles are reused in turn. A new bubble starts at scale 0.1 with
            // alpha 2 and grows to 0.3 for banbak notes or 0.5 otherwise.
            for (int i = singIndex; i < selectPattern.noteInfo.Length; i++)
            {
                if (selectPattern.noteInfo[i].timming < deltaTime)
                {
                    var frame = (singIndex % rhythm.Length);
                    targetColor[frame].a = 2;
                    rhythm[frame].transform.localScale = new Vector3(ANIMATION_TIME, ANIMATION_TIME, ANIMATION_TIME);
                    targetScale[frame] = selectPattern.noteInfo[i].banbak ? new Vector3(MIN_SCALE, MIN_SCALE, MIN_SCALE) : new Vector3(0.5f, 0.5f, 0.5f);
                    singIndex++;
                    rhythmText[frame].sprite = Find(selectPattern.noteInfo[i].spriteName);
                }
            }

            // After every note has been sung, the same timings replay in Note from a fresh clock.
            if (singIndex >= selectPattern.noteInfo.Length)
            {
                deltaTime = 0;
                aniState = State.Note;
            }
        }
        else if (aniState == State.Note)
        {
            var timingObjPos = timingObject.transform.localPosition;
            for (int i = 0; i < selectPattern.noteInfo.Length; i++)
            {
                // noteTime counts from the note's own timing; the circle's clock runs one second
                // behind it.
                var noteTime = deltaTime - selectPattern.noteInfo[i].timming;
                var angleTime = noteTime - 1;
                // The circle shrinks from 1 to MIN_SCALE over about 0.59 s (Lerp clamps t =
                // angleTime*1.7) and fades out over 1 s; it shows only once angleTime is positive.
                timingCircles[i].transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(MIN_SCALE, MIN_SCALE, MIN_SCALE), angleTime * 3.4f / 2);
                timingCircles[i].color = new Color(1, 1, 1, Mathf.Lerp(1, 0, angleTime));
                if (notes[i].gameObject.activeInHierarchy)
                {
                    // The note moves from start to destination over TIMING_MOVE_TIME and stays
                    // hidden until its time comes; more than CHECK_RANGE behind the marker, it is
                    // judged Bad and removed.
                    var startPos = Vector3.Lerp(timingStartPos, timingDestPos, noteTime / TIMING_MOVE_TIME);
                    if (startPos.x < timingObjPos.x - CHECK_RANGE)
                    {
                        text.text = "Bad";
                        RemoveNote(i);
                    }
                    else
                    {
                        notes[i].transform.localPosition = startPos;
                        notes[i].enabled = noteTime > 0;
                        timingCircles[i].enabled = angleTime > 0;
                    }
                }
            }

            // Note ends 2.1 s after the timing of the last noteInfo entry. The fever lasts
            // FEVER_TIME times the gauge fraction, so 3 Good notes out of 4 give 3.75 s.
            if (selectPattern.noteInfo[selectPattern.noteInfo.Length - 1].timming + TIMING_MOVE_TIME + ANIMATION_TIME < deltaTime)
            {
                deltaTime = 0;
                aniState = State.Fever;
                text.text = string.Empty;
                feverDeltaTime = FEVER_TIME * slider.value;
                InacticeTiming();
            }
        }
        else if (aniState == State.Init)
        {
            InitUI();
        }

        return result;
    }

    protected override bool ResearchSuccessUpdate()
    {
        bool result = base.ResearchSuccessUpdate();

        if (result)
        {
            // Stopping the coroutine ends the drum loop; the slider goes back under this
            // transform, and the timing UI and notes are hidden.
            StopCoroutine(updateAnimation);
            updateAnimation = null;

            slider.transform.SetParent(transform, false);
            timingObject.gameObject.SetActive(false);
            timingLine.SetActive(false);
            InacticeTiming();
        }

        return result;
    }

    protected override bool ResearchFailUpdate()
    {
        bool result = base.ResearchFailUpdate();

        if (result)
        {
            StopCoroutine(updateAnimation);
            updateAnimation = null;

            slider.transform.SetParent(transform, false);
            timingObject.gameObject.SetActive(false);
            timingLine.SetActive(false);
            InacticeTiming();
        }

        return result;
    }

    private void InitUI()
    {
        aniState = State.Sing;
        // Places the slider 2 units below the marker's UI position; this runs once, on the first
        // update after entry.
        slider.transform.position = GameUtils.WorldToUIPosition(timingObject.transform.position, ResearchTool.inst.rectTransform, MeowCamera.cam) + new Vector3(0, -2, 0);
    }

    private void ActiveTiming()
    {
        activeTiming = true;
        singIndex = 0;
        text.text = string.Empty;
        timingObject.gameObject.SetActive(true);
        timingLine.gameObject.SetActive(true);
        slider.gameObject.SetActive(true);
        switch (researchLevel)
        {
            case 0:
                selectPattern = level1Pattern[Random.Range(0, level1Pattern.Length)];
                break;
            case 1:
                selectPattern = level2Pattern[Random.Range(0, level2Pattern.Length)];
                break;
            default:
                selectPattern = level3Pattern[Random.Range(0, level3Pattern.Length)];
                break;
        }
        totalFeverGauge = selectPattern.noteInfo.Length;

        // Notes and circles are activated with their renderers off; Note turns each renderer on
        // when its time comes.
        for (int i = 0; i < selectPattern.noteInfo.Length; i++)
        {
            notes[i].enabled = false;
            notes[i].gameObject.SetActive(true);
            timingCircles[i].enabled = false;
            timingCircles[i].gameObject.SetActive(true);
        }
    }

    private void InacticeTiming()
    {
        activeTiming = false;
        deltaTime = 0;
        text.text = string.Empty;
        // noteInfo is null until a pattern is picked, so a call before that removes nothing.
        if (selectPattern.noteInfo != null)
        {
            for (int i = 0; i < selectPattern.noteInfo.Length; i++)
            {
                RemoveNote(i);
            }
        }
    }

    private void RemoveNote(int index)
    {
        // A removed note is parked at x 1000, outside the judging window, and deactivated together
        // with its circle.
        notes[index].transform.localPosition = new Vector3(1000, 0, 0);
        notes[index].gameObject.SetActive(false);
        timingCircles[index].gameObject.SetActive(false);
    }

    private void SetFeverGauge(int value)
    {
        currFeverGauge = value;
        // The gauge is shown as a fraction of the note count; for example, 2 of 4 gives 0.5.
        slider.value = (float)value / totalFeverGauge;
    }

    private Sprite Find(string name)
    {
        for (int i = 0; i < textSprites.Length; i++)
        {
            if (textSprites[i].name == name)
            {
                return textSprites[i];
            }
        }
        // Falls back to the first sprite when no name matches.
        return textSprites[0];
    }

    private IEnumerator UpdateAnimation()
    {
        while (elapsedTime < researchEntryTime)
        {
            yield return null;
        }
        // After the entry time, a 12-step cycle of stick and arm frames loops, each step
        // ANIMATION_TIME long, so one cycle takes 1.2 s; after every second cycle, body2, arm,
        // janggu and stick flip horizontally together.
        int note = 0;
        stick.Change(0);
        arm.Change(0);
        yield return new WaitForSeconds(ANIMATION_TIME);
        while (true)
        {
            stick.Change(1);
            arm.Change(1);
            yield return new WaitForSeconds(ANIMATION_TIME);
            stick.Change(2);
            arm.Change(2);
            yield return new WaitForSeconds(ANIMATION_TIME);
            stick.Change(3);
            arm.Change(3);
            yield return new WaitForSeconds(ANIMATION_TIME);
            stick.Change(2);
            arm.Change(2);
            yield return new WaitForSeconds(ANIMATION_TIME);
            stick.Change(0);
            arm.Change(0);
            yield return new WaitForSeconds(ANIMATION_TIME);
            stick.Change(2);
            arm.Change(2);
            yield return new WaitForSeconds(ANIMATION_TIME);
            stick.Change(3);
            arm.Change(3);
            yield return new WaitForSeconds(ANIMATION_TIME);
            stick.Change(2);
            arm.Change(2);
            yield return new WaitForSeconds(ANIMATION_TIME);
            stick.Change(0);
            arm.Change(0);
            yield return new WaitForSeconds(ANIMATION_TIME);
            stick.Change(2);
            arm.Change(2);
            yield return new WaitForSeconds(ANIMATION_TIME);
            stick.Change(1);
            arm.Change(1);
            yield return new WaitForSeconds(ANIMATION_TIME);
            stick.Change(0);
            arm.Change(0);
            yield return new WaitForSeconds(ANIMATION_TIME);
            if (++note % 2 == 0)
            {
                var flip = !body2.flipX;
                body2.flipX = flip;
                arm.spriteRenderer.flipX = flip;
                janggu.flipX = flip;
                stick.spriteRenderer.flipX = flip;
            }
        }
    }
}
