/*
 * Base for timed mini games: Init resets the answer count and state, and StartGame enters Progress
 * and clears the shared timer, answer and score widgets. The two timer helpers move time by the
 * frame delta while in Progress. UpdateRemainingPlayTime counts down and switches to End once the
 * whole seconds reach zero. The next Update then sees End and runs ShowResult, which reports quest
 * progress and passes the count, time and score to MiniGameUI.SetResult. UpdateTotalPlayTime
 * counts up and never ends the game.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class MiniGame : MonoBehaviour
{
    protected MiniGameState state { get; set; }
    protected int correctAnswer { get; set; }
    protected CanvasGroup canvasGroup { get; set; }
    protected float time { get; set; }
    protected int score { get; set; }
    protected float playTime { get; set; }

    protected MiniGameDatabase miniDB { get; set; }

    protected virtual void Awake()
    {
        miniDB = IDatabase<MiniGameDatabase>.inst;
    }

    protected virtual void Update()
    {
        switch (state)
        {
            case MiniGameState.None:
                break;
            case MiniGameState.Progress:
                break;
            case MiniGameState.End:
                // ShowResult sets state back to None first, so the result is shown once per End
                // rather than every frame.
                ShowResult();
                break;
            case MiniGameState.Stop:
                break;
            default:
                break;
        }
    }

    public virtual void Init()
    {
        this.canvasGroup = GetComponent<CanvasGroup>();
        this.correctAnswer = 0;
        this.state = MiniGameState.None;
    }

    public virtual void StartGame()
    {
        this.state = MiniGameState.Progress;
        MiniGameUI.inst.timer.text = string.Empty;
        MiniGameUI.inst.answer.text = string.Empty;
        MiniGameUI.inst.timer.gameObject.SetActive(true);
        MiniGameUI.inst.answer.gameObject.SetActive(true);
        this.score = 0;
        MiniGameUI.inst.UpdateScore(this.score);
    }

    public virtual void ShowResult()
    {
        state = MiniGameState.None;
        UI.inst.SetState(HidableUI.UIState.MiniGameReady);

        QuestManager.inst.CheckQuestTarget("MINIGAME_PLAY_" + MiniGameUI.inst.gameKind, 1);
        QuestManager.inst.CheckQuestTarget("MINIGAME_PLAY_ALL", 1);

        MiniGameUI.inst.SetResult(correctAnswer, time, score);
    }

    protected void UpdateRemainingPlayTime()
    {
        if (state != MiniGameState.Progress)
        {
            MiniGameUI.inst.timer.GetComponent<Animator>().enabled = false;
            return;
        }

        // With 0 to 6 seconds left the counter turns visible and animated, and the ticking loop
        // starts once; it is stored on MiniGameUI so either this method or OnEscape can stop it.
        // Outside that window the text is made fully transparent.
        if (time <= 6f && time > 0f)
        {
            MiniGameUI.inst.timer.GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
            MiniGameUI.inst.timer.GetComponent<Animator>().enabled = true;

            if (MiniGameUI.inst.tictacSE == null)
                MiniGameUI.inst.tictacSE = SoundManager.inst.Play2DSE("Sound/TicTacBombLoop02", string.Empty, null, true);
        }
        else
        {
            MiniGameUI.inst.timer.GetComponent<Text>().color = new Color(1f, 1f, 1f, 0f);
        }

        if (time >= 0)
        {
            // Time is frozen while a menu is open.
            if (!UI.inst.OpenMenu)
                time -= TimeManager.inst.deltaTime;
        }

        // The cast truncates toward zero: 5.9 shows "5", and 0.7 gives 0, so the game ends when
        // less than one second is left.
        int timeTmp = (int)time;
        MiniGameUI.inst.timer.text = timeTmp.ToString();
        MiniGameUI.inst.answer.text = string.Format(UIStringKey.minigame_score_1, correctAnswer);

        if (timeTmp <= 0)
        {
            if (MiniGameUI.inst.tictacSE != null)
            {
                MiniGameUI.inst.tictacSE.Stop();
                MiniGameUI.inst.tictacSE = null;
            }

            this.state = MiniGameState.End;
        }
    }

    protected void UpdateTotalPlayTime()
    {
        if (state != MiniGameState.Progress)
        {
            return;
        }

        MiniGameUI.inst.timer.GetComponent<Animator>().enabled = false;
        MiniGameUI.inst.timer.GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);

        if (time >= 0)
        {
            if (!UI.inst.OpenMenu)
                time += TimeManager.inst.deltaTime;
        }

        int timeTmp = (int)time;
        MiniGameUI.inst.timer.text = timeTmp.ToString();
    }
}
