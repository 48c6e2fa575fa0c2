/*
 * Runs a quiz boss: after the research entry, ResearchUpdate loops through an entry pause, a
 * question shown until quizChangeTime, and a short end pause that advances to the next question.
 * The player answers by tapping touch area 1 for O or area 2 for X, and only a correct answer
 * during the question phase does full damage. Questions follow an order shuffled when the boss
 * appears, wrapping to the start after the last.
 */
using UnityEngine;
using VelvoMex;
using System;

public class BossSpihinx : AreaCat
{
    [SerializeField] private GameObject quiz;
    [SerializeField] private TextMesh text;
    [SerializeField] private GameObject answerRoot;

    /// <summary>
    /// Also used as sprite indices: Entry (0) is shown on a correct answer or any tap outside the
    /// question phase, Quiz (1) on a wrong answer.
    /// </summary>
    public enum State
    {
        Entry,
        Quiz,
        End
    };

    private BossDatabase.SpihinxInfo detailInfo;

    private ResearchTouchArea[] touchArea { get; set; }
    private MeshRenderer meshRenderer { get; set; }
    private State spihinxState { get; set; }
    /// <summary>
    /// Seconds into the current question cycle, separate from elapsedTime and reset to 0 after each
    /// end pause.
    /// </summary>
    private float deltaTime { get; set; }
    private int currQuiz { get; set; }
    private int answer { get; set; }
    /// <summary>
    /// A permutation of quiz indices; currQuiz points into it, not straight into SpihinxQuiz.
    /// </summary>
    private int[] quizzes { get; set; }

    private const float ENTRY_TIME = 1f;
    private const float END_TIME = 0.5f;
    private readonly Vector2 DEFAULT_TOUCH_SIZE_O = new Vector2(725f, 1350f);
    private readonly Vector2 DEFAULT_TOUCH_SIZE_X = new Vector2(725f, 1350f);
    private readonly Vector2 DEFAULT_PIVOT_O = new Vector2(-360f, -450f);
    private readonly Vector2 DEFAULT_PIVOT_X = new Vector2(360f, -450f);

    protected override BossDatabase.BossInfo bossInfo { get { return IDatabase<BossDatabase>.inst.Spihinx; } }

    protected override Vector3 appearOffset
    {
        get { return base.appearOffset + new Vector3(-1.25f, 0.25f, 0f); }
    }

    protected override void Awake()
    {
        base.Awake();
        touchArea = new ResearchTouchArea[2];
        meshRenderer = text.transform.GetComponent<MeshRenderer>();
        spihinxState = State.Entry;
        deltaTime = 0;
        currQuiz = 0;
        answer = 0;
        quizzes = new int[bossDB.SpihinxQuiz.Length];
        for (int i = 0; i < bossDB.SpihinxQuiz.Length; ++i)
        {
            quizzes[i] = i;
        }
    }

    protected override bool AppearUpdate()
    {
        meshRenderer.sortingLayerName = "Upper";
        meshRenderer.sortingOrder = 5;
        // Each AppearUpdate call reshuffles and restarts from the first shuffled question.
        ShuffleQuiz();
        currQuiz = 0;
        return base.AppearUpdate();
    }

    protected override void InitStatus(double defaultHP, float defaultResearchTime)
    {
        base.InitStatus(defaultHP, defaultResearchTime);
        detailInfo = bossInfo as BossDatabase.SpihinxInfo;
    }

    protected override void ActivateResearchTool(bool useDefaultTouchArea, int activeTouchCount)
    {
        base.ActivateResearchTool(true, 2);

        touchArea[0] = ResearchTool.inst.GetTouch(1);
        touchArea[0].rectTransform.localPosition = DEFAULT_PIVOT_O;
        touchArea[0].rectTransform.sizeDelta = DEFAULT_TOUCH_SIZE_O;

        touchArea[1] = ResearchTool.inst.GetTouch(2);
        touchArea[1].rectTransform.localPosition = DEFAULT_PIVOT_X;
        touchArea[1].rectTransform.sizeDelta = DEFAULT_TOUCH_SIZE_X;
    }

