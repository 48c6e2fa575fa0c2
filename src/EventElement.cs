/*
 * One shop slot for an event interior. EventUI.Start creates and initialises it, and
 * EventUI.Refresh refreshes it. Its state (Preparing, Store or Bought) comes from the event's sale
 * flag and whether the user already owns the interior. The state decides the price display,
 * whether the button works, and whether EventUI counts the slot toward the buy-all price. Clicking
 * opens EventUI's detail view with BuyInterior as the confirm action. A successful server request
 * then plays a fly-to-target animation and refreshes the whole event UI.
 */
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class EventElement : MonoBehaviour {
    /// <summary>
    /// Store is the only state in which the button is interactable and the slot counts toward
    /// buy-all totals.
    /// </summary>
    public enum State {
        Preparing,
        Store,
        Bought,
    }

    public string key { get; private set; }

    [SerializeField] Button button;
    [SerializeField] Image itemImage;


    [SerializeField] GameObject priceRoot;
    [SerializeField] Image moneyKindImage;
    [SerializeField] Text moneyPrice;

    [SerializeField] SpriteChanger label;
    [SerializeField] RectTransform placeCatCount;
    [SerializeField] Text preparingText;


    EventUI eventUI;
    ItemDatabase.InteriorInfo interiorInfo;
      
    public GameDatabase.EventData eventInfo;
    public State state; 

    public void Init(EventUI eventUI, string key, Sprite moneyKindImage) {
        this.key = key;
        this.eventUI = eventUI;
        this.eventInfo = IDatabase<GameDatabase>.inst.GetEventInteriorInfo(key);

        itemImage.sprite = AtlasManager.Get(ItemKind.Interior).Find(key);
        this.moneyKindImage.sprite = moneyKindImage;
        moneyPrice.text = GameUtils.CommaString(Mathf.RoundToInt((float)eventInfo.price));

        // Refresh must run before the branch below, because the branch depends on the state it
        // sets.
        Refresh();

        if(state != State.Preparing) {
            // Interior info is loaded only for slots that are not Preparing. Preparing slots hide
            // the label and all size markers.
            interiorInfo = IDatabase<ItemDatabase>.inst.GetInteriorInfo(key);
            // The label shows frame 0 when uiType is 1, frame 1 for Particular interiors, and
            // nothing otherwise; uiType is checked first.
            if (interiorInfo.uiType == 1) {
                label.visible = true;
                label.Change(0);
            } else if (interiorInfo.kind == InteriorKind.Particular) {
                label.visible = true;
                label.Change(1);
            } else {
                label.visible = false;
            }

            // One marker child is shown per unit of size. For example, size 2 with three children
            // shows the first two.
            for (int i = 0; i < placeCatCount.childCount; i++) {
                placeCatCount.GetChild(i).gameObject.SetActive(interiorInfo.size > i);
            }
        } else {
            label.visible = false;
            for (int i = 0; i < placeCatCount.childCount; i++) {
                placeCatCount.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    public void OnClick() {
        if (state == State.Preparing)
            return;

        // This re-checks the event at click time, so a slot opened before the event ended shows
        // the end message instead of the detail view.
        if (IDatabase<GameDatabase>.inst.useEvent == false) {
            UIEventHandler.Alert((RectTransform)UI.mainCanvas.transform, null, UIStringKey.message_event_end, new string[] { UIStringKey.confirm });
            return;
        }

        var moneyKind = IDatabase<GameDatabase>.inst.GetEventMoneyKind();
        if (moneyKind == MoneyKind.Cnt)
            return;
        
        eventUI.ViewDetail(eventInfo, interiorInfo, itemImage.sprite, moneyKindImage.sprite, BuyInterior);
    }

    /// <summary>
    /// The balance is checked again here because it may have changed between opening the detail
    /// view and confirming.
    /// </summary>
    private void BuyInterior() {
        var moneyKind = IDatabase<GameDatabase>.inst.GetEventMoneyKind();
        var price = eventInfo.price;

        if (IDatabase<UserDatabase>.inst.GetMoney(moneyKind) < price) {            
            UIEventHandler.Alert((RectTransform)UI.mainCanvas.transform, (int result) => {
                MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02");
            },
            string.Format(UIStringKey.message_not_have_money, GameUtils.MoneyToString(moneyKind)),
                new string[] { UIStringKey.confirm });
            return;
        }

        MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Level Up 1");

        FirebaseManager.LogEventSpendVirtualCurrency(moneyKind, price, VirtualCurrencySpendingPoint.eventItem,
            new Firebase.Analytics.Parameter("product_id", key));

        // On success the purchased item flies to its reward target. On failure the interiors are
        // reloaded from the remote record.
        StartCoroutine(RemoteRecordManager.inst.BeginRequest("interior", (bool success) => {
            if (success)
                StartCoroutine(DelayItemMoveAnimation());
            else
                RemoteRecordManager.inst.RefreshInteriors();
        }));

        // The purchase is written as the interior key under "buy_event_interior". The outcome
        // arrives through the "interior" request callback started above.
        FirebaseManager.GetRequestReference("buy_event_interior").Push().SetValueAsync(key);

        FirebaseManager.LogEventSpendVirtualCurrency(interiorInfo.priceKind, price, VirtualCurrencySpendingPoint.interior,
                new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterItemName, key));
        FirebaseManager.LogEventGetObject(ItemKind.Interior, key, 1, ItemGetPath.interior);
    }

    public void Refresh() {
        // A sale flag of 1 means the item is on sale. Ownership then chooses Bought over Store,
        // and any other flag means Preparing.
        state = eventInfo.sale == 1 ? (IDatabase<UserDatabase>.inst.IsBoughtInterior(key) ? State.Bought : State.Store) : State.Preparing;
        preparingText.enabled = state == State.Preparing;
        // Bought slots hide the whole price group. Preparing slots keep it and show the preparing
        // text.
        priceRoot.gameObject.SetActive(state != State.Bought);

        button.interactable = state == State.Store;

        moneyPrice.GetComponent<NicerOutline>().effectColor
            = GameUtils.RoundMatricPrefix(eventInfo.price) <= IDatabase<UserDatabase>.inst.GetMoney(IDatabase<GameDatabase>.inst.GetEventMoneyKind())
                ? GameProperty.TRUE_COLOR : GameProperty.FALSE_COLOR;
    }

    /// <summary>
    /// This waits one frame, then waits until loading finishes, so the animation starts from a
    /// settled layout. It ends by refreshing EventUI, which re-reads every slot's state.
    /// </summary>
    public System.Collections.IEnumerator DelayItemMoveAnimation() {
        yield return null;

        while(UI.inst.IsActiveLoading())
            yield return null;

        Vector3 startPos = itemImage.rectTransform.position;
        Vector3 targetPos = UI.inst.GetRewardTargetPosition(ItemKind.Interior, key);
        // The curve's control point is randomised near the start height, so repeated purchases
        // trace different arcs.
        Vector3 ctrlPos = new Vector2(UnityEngine.Random.Range(-10.0f, 10.0f), startPos.y + UnityEngine.Random.Range(-4.0f, 4.0f));

        var sprite = AtlasManager.Get(ItemKind.Interior).Find(key);
        var ani = ObjectPoolManager.inst.GetObjectComponent<ItemMoveAnimation>("ItemMoveAnimation");
        ani.Init(sprite, startPos, targetPos, ctrlPos);
        eventUI.Refresh();
    }
}
