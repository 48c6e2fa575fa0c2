/*
 * Purchase confirmation popup for one event interior. It hides itself on Start, and
 * EventUI.ViewDetail shows it and fills it through Init with names, sprites, buff text and price.
 * The caller passes the purchase action as onComplete. Confirming runs that action, while
 * cancelling or hiding the layer only closes the popup.
 */
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class EventDetailView : MonoBehaviour, ILayerUI {
    [SerializeField]
    Text itemName;
    [SerializeField]
    Image image;
    [SerializeField]
    Text explain;
    [SerializeField]
    Text explain2;
    [SerializeField]
    Image moneyKind;
    [SerializeField]
    Text moneyText;
    [SerializeField]
    Button yesButton;

    private GameDatabase.EventData eventInfo;
    private ItemDatabase.InteriorInfo interiorInfo;
    private UnityAction onComplete;

    void Start() {
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        gameObject.SetActive(false);
    }

    public void Init(GameDatabase.EventData eventInfo, ItemDatabase.InteriorInfo interiorInfo, Sprite itemSprite, Sprite moneySprite, UnityAction onComplete) {
        MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Pop02");
        this.onComplete = onComplete;
        this.eventInfo = eventInfo;
        this.interiorInfo = interiorInfo;

        itemName.text = interiorInfo.name;
        image.sprite = itemSprite;
        explain.text = interiorInfo.explain;
        // Items larger than one get an extra highlighted warning line appended below the
        // description.
        if (this.interiorInfo.size > 1)
            explain.text += string.Format("\n\n<color=#FF8200FF>{0}</color>", UIStringKey.interior_warning_big);
        explain2.text = GameUtils.ToBuffString(this.interiorInfo.possessionBuff, this.interiorInfo.possessionBuffData);
        // Confirming is allowed only when the event-currency balance covers the full price. The
        // price text is coloured from the same result.
        yesButton.interactable = this.eventInfo.price <= IDatabase<UserDatabase>.inst.GetMoney(IDatabase<GameDatabase>.inst.GetEventMoneyKind());

        moneyKind.sprite = moneySprite;
        moneyText.text = GameUtils.CommaString((int)this.eventInfo.price);
        moneyText.color = yesButton.interactable ? GameProperty.TRUE_COLOR : GameProperty.FALSE_COLOR;
    }

    /// <summary>
    /// The popup only fires onComplete and hides. Any money check or server request belongs to the
    /// supplied callback.
    /// </summary>
    public void OnYesButton() {
        MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Level Up 1");
        if (onComplete != null)
            onComplete();

        gameObject.SetActive(false);
    }

    public void OnNoButton() {    
        Close();
    }

    /// <summary>
    /// Closing the layer goes through the same path as the No button, so both play the same sound
    /// and hide the popup.
    /// </summary>
    public void OnHideLayer() {
        Close();
    }

    void Close() {
        MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02");
        gameObject.SetActive(false);
    }
}