    protected override bool ResearchUpdate()
    {
        bool b = base.ResearchUpdate();

        if (elapsedTime < researchEntryTime)
            return b;

        deltaTime += TimeManager.inst.deltaTime;

        // Example with quizChangeTime 4: Entry from 0 to 1 s, Quiz from 1 to 4 s, End from 4 to
        // 4.5 s, then deltaTime resets. If quizChangeTime is at most 1, the Quiz branch is never
        // reached.
        if (deltaTime < ENTRY_TIME)
        {
            if (spihinxState != State.Entry)
                spihinxState = State.Entry;
        }
        else if (deltaTime < detailInfo.quizChangeTime[researchLevel])
        {
            // The question text and sound are set up only on the frame the state changes.
            if (spihinxState != State.Quiz)
            {
                spihinxState = State.Quiz;
                quiz.SetActive(true);
                answerRoot.SetActive(true);
                text.text = "Q. " + StringTableManager.inst.GetCurrentLanguageString(bossDB.SpihinxQuiz[quizzes[currQuiz]].quiz);
                SoundManager.inst.Play2DSE("Sound/Correct Double Ding");
            }
        }
        else if (deltaTime < detailInfo.quizChangeTime[researchLevel] + END_TIME)
        {
            if (spihinxState != State.End)
            {
                spihinxState = State.End;
                quiz.SetActive(false);
                answerRoot.SetActive(false);
                // Advancing happens as the question hides, so the next Quiz state shows a new one.
                if (currQuiz + 1 < quizzes.Length)
                    currQuiz += 1;
                else
                    currQuiz = 0;
            }
        }
        else
            deltaTime = 0;

        return b;
    }

    public override bool TouchCat(int touchAreaIndex)
    {
        if(spihinxState == State.Quiz)
        {
            // Maps the answer string to the touch index; an answer other than O or X leaves answer
            // as it was, which starts at 0.
            if (bossDB.SpihinxQuiz[quizzes[currQuiz]].answer == "O")
            {
                answer = 1;
            }
            else if (bossDB.SpihinxQuiz[quizzes[currQuiz]].answer == "X")
            {
                answer = 2;
            }
            this._dmgRatio = touchAreaIndex == answer ? 1f : _noHitDmgRatio;
            this._isDefaultTouchAnimated = touchAreaIndex == answer ? true : false;
            spriteChanger.Change(_isDefaultTouchAnimated ? (int) State.Entry : (int) State.Quiz);
        }
        else
        {
            this._dmgRatio = this._noHitDmgRatio;
            this._isDefaultTouchAnimated = false;
            spriteChanger.Change((int)State.Entry);
        }
        return base.TouchCat(touchAreaIndex);
    }

    protected override bool ResearchFailUpdate()
    {
        // Both exits hide the quiz, since the End state that would hide it may not be reached.
        quiz.SetActive(false);
        answerRoot.SetActive(false);
        return base.ResearchFailUpdate();
    }

    protected override bool ResearchSuccessUpdate()
    {
        quiz.SetActive(false);
        answerRoot.SetActive(false);
        return base.ResearchSuccessUpdate();
    }

    private void ShuffleQuiz()
    {
        // Fifty random pair swaps keep quizzes a permutation; a pair with i1 equal to i2 leaves it
        // unchanged. SpihinxQuiz needs at least one entry here.
        for (int i = 0; i < 50; ++i)
        {
            int i1 = UnityEngine.Random.Range(0, bossDB.SpihinxQuiz.Length);
            int i2 = UnityEngine.Random.Range(0, bossDB.SpihinxQuiz.Length);
            int temp = quizzes[i1];
            quizzes[i1] = quizzes[i2];
            quizzes[i2] = temp;
        }
    }
}
