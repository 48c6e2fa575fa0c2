/*
 * One tile in the interior list. Init fills the entry's fixed data once, Refresh restyles the tile
 * for the state InteriorUI.Refresh computes, and OnClick opens the detail viewer with that state
 * when the game allows it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class InteriorElement : MonoBehaviour
{
    [SerializeField]
    private SpriteChanger frame, label; // 구매 미구매
    [SerializeField]
    private Image interior;
    [SerializeField]
    private Image moneyKind;
    [SerializeField]
    private Text priceLabel;
    [SerializeField]
    private Text nameLabel;
    [SerializeField]
    private Image priceLine;
    [SerializeField]
    private RectTransform placeCatCount;
    [SerializeField]
    private Text campLevelLabel;
    [SerializeField]
    private SpriteChanger stateImage;

    public enum State
    {
        Locked,
        Store,
        Bought,
        Placed,
        Change,
    }
    /// <summary>
    /// Set by Init; InteriorUI.Refresh matches tiles to bought and placed interiors through
    /// info.key.
    /// </summary>
    public ItemDatabase.InteriorInfo info { get; private set; }
    private InteriorUI interiorUI;
    private State state;

    public void Init(InteriorUI interiorUI, ItemDatabase.InteriorInfo info, Sprite sprite, State state)
    {
        this.interiorUI = interiorUI;
        this.interior.sprite = sprite;
        this.info = info;
        nameLabel.text = info.name;

		campLevelLabel.text = info.explain2;

        moneyKind.sprite = AtlasManager.Get("MoneyAtlas").Find(this.info.priceKind.ToString());
        // uiType is checked first: uiType 1 shows label sprite 0, a Particular kind shows sprite
        // 1, and anything else hides the label.
        if (info.uiType == 1)
        {
            label.visible = true;
            label.Change(0);
        }
        else if (info.kind == InteriorKind.Particular)
        {
            label.visible = true;
            label.Change(1);
        }
        else
        {
            label.visible = false;
        }

        // Each child is one slot and is shown while its index is below info.size. For example,
        // size 2 with four children shows the first two.
        for (int i = 0; i < placeCatCount.childCount; i++)
        {
            placeCatCount.GetChild(i).gameObject.SetActive(this.info.size > i);
        }
    }

    public void OnClick()
    {
        if( GameManager.inst.gameState == GameManager.GameState.Research )
        {
            // 구매,상세보기 불가
            return;
        }

        // Outside the base camp, clicking only shows a failure alert and no details.
        if (!AreaManager.inst.IsBaseCamp())
        {
            UIEventHandler.Alert(UI.mainCanvas.transform as RectTransform, (result) =>
            {
                SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02", string.Empty);
            }, UIStringKey.interior_message_place_fail, UIStringKey.confirm);
            return;
        }

        // Locked tiles never open the detail viewer; all other states pass their state through.
        if (state != State.Locked)
        {
            interiorUI.ViewDetail(this.interior.sprite, info.key, state);
        }
    }

    /// <summary>
    /// Change has no case here, so refreshing with it updates only the stored state and the outline
    /// colour.
    /// </summary>
    public void Refresh(State state)
    {
        this.state = state;
        switch (this.state)
        {
            case State.Locked:
                // Locked draws the icon at half alpha and shows the price without the price line;
                // Store shows both.
                this.interior.color = new Color(1, 1, 1, 0.5f);
                label.alpha = 0.5f;
                moneyKind.gameObject.SetActive(true);
                priceLabel.gameObject.SetActive(true);
                priceLabel.text = GameUtils.NumberToUnitString(info.price);
                nameLabel.text = info.name;
                stateImage.Change(0);
                frame.Change(0);
                priceLine.gameObject.SetActive(false);
                break;
            case State.Store:
                this.interior.color = Color.white;
                label.alpha = 1f;
                moneyKind.gameObject.SetActive(true);
                priceLabel.gameObject.SetActive(true);
                priceLabel.text = GameUtils.NumberToUnitString(info.price);
                priceLine.gameObject.SetActive(true);
                nameLabel.text = info.name;
                stateImage.Change(0);
                frame.Change(0);
                break;
            case State.Bought:
                this.interior.color = Color.white;
                label.alpha = 1f;
                moneyKind.gameObject.SetActive(false);
                priceLabel.gameObject.SetActive(false);
                priceLine.gameObject.SetActive(false);
                nameLabel.text = info.name;
                stateImage.Change(0);
                frame.Change(1);
                break;
            case State.Placed:
                this.interior.color = Color.white;
                label.alpha = 1f;
                moneyKind.gameObject.SetActive(false);
                priceLabel.gameObject.SetActive(false);
                priceLine.gameObject.SetActive(false);
                nameLabel.text = info.name;
                stateImage.Change(1);
                frame.Change(1);
                break;
        }
        // The outline colour is computed in every state, even when the price label is hidden,
        // using the same rounded-price test as the detail viewer.
        priceLabel.GetComponent<NicerOutline>().effectColor = GameUtils.RoundMatricPrefix(info.price) <= UserDatabase.inst.GetMoney(info.priceKind) ? GameProperty.TRUE_COLOR : GameProperty.FALSE_COLOR;
    }
}
