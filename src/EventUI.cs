/*
 * Event shop window. Start creates one EventElement per event data entry under the layout and then
 * hides the window. Init opens it only while the event is active. Refresh updates the
 * event-currency balance, every element's state, and the buy-all price. Buying everything costs
 * jelly, worked out as the shortfall between the total price of buyable items and the
 * event-currency balance, divided by ten. A remaining-time label updates every frame. The window
 * refreshes when the event currency changes while it is visible.
 */
using System;
using System.Collections.Generic;
using VelvoMex;
using JUtils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Events;

using UnityEngine.SceneManagement;

public class EventUI : MonoBehaviour {
    /// <summary>
    /// This is the buy-all request payload: the event-currency balance, the jelly charged and the
    /// keys of the interiors bought. It is serialised to JSON and pushed under "buy_event_all".
    /// </summary>
    private struct BuyAllInfo {
        public int money;
        public int jelly;
        public List<string> interiors;
    }
    EventElement[] elements;

    [SerializeField] EventDetailView detailView;
    [SerializeField] RectTransform layout;

    [SerializeField] Image moneyImage;
    [SerializeField] Text moneyValue;

    [SerializeField] Text eventRemainTime;
    [SerializeField] Button buyAllButton;
    [SerializeField] Image buyAllImage;
    [SerializeField] Text buyAllPriceText;

    int lastSecond = -1;

    void Awake() {
    }

    void Start() {
        elements = new EventElement[IDatabase<GameDatabase>.inst.eventData.Length];
        for (int i = 0; i < IDatabase<GameDatabase>.inst.eventData.Length; i++) {
            var eventData = IDatabase<GameDatabase>.inst.eventData[i];
            elements[i] = ObjectPoolManager.inst.GetNewObjectComponent<EventElement>("EventElement");
            elements[i].transform.SetParent(layout, false);
            elements[i].Init(this, eventData.key, moneyImage.sprite);
        }

        // The money listener is added once here. OnChangeMoney filters out calls made while the
        // window is hidden or loading.
        IDatabase<UserDatabase>.inst.AddMoneyChangeListener(OnChangeMoney);

        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        // Keeps the buy-all button after the element slots in the layout order.
        buyAllButton.transform.SetAsLastSibling();
        gameObject.SetActive(false);
    }

    void Update() {
        UpdateTimeText();
    }

    public void Init() {
        if (IDatabase<GameDatabase>.inst.useEvent == false) {
            UIEventHandler.Alert((RectTransform)UI.mainCanvas.transform, null, UIStringKey.message_event_end, new string[] { UIStringKey.confirm });
            return;
        }
        moneyImage.sprite = AtlasManager.Get(ItemKind.Money).Find(IDatabase<GameDatabase>.inst.property.activeEventKey);

        gameObject.SetActive(true);

        Refresh();

        // Any value other than -1 lets UpdateTimeText write the end message again if the event has
        // already expired.
        lastSecond = -100;
        UpdateTimeText();
    }

    public void OnClose() {
        MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02");
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens a jelly confirmation alert that shows the cost and whether the user can afford it.
    /// BuyAll runs only on confirmation.
    /// </summary>
    public void OnBuyAll() {
        BuyAllInfo info = CalcBuyAllPrice();
        MeowAlert.inst.InitImage(MoneyKind.jelly, info.jelly, buyAllImage.sprite, null, UIStringKey.interior_all_bought, null, info.jelly <= IDatabase<UserDatabase>.inst.GetMoney(MoneyKind.jelly), null, BuyAll);
    }

    public void ViewDetail(GameDatabase.EventData eventInfo, ItemDatabase.InteriorInfo interiorInfo, Sprite itemSprite, Sprite moneySprite, UnityAction onComplete) {
        detailView.gameObject.SetActive(true);
        detailView.Init(eventInfo, interiorInfo, itemSprite, moneySprite, onComplete);
    }

    /// <summary>
    /// The price is recalculated at confirm time, and the purchase aborts silently if jelly is now
    /// short.
    /// </summary>
    void BuyAll() {
        BuyAllInfo info = CalcBuyAllPrice();

        if (info.jelly > IDatabase<UserDatabase>.inst.GetMoney(MoneyKind.jelly))
            return;

        StartCoroutine(RemoteRecordManager.inst.BeginRequest("interior", (bool success) => {
            if (success) {
                // This relies on each element's cached state still being Store. Refresh runs
                // afterwards because it recomputes states from ownership.
                for (int i = 0; i < elements.Length; i++) {
                    if (elements[i].state == EventElement.State.Store) {
                        StartCoroutine(elements[i].DelayItemMoveAnimation());
                        FirebaseManager.LogEventGetObject(ItemKind.Interior, elements[i].key, 1, ItemGetPath.interior);
                    }
                }
                Refresh();
            }
        }));
        FirebaseManager.GetRequestReference("buy_event_all").Push().SetRawJsonValueAsync(JJson.ToJson(info));

        FirebaseManager.LogEventSpendVirtualCurrency(MoneyKind.jelly, info.jelly, VirtualCurrencySpendingPoint.interior, 
                new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterItemName, "event all"));
    }

