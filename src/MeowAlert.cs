/*
 * Shows a purchase-style confirmation with a price, a message and an OK/No pair, in either a text
 * layout or an image layout. InitText and InitImage choose the layout and fill its fields. Both
 * then go through Init, which sets the price icon and value, enables OK only when the item is
 * purchasable, stores the two callbacks and shows the panel. Either button runs its callback, if
 * one is set, and then Close. Hiding the layer counts as No. The instance assigned in Awake is
 * exposed through inst.
 */
using UnityEngine;

using UIEventListener = VelvoMex.UIEventListener;
using System;
using UnityEngine.UI;
using UnityEngine.Events;

public class MeowAlert : MonoBehaviour, ILayerUI
{
    public enum Type
    {
        Text, Image,
    }

    [SerializeField] private Image moneyKind;
    [SerializeField] private Text moneyValue;
	[SerializeField] private Text message;
    [SerializeField] private Button okButton;

    [Header("Text Layout")]
    [SerializeField] private RectTransform textLayoutRoot;
    [SerializeField] private Text explain;

    [Header("Image Layout")]
    [SerializeField] private RectTransform imageLayoutRoot;
    [SerializeField] private Image image;
    [SerializeField] private Image titleImage;
    [SerializeField] private Text title;
    [SerializeField] private Text imageExplain;

    /// <summary>
    /// Kept until the next Init replaces them; Close does not clear them.
    /// </summary>
    private UnityAction onNo;
    private UnityAction onOk;

    public static MeowAlert inst { get; private set; }

    private void Awake()
    {
        inst = this;
    }

    private void Start()
    {
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        gameObject.SetActive(false);
    }

	public void InitText(MoneyKind kind, double value, string text, string message, bool purchasable, UnityAction onNo, UnityAction onOk)
	{
        textLayoutRoot.gameObject.SetActive(true);
        imageLayoutRoot.gameObject.SetActive(false);

        explain.text = text;

        Init(kind, value, message, purchasable, onNo, onOk);
	}

    public void InitImage(MoneyKind kind, double value, Sprite sprite, string title, string text, string message, bool purchasable, UnityAction onNo, UnityAction onOk)
    {
        textLayoutRoot.gameObject.SetActive(false);
        imageLayoutRoot.gameObject.SetActive(true);

        // The title background image is turned off when the title is null or empty, so the image
        // layout then shows only the picture and the text.
        titleImage.enabled = !string.IsNullOrEmpty(title);
        this.title.text = title;

        image.sprite = sprite;
        imageExplain.text = text;

        Init(kind, value, message, purchasable, onNo, onOk);
    }

    private void Init(MoneyKind kind, double value, string message, bool purchasable, UnityAction onNo, UnityAction onOk)
    {
        SoundManager.inst.Play2DSE("Sound/Pop02");

        this.message.text = message;

        // Cnt selects the cash sprite. The value is passed through CalculateCatAd and rounded to
        // an int before comma formatting, so a result of 1234.6 is shown from 1235.
        if (kind == MoneyKind.Cnt)
        {
            moneyKind.overrideSprite = AtlasManager.Get("MoneyAtlas", true).Find("cash");
            moneyValue.text = GameUtils.CommaString((int)Math.Round(ContentsValue.CalculateCatAd(value)));
        }
        else if (kind >= MoneyKind.event1 && kind <= MoneyKind.event4)
        {
            moneyKind.overrideSprite = AtlasManager.Get("MoneyAtlas", true).Find(kind.ToString());
            moneyValue.text = GameUtils.CommaString((int)Math.Round(ContentsValue.CalculateCatAd(value)));
        }
        else {
            moneyKind.overrideSprite = AtlasManager.Get("MoneyAtlas", true).Find(kind.ToString());
            moneyValue.text = GameUtils.NumberToUnitString(value);
        }
        // When the item can't be bought, OK stays visible but unclickable, leaving No or hiding
        // the layer as the only ways to dismiss.
        okButton.interactable = purchasable;

        this.onNo = onNo;
        this.onOk = onOk;

        gameObject.SetActive(true);
    }

    public void OnOkButton()
	{
        if (onOk != null) { onOk.Invoke(); }
        // The callback runs before Close, so the alert is still active while it runs. Close then
        // clears OpenMenu.
        Close();
    }

	public void OnNoButton()
	{
        if (onNo != null) onNo.Invoke();
        Close();
    }

    private void Close()
	{
        SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
        UI.inst.OpenMenu = false;

        gameObject.SetActive(false);
    }

    public void OnHideLayer()
    {
        // Dismissing by hiding the layer is treated as declining, so onNo runs.
        OnNoButton();
    }
}
