/*
 * Shows the detail panel for one interior item and performs the one action its state allows:
 * buying, placing, removing, or confirming a swap onto an occupied camp point.
 * InteriorUI.ViewDetail calls Init with the item key and state, and Init fills the texts and shows
 * either the price or the yes-button label. The yes button then runs OnYesButton, which switches
 * on that same stored state. The placement flows pass a callback to CampManager.SetPlaceable. When
 * the chosen point already holds an interior, the callback reopens this viewer in the Change state
 * and keeps the point in prevPoint for OnYesButton to use.
 */
using UnityEngine;
using UnityEngine.UI;

public class InteriorDetailViewer : MonoBehaviour, ILayerUI
{
    [SerializeField]
    private Text itemName;
    [SerializeField]
    private Image image;
    [SerializeField]
    private Text explain;
    [SerializeField]
    private Text explain2;
    [SerializeField]
    private Text yesText;
    [SerializeField]
    private Image moneyKind;
    [SerializeField]
    private Text moneyText;
    [SerializeField]
    private Button yesButton;

    // 소유자 , 구매, 장착 상태업데이트
    private InteriorUI interiorUI;
    /// <summary>
    /// Set only by Init and read by OnYesButton and OnNoButton, so Init must run before either
    /// button acts.
    /// </summary>
    private InteriorElement.State state;
    private string key;
    /// <summary>
    /// Camp point picked during placement that already holds an interior. It is set by the
    /// SetPlaceable callbacks, consumed by the Change branch of OnYesButton, and cleared there.
    /// </summary>
    private CampPoint prevPoint;

    private void Awake()
    {
        // The viewer starts centred and hidden; InteriorUI.ViewDetail calls Init and then
        // activates it.
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        gameObject.SetActive(false);
    }

