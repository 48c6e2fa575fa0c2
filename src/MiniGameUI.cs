/*
 * Drives the mini game panel. The panel moves on screen only while the current area is a mini game
 * area, and the start button appears once that area's cooldown has run out. Start presses go
 * through LoadGame into MiniGames. Each frame CooldownTime counts down all three cooldowns stored
 * in MiniGameDatabase and rebuilds the panel when the current area's cooldown reaches zero. When a
 * game ends, SetResult picks a reward tier from the score or from Puzzle2048's largest piece
 * value, rolls a reward type, then grants and logs it. The catnip button stays hidden until its
 * unlock key fires and is highlighted while the catnip can be harvested.
 */
using System.Collections;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class MiniGameUI : MonoBehaviour
{
    [SerializeField]
    private GameObject _startButton;

    [SerializeField]
    private GameObject _esc;

    [SerializeField]
    private MiniGames _miniGames;
    [SerializeField]
    private Text _timer;
    [SerializeField]
    private Text _cooldownTime;
    [SerializeField]
    private Text _ready;
    [SerializeField]
    private Text _answer;

    [SerializeField]
    private GameObject _endCats;

    [SerializeField]
    private Text scoreText;

    [Header("캣닢 관련")]
    [SerializeField]
    private Catnip catnip;
    [SerializeField]
    private CanvasGroup catnipButton;
    [SerializeField]
    private Image catnipHighlightImage;

    /// <summary>
    /// Assigned in Awake; MiniGame and MiniGames reach this panel only through it, and a later
    /// instance's Awake would overwrite it.
    /// </summary>
    public static MiniGameUI inst { get; private set; }

    private GameObject startButton { get { return _startButton; } set { _startButton = value; } }
    public GameObject esc { get { return _esc; } private set { _esc = value; } }
    private MiniGames miniGames { get { return _miniGames; } set { _miniGames = value; } }
    public Text timer { get { return _timer; } private set { _timer = value; } }
    private Text cooldownTime { get { return _cooldownTime; } set { _cooldownTime = value; } }
    public Text ready { get { return _ready; } private set { _ready = value; } }
    public Text answer { get { return _answer; } private set { _answer = value; } }
    private GameObject endCats { get { return _endCats; } set { _endCats = value; } }
    public MiniGameKind gameKind { get; set; }
    private RectTransform trans { get; set; }
    public bool playingGame { get; set; }
    public bool readyGame { get; set; }
    private string currentArea { get; set; }

    /// <summary>
    /// Handle to the countdown ticking loop; null means none is playing, which MiniGame checks
    /// before starting another.
    /// </summary>
    public SoundObject tictacSE { get; set; }

    private MiniGameDatabase miniDB;

    /// <summary>
    /// Cooldown left for the current area, in DateTime ticks of 100 ns, reloaded from the database
    /// in StartGame and on every CooldownTime; zero for areas without a cooldown.
    /// </summary>
    private long remainTicks;

    /// <summary>
    /// Read from the database on every access, so these values follow the subtractions made in
    /// CooldownTime.
    /// </summary>
    private long COOLTIME_SAMECAT { get { return miniDB.GetMinigameCoolDownTime(Define.SAME_CAT); } }
    private long COOLTIME_SAMEBOX { get { return miniDB.GetMinigameCoolDownTime(Define.SAME_BOX); } }
    private long COOLTIME_PUZZLE2048 { get { return miniDB.GetMinigameCoolDownTime(Define.PUZZLE2048); } }

    private void Awake()
    {
        inst = this;
        miniDB = IDatabase<MiniGameDatabase>.inst;
        trans = this.transform.GetComponent<RectTransform>();
        // A y of 3000 parks the panel off screen; CheckCurrentArea moves it to zero only in mini
        // game areas.
        trans.anchoredPosition = new Vector2(0, 3000);
        this.playingGame = false;
        this.readyGame = false;
        catnipHighlightImage.enabled = false;
    }

    private void Start()
    {
        this.SetAllGameActiveFalse();
        // StartGame runs once here; later calls come from StartMiniGame and from CooldownTime when
        // a cooldown expires.
        StartGame();
        StartCoroutine(CheckCatnipState());

        if (!IDatabase<UnlockDatabase>.inst.IsUnlockKey("UI_Catnip"))
        {
            ActiveCatnipButton(false);
            IDatabase<UnlockDatabase>.inst.AddUnlockEvent(OnUnlockCatButton);
        }
    }

    private void OnUnlockCatButton(string key, UnlockDatabase.UnlockInfo info)
    {
        if (key == "UI_Catnip")
        {
            ActiveCatnipButton(true);
            // The handler removes itself once the catnip key fires, so it reacts only once.
            IDatabase<UnlockDatabase>.inst.RemoveUnlockEvent(OnUnlockCatButton);
        }
    }

    private void Update()
    {
        this.CheckCurrentArea();            //start 버튼 활성화 관련
        this.CooldownTime();                //시작 제한 시간 관련
    }

    //해당되는 미니게임 Start버튼 활성화
    private void StartGame()
    {
        // The catnip area skips the start button and loads its game at once, with escape and score
        // hidden. Other areas show start only when remainTicks is zero and set readyGame so
        // SetGameActiveFalse leaves that screen alone; an area with no listed cooldown gets 0 and
        // shows start straight away.
        this.currentArea = AreaManager.inst.GetCurrentAreaKey();

        if (currentArea == Define.SAME_CAT)
            this.remainTicks = COOLTIME_SAMECAT;
        else if (currentArea == Define.SAME_BOX)
            this.remainTicks = COOLTIME_SAMEBOX;
        else if (currentArea == Define.PUZZLE2048)
            this.remainTicks = COOLTIME_PUZZLE2048;
        else
            this.remainTicks = 0;

        // 미니게임 시작 영역
        if (currentArea != Define.CATNIP)
        {
            this.scoreText.enabled = true;
            if (remainTicks <= 0)
            {
                OpenPanel("Start", true);
                this.readyGame = true;
            }
        }
        // 캣립 영역
        else
        {
            this.scoreText.enabled = false;
            this.esc.SetActive(false);
            LoadGame();
        }
        UpdateScore(0);
    }

    public void LoadGame()
    {
        // An area that matches none of these leaves gameKind at its previous value.
        if (currentArea == Define.SAME_CAT)
            this.gameKind = MiniGameKind.SameCat;
        else if (currentArea == Define.SAME_BOX)
            this.gameKind = MiniGameKind.SameBox;
        else if (currentArea == Define.PUZZLE2048)
            this.gameKind = MiniGameKind.Puzzle2048;
        else if (currentArea == Define.CATNIP)
            this.gameKind = MiniGameKind.Catnip;

        // Further calls do nothing until SetAllGameActiveFalse or SetGameActiveFalse clears
        // playingGame.
        if (playingGame == false)
        {
            playingGame = true;
            OpenPanel("All", false);

            switch (gameKind)
            {
                case MiniGameKind.SameCat:
                case MiniGameKind.SameBox:
                case MiniGameKind.Puzzle2048:
                default:
                    UI.inst.SetState(HidableUI.UIState.MiniGame);
                    break;
                case MiniGameKind.Catnip:
                    UI.inst.SetState(HidableUI.UIState.Catnip);
                    break;
            }

            // SetActiveFalse casts the kind straight to an array index in MiniGames, so the enum
            // values must follow that array's order.
            this.miniGames.SetActiveFalse(this.gameKind, true);
            this.miniGames.StartGameKind(this.gameKind);
            readyGame = false;
        }
    }

    //게임 종료 시
    public void SetAllGameActiveFalse()
    {
        gameKind = MiniGameKind.None;
        this.miniGames.AllActiveFalse();
        OpenPanel("All", false);
        endCats.SetActive(false);
        playingGame = false;
    }

    public void SetGameActiveFalse()
    {
        // While the start button is waiting the call is ignored, so the ready screen is not torn
        // down.
        if(readyGame == true)
        { return; }
        gameKind = MiniGameKind.None;
        this.miniGames.AllActiveFalse();
        OpenPanel("All", false);
        playingGame = false;
    }

    public void StartMiniGame()
    {
        this.StartGame();
    }

    //탈출했을 때
    public void OnEscape()
    {
        this.SetAllGameActiveFalse();
        UI.inst.SetState(HidableUI.UIState.MiniGameReady);

        // Stops the ticking loop if the player escapes during the last seconds, because MiniGame
        // stops it only when the time reaches zero.
        if (tictacSE != null)
        {
            tictacSE.Stop();
            tictacSE = null;
        }
    }

    public void UpdateScore(int score)
    {
        scoreText.text = string.Format("Score: {0}", GameUtils.CommaString(score));
    }

    public void OnCatnip()
    {
        if (AreaManager.inst.currentAreaInfo.key != Define.CATNIP)
        {
            AreaManager.inst.ChangeArea(Define.CATNIP);
        }
    }

    public void SetActiveCatnip()
    {
        this.miniGames.SetActiveFalse(MiniGameKind.Catnip, true);
    }

    //미니게임 플레이 제한 시간
    private void CooldownTime()
    {
        if(currentArea == Define.SAME_CAT)
            this.remainTicks = COOLTIME_SAMECAT;
        else if (currentArea == Define.SAME_BOX)
            this.remainTicks = COOLTIME_SAMEBOX;
        else if (currentArea == Define.PUZZLE2048)
            this.remainTicks = COOLTIME_PUZZLE2048;
        else
            this.remainTicks = 0;

        // All three cooldowns tick down every frame whatever the current area, so a cooldown keeps
        // running while the player is elsewhere. Seconds times 1e7 gives ticks: a 0.016 s frame
        // subtracts 160000.
        if (miniDB.GetMinigameCoolDownTime(Define.SAME_CAT) > 0)
            miniDB.SubtractMinigameCoolDownTime(Define.SAME_CAT, (long)(TimeManager.inst.deltaTime * 1e+7f));

        if (miniDB.GetMinigameCoolDownTime(Define.SAME_BOX) > 0)
            miniDB.SubtractMinigameCoolDownTime(Define.SAME_BOX, (long)(TimeManager.inst.deltaTime * 1e+7f));

        if (miniDB.GetMinigameCoolDownTime(Define.PUZZLE2048) > 0)
            miniDB.SubtractMinigameCoolDownTime(Define.PUZZLE2048, (long)(TimeManager.inst.deltaTime * 1e+7f));

        // remainTicks was read before this frame's subtraction. StartGame runs only while the
        // cooldown label is still visible, so it fires once, on the frame the countdown ends, and
        // not every frame after.
        if (remainTicks <= 0)
        {
            if (cooldownTime.gameObject.activeInHierarchy)
                StartGame();
            this.cooldownTime.gameObject.SetActive(false);
        }
        else
        {
            if (playingGame == false)
            {
                this.cooldownTime.gameObject.SetActive(true);
                this.cooldownTime.text = TickToPlayTime(remainTicks);
            }
        }
    }

    //매니게임 플레이 후 쿨타임 계산(틱으로 받아오기
    private string TickToPlayTime(long tick)
    {
        // The tick count is read as a length of time from DateTime zero: 90 s = 900,000,000 ticks
        // gives Hour 0, Minute 1, Second 30, shown as 1 minute 30 seconds. Hours fold into
        // minutes, and any whole days are not shown.
        System.DateTime date = new System.DateTime(tick);
        return string.Format(UIStringKey.time_minigame, date.Hour * 60 + date.Minute, date.Second);
    }

    //현재 지역이 미니게임지역인지 체크
    private void CheckCurrentArea()
    {
        // Comparing against 0 and 3000 means the position is written, and gameKind cleared, only
        // on the frame the area kind changes.
        if (AreaManager.inst.GetCurrentAreaInfo() == AreaKind.MiniGame)
        {
            if (trans.anchoredPosition.y != 0)
                trans.anchoredPosition = Vector2.zero;
        }
        else
        {
            if (trans.anchoredPosition.y != 3000)
            {
                trans.anchoredPosition = new Vector2(0, 3000);
                gameKind = MiniGameKind.None;
            }
        }
    }

    private void ActiveCatnipButton(bool value)
    {
        // blocksRaycasts serves as the current shown state, so a repeated call with the same value
        // does nothing.
        if (this.catnipButton.blocksRaycasts == value)
            return;

        this.catnipButton.alpha = value ? 1 : 0;
        this.catnipButton.blocksRaycasts = value;
        this.catnipButton.interactable = value;
    }

    /// <summary>
    /// "Start" shows the start button and hides the play widgets and end cats, or the reverse when
    /// value is false. "All" sets every widget the same way but leaves endCats alone. Any other
    /// name does nothing.
    /// </summary>
    private void OpenPanel(string name, bool value = true)
    {
        switch (name)
        {
            case "Start":
                startButton.SetActive(value);
                timer.gameObject.SetActive(!value);
                ready.gameObject.SetActive(!value);
                answer.gameObject.SetActive(!value);
                esc.gameObject.SetActive(!value);
                endCats.SetActive(!value);
                break;

            case "All":
                startButton.SetActive(value);
                esc.gameObject.SetActive(value);
                timer.gameObject.SetActive(value);
                ready.gameObject.SetActive(value);
                answer.gameObject.SetActive(value);
                break;
        }
    }

    //출력 효과, 일단 하트모양
    public virtual void ClearEffect(Image img)
    {
        // Loaded from Resources on each call; the copy is created at the image's world position
        // with no parent.
        GameObject heart = Resources.Load<GameObject>("HeartEffect");
        Instantiate(heart, img.transform.position, Quaternion.identity);
    }

    public virtual void WrongEffect(Image img)
    {
        Transform confusion = Resources.Load<Transform>("ConfusionEffect");
        Instantiate(confusion, img.transform.position, Quaternion.identity);
    }

    public void SetResult(int answer, float time, int score)
    {
        MiniGameDatabase.RewardProbability[] miniGameRewardProbability = null;
        switch (this.gameKind)
        {
            case MiniGameKind.SameCat:
                miniGameRewardProbability = IDatabase<MiniGameDatabase>.inst.sameCat;
                break;
            case MiniGameKind.SameBox:
                miniGameRewardProbability = IDatabase<MiniGameDatabase>.inst.sameBox;
                break;
            case MiniGameKind.Puzzle2048:
                miniGameRewardProbability = IDatabase<MiniGameDatabase>.inst.puzzle2048;
                break;
        }

        // The last tier is the default. For score games the first tier whose score threshold is at
        // least the player's score is taken: with thresholds 100, 200, 300, a score of 150 picks
        // index 1, and a score above every threshold keeps the last tier.
        int rewardIndex = miniGameRewardProbability.Length - 1;
        MiniGameDatabase.RewardProbability probability = miniGameRewardProbability[miniGameRewardProbability.Length - 1];

        if(gameKind == MiniGameKind.Puzzle2048)
        {
            Puzzle2048 puzzle = miniGames.GetMiniGame(MiniGameKind.Puzzle2048) as Puzzle2048;
            // The tier index is 10 minus the largest piece value, clamped into the array: a value
            // of 7 picks index 3, and anything above 10 picks index 0.
            rewardIndex = 10 - puzzle.GetMaxPieceValue();
            probability = miniGameRewardProbability[Mathf.Clamp(rewardIndex, 0, miniGameRewardProbability.Length - 1)];
        }
        else
        {
            for (int i = 0; i < miniGameRewardProbability.Length; ++i)
            {
                if (miniGameRewardProbability[i].score >= score)
                {
                    probability = miniGameRewardProbability[i];
                    rewardIndex = i;
                    break;
                }
            }
        }

        MiniGameDatabase.RewardProbability rewardProbabilityToGet = probability;

        // The nine weights go in the same order as the cases below, so the returned index maps
        // straight to an item, from 0 for coin to 8 for the research-time snack.
        int rewardType = GameUtils.RandomIndex(
            rewardProbabilityToGet.coin,
            rewardProbabilityToGet.fur,
            rewardProbabilityToGet.medal,
            rewardProbabilityToGet.snackCatnip,
            rewardProbabilityToGet.snackCoin,
            rewardProbabilityToGet.snackDmg,
            rewardProbabilityToGet.snackExp,
            rewardProbabilityToGet.snackNoHitDmg,
            rewardProbabilityToGet.snackResearchTime
            );

        // ItemKind.Cnt stands for no reward; an unknown index is logged and nothing is granted,
        // but the quest score is still reported.
        ItemKind kind = ItemKind.Cnt;
        string name = null;

        switch (rewardType)
        {
            case 0: kind = ItemKind.Money; name = ItemNames.Coin; break;
            case 1: kind = ItemKind.Money; name = ItemNames.Fur; break;
            case 2: kind = ItemKind.Money; name = ItemNames.Medal; break;
            case 3: kind = ItemKind.Snack; name = ItemNames.Snack_Catnip; break;
            case 4: kind = ItemKind.Snack; name = ItemNames.Snack_Coin; break;
            case 5: kind = ItemKind.Snack; name = ItemNames.Snack_Dmg; break;
            case 6: kind = ItemKind.Snack; name = ItemNames.Snack_Exp; break;
            case 7: kind = ItemKind.Snack; name = ItemNames.Snack_NoHitDmg; break;
            case 8: kind = ItemKind.Snack; name = ItemNames.Snack_ResearchTime; break;
            default: Logger.LogError("알수 없는 보상(미니게임): " + rewardType); break;
        }

        if (kind != ItemKind.Cnt)
        {
            // The base amount for this game, item and camp level is scaled by the tier's ratio and
            // floored, e.g. 250 × 0.5 gives 125.
            double amount = System.Math.Floor(Calculator.MiniGameReward(gameKind, name, AreaManager.inst.campLevel) * probability.ratio);
            IDatabase<UserDatabase>.inst.ProcessReward(kind, name, amount);
            FirebaseManager.LogEventGetObject(kind, name, amount, ItemGetPath.miniGame, new Parameter("mini_game_kind", this.gameKind.ToString()));
            UI.inst.ViewReward(AtlasManager.Get("ItemIconAtlas").Find(name), amount, string.Format(UIStringKey.minigame_reward_1, GameUtils.MinigameKindToString(this.gameKind)), string.Format(UIStringKey.minigame_score_2, GameUtils.CommaString(score)));
        }

        QuestManager.inst.CheckQuestTarget("MINIGAME_SCORE_" + gameKind.ToString(), score);

        UI.inst.SetState(HidableUI.UIState.MiniGameReady);
    }

    private IEnumerator CheckCatnipState()
    {
        while (true)
        {
            // Polls once a second for as long as this component runs.
            catnipHighlightImage.enabled = catnip.IsHarvest();
            yield return new WaitForSeconds(1);
        }
    }
}