    public void Refresh() {
        var moneyValue = (float)IDatabase<UserDatabase>.inst.GetMoney(IDatabase<GameDatabase>.inst.GetEventMoneyKind());
        float totalPrice = 0;
        this.moneyValue.text = GameUtils.CommaString(Mathf.RoundToInt(moneyValue));

        for (int i = 0; i < elements.Length; i++) {
            elements[i].Refresh();
            if (elements[i].state == EventElement.State.Store)
                totalPrice += (float)elements[i].eventInfo.price;
        }

        // Worked example: items totalling 1500 with 300 event currency owned give (1500-300)/10 =
        // 120 jelly. Owning 2000 gives a negative value, which is clamped to 0.
        int buyAllPrice = Mathf.RoundToInt((totalPrice - moneyValue) / 10f);
        if (buyAllPrice < 0) buyAllPrice = 0;
        var affordable = buyAllPrice <= (int)IDatabase<UserDatabase>.inst.GetMoney(MoneyKind.jelly);
        buyAllPriceText.text = GameUtils.CommaString(buyAllPrice);
        buyAllPriceText.GetComponent<NicerOutline>().effectColor = affordable ? GameProperty.TRUE_COLOR : GameProperty.FALSE_COLOR;
        // The button stays off when nothing is buyable, even though a price of 0 counts as
        // affordable.
        buyAllButton.interactable = affordable && totalPrice > 0;
    }

    /// <summary>
    /// Uses the same formula as Refresh and also lists the keys of every Store element, for the
    /// request payload.
    /// </summary>
    BuyAllInfo CalcBuyAllPrice() {
        BuyAllInfo ret = new BuyAllInfo();

        //젤리로 계산하기
        ret.money = Mathf.RoundToInt((float)IDatabase<UserDatabase>.inst.GetMoney(IDatabase<GameDatabase>.inst.GetEventMoneyKind()));
        float totalPrice = 0;
        ret.interiors = new List<string>();
        for (int i = 0; i < elements.Length; i++) {
            if (elements[i].state == EventElement.State.Store) {
                totalPrice += (float)elements[i].eventInfo.price;
                ret.interiors.Add(elements[i].key);
            }
        }

        ret.jelly = Mathf.RoundToInt((totalPrice - ret.money) / 10f);
        if (ret.jelly < 0) ret.jelly = 0;

        return ret;
    }

    void UpdateTimeText() {
        // The remaining time is the expiration ticks minus the current UTC ticks. Zero or less
        // means the event has ended.
        var eventRemainTicks = IDatabase<GameDatabase>.inst.eventExpirationTicks - TimeManager.inst.utcNow.Ticks;
        if (eventRemainTicks > 0) {
            var timeSpan = new TimeSpan(eventRemainTicks);
            if (lastSecond != timeSpan.Seconds)
                eventRemainTime.text = string.Format(UIStringKey.time_event, timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        } else if (lastSecond != -1) {
            eventRemainTime.text = UIStringKey.message_event_end;
            lastSecond = -1;
        }
    }

    private void OnChangeMoney(MoneyKind money) {
        if (gameObject.activeInHierarchy == false)
            return;
        if (IDatabase<GameDatabase>.inst.useEvent == false)
            return;
        if (UI.inst.IsActiveLoading())
            return;

        // Money kinds are matched to the event by enum name. Changes to other currencies do not
        // refresh the window.
        if (money.ToString() == IDatabase<GameDatabase>.inst.property.activeEventKey) {
            Refresh();
        }
    }
}
