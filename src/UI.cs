/*
 * Central scene UI controller, reached through the static inst set in Awake, that other code calls
 * to lock input, fade the screen, queue reward popups, refresh the map, fuel and letter
 * indicators, and find where reward icons should fly to. Awake subscribes to unlock events from
 * UnlockDatabase and totem changes from CampManager. Each unlock event becomes an alert, a chained
 * reward popup or a toast, chosen by the entry's UnlockMessage, and a totem change recomputes the
 * map's level-range label. Lock and fade each keep their one running coroutine in a field and stop
 * it before starting another, so overlapping calls restart rather than stack.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance and null before any has awakened.
    /// </summary>
    public static UI inst
    {
        get; private set;
    }

    private static Vector2 _referenceResolution;
    public static Vector2 referenceResoultion
    {
        get { return _referenceResolution; }
        // Assigning recomputes resolutionScale from the current screen. On a screen taller than
        // 16:9, 1080×2400 gives (16/9)·(1080/2400) = 1.778·0.45 = 0.8; otherwise the scale is 1.
        // The stored value does not enter the calculation.
        set
        {
            _referenceResolution = value;
            if (fixUIResolution)
            {
                resolutionScale = (16f / 9f) * ((float)Screen.width / (float)Screen.height);
                Debug.Log("Scale: " + resolutionScale);
            }
            else
            {
                resolutionScale = 1f;
            }
        }
    }

    public static float resolutionScale { get; private set; }
    /// <summary>
    /// Compares height over width with 16/9; for example 2400/1080 = 2.22 is larger, so a 1080×2400
    /// portrait screen counts as tall.
    /// </summary>
    public static bool fixUIResolution => (float)Screen.height / (float)Screen.width > 16f / 9f;
    /// <summary>
    /// Searched by tag on every read, so each access scans the scene, and an object tagged
    /// MainCanvas with a Canvas must exist.
    /// </summary>
    public static Canvas mainCanvas => GameObject.FindGameObjectWithTag("MainCanvas").GetComponent<Canvas>();

    [SerializeField] HidableUI _hidableUI;
    public HidableUI hidableUI => _hidableUI;
    public HidableUI.UIState uiState { get { return _hidableUI.uiState; } }

    [SerializeField] LoadingPopup loadingPopup;
    [SerializeField] Image lockPanel;
    [SerializeField] AreaUI areaUI;
    [SerializeField] FuelUI fuelUI;
    [SerializeField] RewardPopup rewardPopup;
    [SerializeField] Image fade;
    [SerializeField] MenuUI menu;
    [SerializeField] RectTransform letterBoxButton;

    [Header("맵 버튼")]
    [SerializeField] Button mapButton;
    [SerializeField] Image mapImage;
    [SerializeField] Text mapLabel;
    [SerializeField] Text LevelLabel;

    [SerializeField] CanvasGroup escInteriorButton; // 인테리어에서 나가기.

    [Header("보상 위치 계산용")]
    [SerializeField] RectTransform coin, fur, medal, jelly, eventMoney, snack, goods, interior;

    #region Properties
    /// <summary>
    /// Locked while a timeout coroutine is pending. UnlockUI clears the field, so this turns false
    /// at the timeout or on an explicit unlock.
    /// </summary>
    public bool isLock { get { return !(lockPanelCoroutine == null); } }
    public bool OpenMenu { get; set; }
    #endregion

    #region Varibles
    /// <summary>
    /// Each holds the single running lock or fade coroutine, so a new LockUI or Fade call can stop
    /// the old one first.
    /// </summary>
    Coroutine lockPanelCoroutine = null, fadeCoroutine = null;

    #endregion

    #region Methods
    private void Awake()
    {
        // The last instance to wake becomes inst, and each Awake adds its own unlock listener.
        inst = this;

        var unlockDatabase = IDatabase<UnlockDatabase>.inst;
        unlockDatabase.AddUnlockEvent(OnUnlockMessage);

        // The interior exit button starts invisible and lets clicks pass through.
        SetEscInteriorButton(false);

        #region Map Image
        // While the map is locked, the button is disabled and the lock image replaces both labels.
        // OnUnlockMap is registered to undo this once UI_Map unlocks.
        if (!unlockDatabase.IsUnlockKey("UI_Map"))
        {
            mapButton.interactable = false;
            mapImage.gameObject.SetActive(true);
            mapLabel.gameObject.SetActive(false);
            LevelLabel.gameObject.SetActive(false);
            unlockDatabase.AddUnlockEvent(OnUnlockMap);
        }
        #endregion

        #region Listener Area
        // Any totem change rebuilds the level label on the map button.
        CampManager.AddChangeUseTotemListener(OnChangeTotem);
        #endregion
    }

    // Start is called before the first frame update
    void Start()
    {
        fade.color = new Color(0f, 0f, 0f, 1f);
        // Fades in from black over half a second on the first frame.
        Fade(true, 0.5f);
        RefreshLetterIcon();
    }

    /// <summary>
    /// Static, so setting it false mutes unlock messages for every instance; separate listeners
    /// such as OnUnlockMap still run.
    /// </summary>
    public static bool alertUnlockMessage = true;
    /// <summary>
    /// Turns an unlock event into feedback chosen by info.unlockMessage. info.unlockMessageValue is
    /// the key of the cat, area, minigame, item or icon involved, and wherever text is generated, a
    /// non-empty info.Explain takes its place.
    /// </summary>
    private void OnUnlockMessage(string key, UnlockDatabase.UnlockInfo info)
    {
        if (!alertUnlockMessage) return;
        switch (info.unlockMessage)
        {
            case UnlockMessage.None:
                break;
            case UnlockMessage.Alert:
                {
                    // The alert sits on the canvas above this object, offers only a confirm button
                    // and ignores which button closed it.
                    UIEventHandler.Alert(inst.GetComponentInParent<Canvas>().transform as RectTransform, result => { }, new UIEventHandler.AlertOption(0.5f),
                        info.Explain,
                        new string[] { UIStringKey.confirm });
                }
                break;
            case UnlockMessage.AlertCat:
                {
                    var catDatabase = IDatabase<CatDatabase>.inst;
                    // Unknown cat keys show nothing. The atlas is picked by the cat's grade and
                    // the sprite by the key plus _Small02, so key CatA uses sprite CatA_Small02;
                    // this is the only case that passes true for isCat.
                    if (catDatabase.cats.ContainsKey(info.unlockMessageValue))
                    {
                        var catInfo = catDatabase.cats[info.unlockMessageValue];
                        var atlas = AtlasManager.GetGroup("SmallCatAtlasGroup", true).Find(catInfo.grade.ToString());

                        var message = !string.IsNullOrEmpty(info.Explain) ? info.Explain :
                            string.Format(UIStringKey.unlock_new_cat_text, IDatabase<CatDatabase>.inst.cats[info.unlockMessageValue].name);

                        rewardPopup.AddChainPopup(atlas.Find(info.unlockMessageValue + "_Small02"),
                            0, UIStringKey.unlock_new_cat_title, message, true);
                    }
                }
                break;
            case UnlockMessage.AlertArea:
                {
                    var areaDatabse = IDatabase<AreaDatabase>.inst;
                    // Area unlocks show a top toast built from a random Tip_AreaOpen text filled
                    // with the area's name.
                    if (areaDatabse.areaInfo.ContainsKey(info.unlockMessageValue))
                    {
                        var areaInfo = areaDatabse.areaInfo[info.unlockMessageValue];
                        var catInfo = IDatabase<CatDatabase>.inst.cats[areaInfo.bossName];
                        var atlas = AtlasManager.GetGroup("SmallCatAtlasGroup", true).Find(catInfo.grade.ToString());

                        var message = !string.IsNullOrEmpty(info.Explain) ? info.Explain :
                            string.Format(IDatabase<TipDatabase>.inst.situationTip["Tip_AreaOpen"].randomText, IDatabase<AreaDatabase>.inst.areaInfo[info.unlockMessageValue].name);

                        Toast.inst.Show(Toast.Type.top, message);
                    }
                }
                break;
            case UnlockMessage.AlertMiniGame:
                {
                    var areaDatabse = IDatabase<AreaDatabase>.inst;
                    // Shown only when the value is also a key of the area table. The same value is
                    // parsed as a MiniGameKind for the display name and used as the sprite name in
                    // the minigame icon atlas.
                    if (areaDatabse.areaInfo.ContainsKey(info.unlockMessageValue))
                    {
                        var atlas = AtlasManager.Get("MiniGameIconAtlas", true);

                        var message = !string.IsNullOrEmpty(info.Explain) ? info.Explain :
                            string.Format(UIStringKey.unlock_new_minigame_text,
                            GameUtils.MinigameKindToString((MiniGameKind)Enum.Parse(typeof(MiniGameKind), info.unlockMessageValue)));

                        rewardPopup.AddChainPopup(atlas.Find(info.unlockMessageValue), 0, UIStringKey.unlock_new_minigame_title, message, false);
                    }
                }
                break;
            case UnlockMessage.AlertItem:
                var itemDatabase = IDatabase<ItemDatabase>.inst;

                // Items are tried first as snacks. If the value parses as a SnackKind, the snack
                // popup is queued and break leaves the switch. Any exception thrown in this block
                // falls through to the interior check instead.
                try
                {
                    var snackKind = (SnackKind)Enum.Parse(typeof(SnackKind), info.unlockMessageValue);

                    var atlas = AtlasManager.Get("ItemIconAtlas", true);
                    var message = !string.IsNullOrEmpty(info.Explain) ? info.Explain :
                        string.Format(UIStringKey.unlock_new_item_text, IDatabase<ItemDatabase>.inst.GetSnackInfo(snackKind).name);
                    rewardPopup.AddChainPopup(atlas.Find(info.unlockMessageValue), 0, UIStringKey.unlock_new_item_title, message, false);
                    break;
                }
                catch { }

                // A value that is neither a snack nor an interior key produces no popup.
                if (itemDatabase.IsInteriorKey(info.unlockMessageValue))
                {
                    var atlas = AtlasManager.Get("InteriorIconAtlas", true);
                    var message = !string.IsNullOrEmpty(info.Explain) ? info.Explain :
                        string.Format(UIStringKey.unlock_new_interior_text, IDatabase<ItemDatabase>.inst.GetInteriorInfo(info.unlockMessageValue).name);
                    rewardPopup.AddChainPopup(atlas.Find(info.unlockMessageValue), 0, UIStringKey.unlock_new_interior_title, message, false);
                }
                break;
            case UnlockMessage.AlertLock:
                {
                    // Function unlocks use the key as the sprite name and show Explain as the
                    // body, with no generated fallback text.
                    var unlockAtlas = AtlasManager.Get("UnlockIconAtlas", false);
                    rewardPopup.AddChainPopup(unlockAtlas.Find(info.unlockMessageValue), 0, UIStringKey.unlock_new_function_text, info.Explain, false);
                }
                break;
            default:
                // Unhandled message kinds are logged with the unlock key and show nothing.
                Logger.LogError("확인되지 않은 메세지. " + key);
                break;
        }
    }

    /// <summary>
    /// Both arguments are ignored; any totem change recomputes the whole label.
    /// </summary>
    private void OnChangeTotem(string key, bool active)
    {
        RefreshMap();
    }

    /// <summary>
    /// Outside the base camp the level label is cleared. Inside it, the label shows the range from
    /// GetAppearLevelRange for campLevel, adjusted by totems. Level-down totems lower the level
    /// used for the lookup by 1 and 2 (3 with both) and tint the text with FALSE_COLOR. The
    /// level-up totem raises the lower bound by half the range, rounded up: range 10~15 becomes 10
    /// + ceil(5/2) = 13, shown as 13~15. The map label always gets the current area's name.
    /// </summary>
    public void RefreshMap()
    {
        // 표기
        bool isBaseCamp = AreaManager.inst.IsBaseCamp();

        if (isBaseCamp)
        {
            var isLevelUpTotem = CampManager.inst.IsUsedTotem("Totem_LevelUp");
            var isLevelDownTotem = CampManager.inst.IsUsedTotem("Totem_LevelDown");
            var isLevelDownTotem2 = CampManager.inst.IsUsedTotem("Totem_LevelDown2");

            if (isLevelDownTotem || isLevelDownTotem2)
            {
                int levelDownValue = 0;

                if (isLevelDownTotem)
                {
                    levelDownValue++;
                }
                if (isLevelDownTotem2)
                {
                    levelDownValue += 2;
                }

                var appearLevel = AreaManager.inst.GetAppearLevelRange(AreaManager.inst.campLevel - levelDownValue);
                var startLevel = appearLevel.min;
                if (isLevelUpTotem)
                {
                    startLevel = startLevel + (int)(Math.Ceiling((double)(appearLevel.max - appearLevel.min) / 2));
                }

                LevelLabel.text = string.Format("<color=#{0}>{1}~{2}</color>", ColorUtility.ToHtmlStringRGB(GameProperty.FALSE_COLOR), startLevel, appearLevel.max);
            }
            else
            {
                var appearLevel = AreaManager.inst.GetAppearLevelRange(AreaManager.inst.campLevel);

                var startLevel = appearLevel.min;
                if (isLevelUpTotem)
                {
                    startLevel = startLevel + (int)Math.Ceiling((double)(appearLevel.max - appearLevel.min) / 2);
                }

                LevelLabel.text = string.Format("{0}~{1}", startLevel, appearLevel.max);
            }
        }
        else
        {
            LevelLabel.text = string.Empty;
        }

        mapLabel.text = AreaManager.inst.currentAreaInfo.name;
    }

    public void RefreshFuel()
    {
        fuelUI.Refresh();
    }

    public void RefreshLetterIcon()
    {
        letterBoxButton.gameObject.SetActive(IDatabase<UserDatabase>.inst.HasLetter());
    }

    /// <summary>
    /// Ends the lock after timeOut seconds of scaled time. Stopping the coroutine in LockUI or
    /// UnlockUI cancels it.
    /// </summary>
    IEnumerator LockPanelTimeOut(float timeOut)
    {
        yield return new WaitForSeconds(timeOut);
        UnlockUI();
    }

    /// <summary>
    /// Moves the full-screen image between opaque black and transparent over time seconds, counted
    /// with TimeManager's deltaTime. Moving it to the last sibling draws it over the other
    /// children. A fade-in ends by hiding the image, while a fade-out leaves it active and black,
    /// covering the screen. Color.Lerp clamps the ratio, so an overshooting last frame lands
    /// exactly on the end color.
    /// </summary>
    IEnumerator FadeUpdate(bool fadeIn, float time)
    {
        float deltaTime = 0f;

        fade.gameObject.SetActive(true);
        fade.transform.SetAsLastSibling();
        fade.color = fadeIn ? Color.black : new Color(0f, 0f, 0f, 0f);

        // With time 0 the loop never runs: a fade-in hides the image at once, and a fade-out
        // leaves it active but transparent.
        while (deltaTime < time)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            fade.color = Color.Lerp(fadeIn ? Color.black : new Color(0f, 0f, 0f, 0f),
                fadeIn ? new Color(0f, 0f, 0f, 0f) : Color.black, deltaTime / time);
        }

        if (fadeIn)
        {
            fade.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the area map only while no edit mode is active; otherwise the tap does nothing.
    /// </summary>
    public void OnMap()
    {
        if (GameManager.inst.editState == GameManager.EditState.None)
        {
            areaUI.Init();
            GameManager.inst.gameState = GameManager.GameState.Area;
            AreaManager.inst.areaUI.ChangeBaseCampImage();
        }
    }

    public void OnMenu()
    {
        SoundManager.inst.Play2DSE("Sound/Pop02");
        menu.gameObject.SetActive(true);
        OpenMenu = true;
    }

    public void OnNoticeAndQuestion()
    {
        Application.OpenURL("https://community.example/game");
    }

    public void OnFaceBook()
    {
        // The flag is set before the page opens, and the push to the special request reference is
        // started without waiting for it to finish.
        RemoteRecordManager.inst.facebookLiked = true;

        FirebaseManager.GetRequestReference("special").Push().SetValueAsync("facebook");
        Application.OpenURL("https://social.example/game");
    }

    public void SetActiveLoading(bool active)
    {
        loadingPopup.gameObject.SetActive(active);
    }

    /// <summary>
    /// Reads activeInHierarchy, so if a parent is inactive this reports false even after
    /// SetActiveLoading(true).
    /// </summary>
    public bool IsActiveLoading()
    {
        return loadingPopup.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Picks a status-bar anchor by item kind. Money goes to its currency's anchor: fur, medal,
    /// jelly, any of the four event currencies, or coin for anything else. Interior and snack have
    /// their own anchors, and every other kind uses goods. Each call looks the canvas up by tag
    /// again.
    /// </summary>
    public Vector3 GetRewardTargetPosition(ItemKind kind, string itemKey = null)
    {
        Vector3 result;
        switch (kind)
        {
            case ItemKind.Money:
                if (itemKey == ItemNames.Fur)
                    result = GameUtils.WorldToUIPosition(fur.position, mainCanvas.transform as RectTransform, MeowCamera.cam);
                else if (itemKey == ItemNames.Medal)
                    result = GameUtils.WorldToUIPosition(medal.position, mainCanvas.transform as RectTransform, MeowCamera.cam);
                else if (itemKey == ItemNames.Jelly)
                    result = GameUtils.WorldToUIPosition(jelly.position, mainCanvas.transform as RectTransform, MeowCamera.cam);
                else if (itemKey == ItemNames.Event1 || itemKey == ItemNames.Event2 || itemKey == ItemNames.Event3 || itemKey == ItemNames.Event4)
                    result = GameUtils.WorldToUIPosition(eventMoney.position, mainCanvas.transform as RectTransform, MeowCamera.cam);
                else
                    result = GameUtils.WorldToUIPosition(coin.position, mainCanvas.transform as RectTransform, MeowCamera.cam);
                break;
            case ItemKind.Interior:
                result = GameUtils.WorldToUIPosition(interior.position, mainCanvas.transform as RectTransform, MeowCamera.cam);
                break;
            case ItemKind.Snack:
                result = GameUtils.WorldToUIPosition(snack.position, mainCanvas.transform as RectTransform, MeowCamera.cam);
                break;
            default:
                result = GameUtils.WorldToUIPosition(goods.position, mainCanvas.transform as RectTransform, MeowCamera.cam);
                break;
        }


        return result;
    }

    /// <summary>
    /// 인테리어 묵시집 나가기 버튼.
    /// </summary>
    public void SetEscInteriorButton(bool value)
    {
        // Hidden through alpha and raycast blocking rather than deactivation, so the object stays
        // active while invisible and unclickable.
        escInteriorButton.alpha = value ? 1 : 0;
        escInteriorButton.blocksRaycasts = value;
    }

    public Vector3 ViewReward(Sprite sprite, double value, string title, string explain, bool isCat = false)
    {
        return rewardPopup.AddChainPopup(sprite, value, title, explain, isCat);
    }
    #endregion

    #region 중복 소스 //-----------------------------------------------------------------------------------------

    /// <summary>
    /// Asks before quitting. Button 0 is no and button 1 is ok, and only result 1 quits; the sound
    /// plays for either answer. The no button is switched to sprite variant 1 when it has a
    /// SpriteChanger.
    /// </summary>
    public void QuitMessage()
    {
        var dialog = UIEventHandler.Alert(mainCanvas.transform as RectTransform, result =>
        {
            SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
            if (result == 1)
            {
                Application.Quit();
            }
        },
        UIStringKey.application_quit_message,
                                    new string[] { UIStringKey.application_quit_no, UIStringKey.application_quit_ok });

        var spriteChanger = dialog.buttons[0].GetComponent<SpriteChanger>();
        if (spriteChanger != null)
        {
            spriteChanger.Change(1);
        }
        else
        {
            Logger.LogError("SpriteChanger 없음.");
        }
    }

    public void SetState(HidableUI.UIState state)
    {
        hidableUI.SetUIState(state);
    }

    public void SetToggleNothing()
    {
        hidableUI.ToggleNothing();
    }

    /// <summary>
    /// Shows the blocking panel and restarts its timer, so repeated calls keep the lock until the
    /// latest timeOut rather than the first.
    /// </summary>
    public void LockUI(float timeOut)
    {
        lockPanel.gameObject.SetActive(true);

        if (lockPanelCoroutine != null)
        {
            StopCoroutine(lockPanelCoroutine);
        }
        lockPanelCoroutine = StartCoroutine(LockPanelTimeOut(timeOut));
    }

    /// <summary>
    /// Also works when nothing is locked; it then only hides the panel.
    /// </summary>
    public void UnlockUI()
    {
        if (lockPanelCoroutine != null)
        {
            StopCoroutine(lockPanelCoroutine);
            lockPanelCoroutine = null;
        }

        lockPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Looks up each panel under the parent, inactive ones included, and hides it, so each of these
    /// component types must exist there.
    /// </summary>
    public void DisableAll()
    {
        transform.parent.GetComponentInChildren<StatusBar>(true).gameObject.SetActive(false);
        transform.parent.GetComponentInChildren<ResearchResult>(true).gameObject.SetActive(false);
        transform.parent.GetComponentInChildren<AreaUI>(true).gameObject.SetActive(false);
        transform.parent.GetComponentInChildren<MenuUI>(true).gameObject.SetActive(false);
        transform.parent.GetComponentInChildren<QuestDetailView>(true).gameObject.SetActive(false);
        OpenMenu = false;
    }

    /// <summary>
    /// vel is the duration in seconds. Stopping a running fade first lets the new one start cleanly
    /// from its own fixed start color.
    /// </summary>
    public void Fade(bool fadeIn, float vel = 0.5f)
    {
        if (fadeCoroutine != null)
        {
            StopCoroutine(fadeCoroutine);
        }

        fadeCoroutine = StartCoroutine(FadeUpdate(fadeIn, vel));
    }

    /// <summary>
    /// Reads the button state that Awake and OnUnlockMap set, so true means the map is unlocked.
    /// </summary>
    public bool UnlockMap()
    {
        return mapButton.interactable;
    }

    /// <summary>
    /// Does nothing at the base camp; anywhere else it moves to DEFAULT_AREA_KEY.
    /// </summary>
    public void OnMoveCamp()
    {
        if (AreaManager.inst.currentAreaInfo.kind != AreaKind.BaseCamp)
            AreaManager.inst.ChangeArea(AreaManager.inst.DEFAULT_AREA_KEY, true, false);
    }

    private void OnUnlockMap(string key, UnlockDatabase.UnlockInfo info)
    {
        // Other keys are ignored. On UI_Map the handler removes itself, so the map is enabled only
        // once.
        if (key == "UI_Map")
        {
            IDatabase<UnlockDatabase>.inst.RemoveUnlockEvent(OnUnlockMap);

            mapButton.interactable = true;
            mapImage.gameObject.SetActive(false);
            mapLabel.gameObject.SetActive(true);
            LevelLabel.gameObject.SetActive(true);
        }
    }
    #endregion
}