    public void Init(InteriorUI interiorUI, Sprite sprite, string key, InteriorElement.State state)
    {
        SoundManager.inst.Play2DSE("Sound/Pop02", string.Empty);
        var interiorInfo = ItemDatabase.inst.GetInteriorInfo(key);
        this.interiorUI = interiorUI;
        this.key = key;
        itemName.text = interiorInfo.name;
        image.sprite = sprite;
        explain.text = interiorInfo.explain;
        // Items with a size above 1 get a coloured warning appended after their explanation text.
        if (interiorInfo.size > 1)
        {
            explain.text += string.Format("\n\n<color=#FF8200FF>{0}</color>", UIStringKey.interior_warning_big);
        }
        this.state = state;
        explain2.text = GameUtils.ToBuffString(interiorInfo.possessionBuff, interiorInfo.possessionBuffData);

        switch (this.state)
        {
            case InteriorElement.State.Locked:
                // This branch only hides the panel; InteriorElement.OnClick never opens a Locked
                // item.
                this.gameObject.SetActive(false);
                break;
            case InteriorElement.State.Store:
                yesButton.interactable = true;
                yesText.gameObject.SetActive(false);
                moneyKind.gameObject.SetActive(true);
                moneyKind.sprite = AtlasManager.Get("MoneyAtlas").Find(interiorInfo.priceKind.ToString());
                moneyText.gameObject.SetActive(true);
                moneyText.text = GameUtils.NumberToUnitString(interiorInfo.price);
                // The price turns TRUE_COLOR when the rounded price is at most the user's balance
                // of that money kind. OnYesButton uses the same rounding to test and pay.
                moneyText.color = GameUtils.RoundMatricPrefix(interiorInfo.price) <= UserDatabase.inst.GetMoney(interiorInfo.priceKind) ? GameProperty.TRUE_COLOR : GameProperty.FALSE_COLOR;
                break;
            case InteriorElement.State.Bought:
                yesButton.interactable = true;
                yesText.gameObject.SetActive(true);
                yesText.text = UIStringKey.interior_place;
                moneyKind.gameObject.SetActive(false);
                moneyText.gameObject.SetActive(false);
                break;
            case InteriorElement.State.Placed:
                yesButton.interactable = true;
                yesText.gameObject.SetActive(true);
                yesText.text = UIStringKey.interior_remove;
                moneyKind.gameObject.SetActive(false);
                moneyText.gameObject.SetActive(false);
                break;
            case InteriorElement.State.Change:
                {
                    // The panel is pushed far off-screen instead of deactivated while the alert is
                    // up. The alert callback moves it back to zero before acting.
                    GetComponent<RectTransform>().anchoredPosition = new Vector2(3000f, 3000f);
                    var dialog = UIEventHandler.Alert(transform.GetComponentInParent<Canvas>().transform as RectTransform,
                        (result) =>
                        {
                            GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                            // A result of 1 confirms the swap through OnYesButton; any other
                            // result goes to OnNoButton, which lets the player pick another point.
                            if (result == 1)
                                OnYesButton();
                            else
                                OnNoButton();
                        }, string.Format(UIStringKey.interior_meesage_place, interiorInfo.name), UIStringKey.cancel, UIStringKey.ok);
                    // The first dialog button's SpriteChanger is switched to sprite 1; if it has
                    // none, an error is logged and the dialog still works.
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
                break;
        }
    }

    public void OnYesButton()
    {
        // Acts on the state stored by the last Init, not on the item's current state in the list.
        switch (state)
        {
            case InteriorElement.State.Locked:
                Logger.LogError("여기 들어오면 안됨...", null, this);
                break;
            case InteriorElement.State.Store:
                {
                    // Every purchase except "Box" needs a remote connection. Without one the
                    // method returns early, so the panel stays open.
                    if (key != "Box" && !RemoteRecordManager.inst.CheckConnected())
                        return;
                    var db = ItemDatabase.inst;
                    var userDB = UserDatabase.inst;
                    var interiorInfo = db.GetInteriorInfo(key);
                    // The price is rounded the same way as in Init, so the affordability colour
                    // and this check agree. The same rounded value is deducted and logged.
                    var price = GameUtils.RoundMatricPrefix(interiorInfo.price);
                    // When funds are short, an alert is shown and, for jelly, a random tip toast;
                    // nothing is bought and the panel closes at the end.
                    if (UserDatabase.inst.GetMoney(interiorInfo.priceKind) < price)
                    {
                        UIEventHandler.Alert(UI.mainCanvas.transform as RectTransform, (result) =>
                        {
                            SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02", string.Empty);
                        }, string.Format(UIStringKey.message_not_have_money, GameUtils.MoneyToString(interiorInfo.priceKind)), UIStringKey.confirm);
                        if (interiorInfo.priceKind == MoneyKind.jelly)
                        {
                            Toast.inst.Show(Toast.Type.top, TipDatabase.inst.situationTip["Tip_Notenoughjelly"].randomText, GetInstanceID());
                        }
                    }
                    else
                    {
                        SoundManager.inst.Play2DSE("Sound/Level Up 1", string.Empty);

                        if (key != "Box")
                        {
                            // For keys other than "Box", deduction, refresh and placement all wait
                            // for the remote "interior" request to report success; on failure only
                            // RefreshInteriors runs. The coroutine runs on interiorUI because this
                            // viewer deactivates itself at the end of the method, and Unity stops
                            // coroutines on an inactive object.
                            interiorUI.StartCoroutine(RemoteRecordManager.inst.BeginRequest("interior", (success) =>
                            {
                                if (success)
                                {
                                    // Jelly prices are never deducted locally here, in either
                                    // purchase branch.
                                    if (interiorInfo.priceKind != MoneyKind.jelly)
                                        UserDatabase.inst.AccumMoney(interiorInfo.priceKind, -price);
                                    interiorUI.Refresh();
                                    interiorUI.placingInterior = true;
                                    // In Edit mode the item goes straight onto
                                    // interiorUI.selectCampPoint, the camp is saved, and the whole
                                    // interior UI closes. Otherwise the UI enters placing mode and
                                    // the player picks a point.
                                    if (GameManager.inst.editState == GameManager.EditState.Edit)
                                    {
                                        interiorUI.Refresh();
                                        interiorUI.selectCampPoint.PlaceInterior(key, true);
                                        CampManager.inst.SaveData();
                                        interiorUI.placingInterior = false;
                                        interiorUI.OnClose();
                                    }
                                    else
                                    {
                                        // An occupied point reopens this viewer in Change state
                                        // and remembers the point; an empty point is filled at
                                        // once.
                                        CampManager.inst.SetPlaceable(key, (point) =>
                                        {
                                            if (point.isPlaceInterior)
                                            {
                                                interiorUI.ViewDetail(image.sprite, key, InteriorElement.State.Change);
                                                prevPoint = point;
                                            }
                                            else
                                            {
                                                interiorUI.PlaceInterior(point, key);
                                            }
                                        });
                                        interiorUI.PlacingInterior();
                                    }
                                }
                                else
                                {
                                    RemoteRecordManager.inst.RefreshInteriors();
                                }
                            }, 15));
                        }
                        else
                        {
                            if (interiorInfo.priceKind != MoneyKind.jelly)
                                UserDatabase.inst.AccumMoney(interiorInfo.priceKind, -price);
                            // The "Box" path has no remote request: money is deducted and one unit
                            // is recorded as bought immediately.
                            userDB.BuyInterior(key, 1);
                            interiorUI.Refresh();
                            interiorUI.placingInterior = true;
                            if (GameManager.inst.editState == GameManager.EditState.Edit)
                            {
                                interiorUI.Refresh();
                                interiorUI.selectCampPoint.PlaceInterior(key, true);
                                CampManager.inst.SaveData();
                                interiorUI.placingInterior = false;
                                interiorUI.OnClose();
                            }
                            else
                            {
                                CampManager.inst.SetPlaceable(key, (point) =>
                                {
                                    if (point.isPlaceInterior)
                                    {
                                        interiorUI.ViewDetail(image.sprite, key, InteriorElement.State.Change);
                                        prevPoint = point;
                                    }
                                    else
                                    {
                                        interiorUI.PlaceInterior(point, key);
                                    }
                                });
                                interiorUI.PlacingInterior();
                            }                            
                        }

                        // These analytics and request logs run as soon as the purchase starts,
                        // before the remote callback has reported a result.
                        FirebaseManager.GetRequestReference("buy_interior").Push().SetValueAsync(key);

                        FirebaseManager.LogEventSpendVirtualCurrency(interiorInfo.priceKind, price, VirtualCurrencySpendingPoint.interior,
                            new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterItemName, key));
                        FirebaseManager.LogEventGetObject(ItemKind.Interior, key, 1, ItemGetPath.interior);
                    }
                }
                break;
            case InteriorElement.State.Bought:
                // Bought runs the same placement flow as a finished purchase, without payment.
                interiorUI.placingInterior = true;
                if(GameManager.inst.editState == GameManager.EditState.Edit)
                {
                    interiorUI.Refresh();
                    interiorUI.selectCampPoint.PlaceInterior(key, true);
                    CampManager.inst.SaveData();
                    interiorUI.placingInterior = false;
                    interiorUI.OnClose();
                }
                else
                {
                    CampManager.inst.SetPlaceable(key, (point) =>
                    {
                        if (point.isPlaceInterior)
                        {
                            interiorUI.ViewDetail(image.sprite, key, InteriorElement.State.Change);
                            prevPoint = point;
                        }
                        else
                        {
                            interiorUI.PlaceInterior(point, key);
                        }
                    });
                    interiorUI.PlacingInterior();
                }
                break;
            case InteriorElement.State.Placed:
                // Placed removes the item from the camp and refreshes the list so its tile shows
                // Bought again.
                CampManager.inst.RemoveInterior(key);
                interiorUI.Refresh();
                SoundManager.inst.Play2DSE("Sound/DropBook01 - Mono", string.Empty);
                break;
            case InteriorElement.State.Change:
                // The swap is confirmed: InteriorUI.PlaceInteriorUpdate removes the interior
                // already on prevPoint before placing this one.
                interiorUI.PlaceInterior(prevPoint, key);
                prevPoint = null;
                break;
        }
        // Every branch ends by hiding the viewer, except the early return for a missing
        // connection.
        this.gameObject.SetActive(false);   
    }

    public void OnClose()
    {
        Close();
    }

    public void OnNoButton()
    {
        if (state == InteriorElement.State.Change)
        {
            // Declining a swap resets the list and placing overlay, then restarts point selection
            // with the same callback so the player can choose a different point.
            interiorUI.OnCloseBought();
            CampManager.inst.SetPlaceable(key, (point) =>
            {
                if (point.isPlaceInterior)
                {
                    interiorUI.ViewDetail(image.sprite, key, InteriorElement.State.Change);
                    prevPoint = point;
                }
                else
                {
                    interiorUI.PlaceInterior(point, key);
                }
            });
            interiorUI.PlacingInterior();
        }
        Close();
        // placingInterior stays true only when point selection was restarted, which keeps
        // InteriorUI.TryClose from closing mid-placement; otherwise it is cleared.
        interiorUI.placingInterior = state == InteriorElement.State.Change ? true : false;
    }

    public void OnHideLayer()
    {
        Close();
    }

    private void Close()
    {
        SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02", string.Empty);
        this.gameObject.SetActive(false);
    }
}
