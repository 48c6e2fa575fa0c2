/*
 * Drives the shop window: tab toggles pick one content page, and pages are filled once with pooled
 * shop elements. Each frame it updates the attendance button, the free-jelly ad button with its
 * countdown, and the tab marks. Start fills the pages, subscribes to hotdeal and purchase
 * callbacks, selects the Heart page and hides the window; later openings go through OnView,
 * OpenHeart or OpenFree. Change keeps the page, scroll content and toggles in step, and OnChange
 * feeds toggle clicks into it. Next-allowed times stored in RemoteRecordManager gate the
 * attendance and ad buttons.
 */
using System;
using System.Collections;
using Firebase.Analytics;
using VelvoMex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopUI : MonoBehaviour, ILayerUI
{
    /// <summary>
    /// Values double as indices of the pages under dataRoot. They must also match the game object
    /// names of the tab toggles, which Awake and OnChange parse.
    /// </summary>
    public enum ViewState
    {
        Heart,
        Special,
        Exchange,
        Item,
        Free,
        Cnt
    }

    private const int HOTDEAL_COUNT = 2;

    [SerializeField] private RectTransform dataRoot;
    [SerializeField] private RectTransform heartRoot;
    [SerializeField] private RectTransform changeRoot;
    [SerializeField] private RectTransform itemRoot;
    [SerializeField] private RectTransform freeRoot;

    [SerializeField] private ShopDetailView detailViewer;

    [SerializeField] private ToggleGroup toggleGroup;
    [SerializeField] private Image heartMark;
    [SerializeField] private Image freeMark;

    [Header("출석보상")] [SerializeField] private Button attendButton;
    [SerializeField] private Button bonusAttendButton;

    [Header("핫딜, 스페셜 패키지 관련")] [SerializeField] private RectTransform hotdealRoot;
    [SerializeField] private RectTransform specialPackageRoot;

    [Header("광고보고 젤리 얻기")] [SerializeField] private Text adRemainTime;
    [SerializeField] private Button adButton;

    [Header("페이스북 좋아요")] [SerializeField] private Button facebookButton;

    private bool initialize;

    /// <summary>
    /// Seconds component last written to the ad countdown. The value -1 forces the next Free-page
    /// frame to redraw, which is why Change resets it.
    /// </summary>
    private int jellyLastSecond = -1;

    private Toggle[] toggles;
    private ViewState[] toggleState;

    /// <summary>
    /// While false, OnChange ignores toggle callbacks, so setting isOn inside Change does not
    /// re-enter it.
    /// </summary>
    private bool toggleEvent = true;

    private ViewState viewState;

    private ScrollRect scrollRect;

    /// <summary>
    /// True once the stored next attendance tick is at or before now.
    /// </summary>
    public bool attendAd => RemoteRecordManager.inst.nextAttendTime <= TimeManager.inst.utcNow.Ticks;

    public bool attend2Ad => false;

    public bool jellyAd => ADManager.inst.IsShowAds(AdKind.Jelly);

    private void Awake()
    {
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        scrollRect = GetComponentInChildren<ScrollRect>();
        toggles = toggleGroup.GetComponentsInChildren<Toggle>(true);
        toggleState = new ViewState[toggles.Length];
        for (var i = 0; i < toggles.Length; i++)
        {
            // Enum.Parse throws if a toggle's object name is not a ViewState member, so tabs must
            // be named after the enum.
            toggleState[i] = (ViewState) Enum.Parse(typeof(ViewState), toggles[i].gameObject.name);
            toggleGroup.RegisterToggle(toggles[i]);
        }
    }

    private void Start()
    {
        InitHeart();
        InitSpecialPackage();
        InitChange();
        InitItem();
        InitFree();

        IDatabase<UserDatabase>.inst.AddChangeHotdealListener(OnChangeHotdeal);

        InAppPurchaser.inst.AddPurchaseListener(OnPurchase);

        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        // Selecting Heart before hiding makes the window open on that page unless OpenFree picks
        // another.
        Change(ViewState.Heart);

        initialize = true;

        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // The first enable comes before Start has built anything, so it is skipped. Later enables
        // restore input, which stays off if the window closed while DelayItemMoveAnimation was
        // running, and re-register the tabs.
        if (!initialize)
            return;

        GetComponent<CanvasGroup>().interactable = true;
        // Sprite index 1 marks a bonus attendance as available, 0 marks it as unavailable.
        bonusAttendButton.GetComponent<SpriteChanger>().Change(RemoteRecordManager.inst.attendBonusAvailable ? 1 : 0);

        for (var i = 0; i < toggles.Length; i++)
            toggleGroup.RegisterToggle(toggles[i]);
    }

    private void Update()
    {
        var useAttend = attendAd;
        var useBonus = attend2Ad;
        var useFreeJelly = jellyAd;

        // The Heart tab mark follows attendance availability; the Free tab mark follows the jelly
        // ad.
        heartMark.enabled = useAttend || useBonus;
        freeMark.enabled = useFreeJelly;

        if (viewState == ViewState.Heart)
        {
            attendButton.interactable = useAttend;
            bonusAttendButton.interactable = RemoteRecordManager.inst.nextAttendTime2 <= TimeManager.inst.utcNow.Ticks;
        }
        else if (viewState == ViewState.Free)
        {
            if (useFreeJelly)
            {
                if (!string.IsNullOrEmpty(adRemainTime.text))
                {
                    adRemainTime.text = string.Empty;
                }
                adButton.interactable = true;
            }
            else
            {
                var utc = TimeManager.inst.utcNow;
                var next = new DateTime(RemoteRecordManager.inst.nextAdTime);
                var sub = next - utc;

                adButton.interactable = false;
                // The countdown text is rebuilt only when the seconds component of the remaining
                // time changes. It shows only the largest non-zero unit: 1 h 20 m shows the hour
                // count, 5 m 30 s the minutes, 40 s the seconds.
                if (jellyLastSecond != sub.Seconds)
                {
                    var timeString = string.Empty;

                    if (sub.Hours > 0)
                    {
                        timeString = $"{sub.Hours}{UIStringKey.game_utils_hour2}";
                    }
                    else if (sub.Minutes > 0)
                    {
                        timeString = $"{sub.Minutes}{UIStringKey.game_utils_minute}";
                    }
                    else
                    {
                        timeString = $"{sub.Seconds}{UIStringKey.game_utils_second}";
                    }
                    
                    adRemainTime.text = string.Format(UIStringKey.time_free_jelly, timeString);
                    jellyLastSecond = sub.Seconds;
                }
            }

            facebookButton.interactable = !RemoteRecordManager.inst.facebookLiked;
        }
    }

    public void OnAttend()
    {
        if (RemoteRecordManager.inst.CheckConnected())
        {
            // On success the next attendance time is moved a fixed tick count ahead. This turns
            // attendAd false, which disables the button, and then the reward items fly out from
            // the button.
            StartCoroutine(RemoteRecordManager.inst.BeginRequest("attend", success =>
            {
                if (success)
                {
                    RemoteRecordManager.inst.nextAttendTime = TimeManager.inst.utcNow.Ticks + 100000000000L;

                    StartCoroutine(DelayItemMoveAnimation(attendButton.transform.position,
                        IDatabase<ItemDatabase>.inst.GetShopInfo("attend")));
                }
            }, 15));

            // This Firebase write runs alongside the request, not after it. The event is logged
            // only when the write completes without fault or cancellation.
            FirebaseManager.GetRequestReference("attend").Push().SetValueAsync("free").ContinueWith(task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    return;
                }

                if (task.IsCompleted)
                {
                    FirebaseManager.LogEvent("get_daily_reward");
                }
            });
        }
    }

    public void OnBonusAttend()
    {
    }

    public void OnView()
    {
        SoundManager.inst.Play2DSE("Sound/Pop02");
        gameObject.SetActive(true);
    }

    public void OnClose()
    {
        Close();
    }

    public void OnHideLayer()
    {
        Close();
    }

    private void Close()
    {
        SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
        gameObject.SetActive(false);
    }

    public void OnChange(Toggle toggle)
    {
        // Toggles raise events when turning off as well. Only the toggle turning on switches the
        // page, and the scroll then jumps back to the top.
        if (toggleEvent && toggle.isOn)
        {
            SoundManager.inst.Play2DSE("Sound/DropScroll09 - Mono");
            Change((ViewState) Enum.Parse(typeof(ViewState), toggle.gameObject.name));
            GetComponentInChildren<ScrollRect>().verticalNormalizedPosition = 1;
        }
    }

    public void Change(ViewState state)
    {
        toggleEvent = false;

        viewState = state;
        jellyLastSecond = -1;
        Toggle onToggle = null;

        // Pages are matched to the state by child index, so dataRoot's child order must follow the
        // ViewState order. The shown page becomes the scroll view's content.
        for (var i = 0; i < dataRoot.childCount; i++)
        {
            var data = dataRoot.GetChild(i);
            if ((int) state == i)
            {
                data.gameObject.SetActive(true);
                scrollRect.content = data as RectTransform;
            }
            else
            {
                data.gameObject.SetActive(false);
            }
        }

        for (var i = 0; i < toggles.Length; ++i)
        {
            toggles[i].isOn = toggleState[i] == viewState;
            if (toggleState[i] == viewState)
                onToggle = toggles[i];
        }

        // NotifyToggleOn lets the group turn the other toggles off, keeping a single tab on.
        if (onToggle != null)
            toggleGroup.NotifyToggleOn(onToggle);

        // Switching pages also closes any open item detail.
        detailViewer.gameObject.SetActive(false);

        toggleEvent = true;
    }

    public void InteractableToggles()
    {
        for (var i = 0; i < toggles.Length; ++i)
            toggles[i].interactable = true;
    }

    public void ViewDetail(ShopElement element, Sprite moneyKind, Sprite priceKind, string price)
    {
        detailViewer.gameObject.SetActive(true);
        detailViewer.Init(this, element, moneyKind, priceKind, price);
    }

    public void OpenHeart()
    {
        OnView();
        Change(ViewState.Heart);
    }

    public void OpenFree()
    {
        OnView();
        Change(ViewState.Free);
    }

    /// <summary>
    /// A purchase with key attend_bonus_7 unlocks the bonus attendance and updates its sprite at
    /// once; other keys are ignored here.
    /// </summary>
    private void OnPurchase(string key)
    {
        if (key == "attend_bonus_7")
        {
            RemoteRecordManager.inst.attendBonusAvailable = true;
            bonusAttendButton.GetComponent<SpriteChanger>().Change(RemoteRecordManager.inst.attendBonusAvailable ? 1 : 0);
        }
    }

    /// <summary>
    /// Existing hotdeal elements go back to the pool before the list is rebuilt, so it reflects the
    /// user's current hotdeals.
    /// </summary>
    private void OnChangeHotdeal()
    {
        var objects = hotdealRoot.GetComponentsInChildren<ShopElement>(true);
        for (var i = 0; i < objects.Length; i++)
        {
            ObjectPoolManager.inst.Return(objects[i]);
        }

        InitHeart();
    }

    private void InitHeart()
    {
        var hotdeals = IDatabase<UserDatabase>.inst.GetHotdeals();

        for (var i = 0; i < hotdeals.Length; i++)
        {
            // Elements are placed under hotdealRoot, the hotdeal list on the Heart page.
            var element = ObjectPoolManager.inst.GetNewObjectComponent<ShopElement>("ShopElement");
            element.transform.SetParent(hotdealRoot, false);
            element.Init(this, hotdeals[i], ViewState.Heart);
        }
    }

    private void InitSpecialPackage()
    {
        var sp = IDatabase<ItemDatabase>.inst.specialPackage;
        for (var i = 0; i < sp.Length; i++)
        {
            var element = ObjectPoolManager.inst.GetNewObjectComponent<ShopElementExtend>("ShopElementExtend");
            element.transform.SetParent(specialPackageRoot, false);
            element.Init(this, sp[i], ViewState.Special);
        }
    }

    private void InitChange()
    {
        // Jelly and exchange entries share the Exchange page, with jellies first.
        var jellys = IDatabase<ItemDatabase>.inst.jelly;
        for (var i = 0; i < jellys.Length; i++)
        {
            var element = ObjectPoolManager.inst.GetNewObjectComponent<ShopElement>("ShopElement");
            element.transform.SetParent(changeRoot, false);
            element.Init(this, jellys[i], ViewState.Exchange);
        }

        var exchanges = IDatabase<ItemDatabase>.inst.exchange;
        for (var i = 0; i < exchanges.Length; i++)
        {
            var element = ObjectPoolManager.inst.GetNewObjectComponent<ShopElement>("ShopElement");
            element.transform.SetParent(changeRoot, false);
            element.Init(this, exchanges[i], ViewState.Exchange);
        }
    }

    private void InitItem()
    {
        var golds = IDatabase<ItemDatabase>.inst.goodsSet;
        for (var i = 0; i < golds.Length; i++)
        {
            var element = ObjectPoolManager.inst.GetNewObjectComponent<ShopElement>("ShopElement");
            element.transform.SetParent(itemRoot, false);
            element.Init(this, golds[i], ViewState.Item);
        }
    }

    private void InitFree()
    {
    }

    /// <summary>
    /// Blocks shop input while reward icons fly to their targets. It waits out any loading screen,
    /// then sends one icon per item 0.1 s apart, stops after the eleventh, and restores input at
    /// the end.
    /// </summary>
    private IEnumerator DelayItemMoveAnimation(Vector3 startPos, ItemDatabase.ShopInfo info)
    {
        GetComponent<CanvasGroup>().interactable = false;

        while (UI.inst.IsActiveLoading())
            yield return null;

        for (var i = 0; i < info.item.Length; ++i)
        {
            var targetPos = UI.inst.GetRewardTargetPosition(info.type[i], info.item[i]);
            // The curve control point has a random x near zero and a y jittered around the start
            // height.
            var ctrlPos = new Vector2(UnityEngine.Random.Range(-10.0f, 10.0f), startPos.y + UnityEngine.Random.Range(-4.0f, 4.0f));
            var sprite = AtlasManager.Get(info.type[i], true).Find(info.item[i]);
            var item = ObjectPoolManager.inst.GetObjectComponent<ItemMoveAnimation>("ItemMoveAnimation");
            item.Init(sprite, startPos, targetPos, ctrlPos, true);

            yield return new WaitForSeconds(0.1f);

            if (i >= 10) break;
        }

        GetComponent<CanvasGroup>().interactable = true;
    }

    public void OnIGAWorks()
    {
        ADManager.inst.OpenIGAWorksOfferwall();
    }

    public void OnTnk()
    {
        ADManager.inst.OpenTnkFactoryOfferwallFullScreen(UIStringKey.inapp_tnk_title);
    }

    public void OnNas()
    {
        ADManager.inst.OpenNASOfferwall();
    }

    public void OnTapjoy()
    {
        ADManager.inst.OpenTapjoyOfferwall();
    }

    public void OnJellyAd()
    {
        // No ad is offered offline or when the jelly ad is not ready. The button is disabled right
        // away so it cannot be pressed again while the ad plays.
        if (!RemoteRecordManager.inst.CheckConnected())
            return;

        if (ADManager.inst.IsShowAds(AdKind.Jelly))
        {
            ADManager.inst.ShowAds(AdKind.Jelly, HandleShowResult);
            adButton.interactable = false;
        }
    }

    /// <summary>
    /// A finished ad logs the jelly reward, records it remotely and schedules the next ad the
    /// configured cycle ahead; a 600-second cycle adds 6,000,000,000 ticks. Any other result closes
    /// the shop.
    /// </summary>
    private void HandleShowResult(ADManager.AdResult result)
    {
        if (result == ADManager.AdResult.Finish)
        {
            FirebaseManager.LogEventGetObject(ItemKind.Money,
                                                ItemNames.Jelly,
                                                SupportDatabase.inst.property.jellyAdReward,
                                                ItemGetPath.ad);
            FirebaseManager.GetRequestReference("ad").Push().SetValueAsync(true).ContinueWith(task => { });
            RemoteRecordManager.inst.nextAdTime =
                TimeManager.inst.utcNow.Ticks +
                (long) (IDatabase<SupportDatabase>.inst.property.jellyAdRewardCycle * TimeSpan.TicksPerSecond);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
