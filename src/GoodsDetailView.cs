/*
 * Popup that shows one inventory item's image, name and description and decides what its confirm
 * and cancel buttons do. Init must run before any button handler, because it stores the inventory,
 * the item info and the isGoods and available flags that the handlers read. Toggle items are
 * switched on or off through the inventory, while other items are consumed through TryUseGoods and
 * reported to quest tracking. Two specific items can only be used in the boss area; elsewhere the
 * popup becomes a single confirm button that just closes it. The handlers hide the object rather
 * than destroying it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Gpm.Ui;
using UnityEngine.Events;

public class GoodsDetailView : MonoBehaviour, ILayerUI
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private Text goodsName;
    [SerializeField]
    private Text explain;
    [SerializeField]
    private Text message;
    [SerializeField]
    private Button noButton;
    [SerializeField]
    private Button yesButton;

    private GoodsInventory inventory;
    private ItemDatabase.GoodsInfo info;
    private bool isGoods;
    private bool available;
    private bool isToggle;

    private void Awake()
    {
        // The panel is reset to its anchor and hidden at start; a GoodsElement click activates it
        // again.
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        gameObject.SetActive(false);
    }

    public void Init(GoodsInventory inventory, ItemDatabase.GoodsInfo info, Sprite sprite)
    {
        SoundManager.inst.Play2DSE("Sound/Pop02");
        // The item's type string is compared with the enum member's name, so it must spell that
        // name exactly.
        isToggle = info.type == GoodsType.toggle.ToString();
        this.inventory = inventory;
        this.info = info;
        // isGoods is true only when the user owns at least one of this item.
        isGoods = IDatabase<UserDatabase>.inst.GetGoodsCount(info.key) > 0 ? true : false;

        image.sprite = sprite;
        goodsName.text = info.name;
        explain.text = info.explain;

        noButton.gameObject.SetActive(true);

        if (isToggle == true)
        {
            noButton.GetComponentInChildren<Text>().text = UIStringKey.inactive;
            // For a toggle item, the activate button is enabled when the item is already in use;
            // otherwise it follows the inventory's IsActiveGoods.
            yesButton.interactable = IDatabase<UserDatabase>.inst.GetUseGoods(info.key) == true ? true : this.inventory.IsActiveGoods(info.key);
            yesButton.GetComponentInChildren<Text>().text = UIStringKey.active;
        }
        else
        {
            noButton.GetComponentInChildren<Text>().text = UIStringKey.cancel;
            yesButton.interactable = true;
            yesButton.GetComponentInChildren<Text>().text = UIStringKey.use;
        }

        // available is reset on every Init so one item's state cannot carry over to the next; it
        // stays false when the user owns none, which makes the yes button only close the popup.
        available = false;
        if (isGoods == true)
        {
            if (this.info.key == ItemNames.IncenseBurner || this.info.key == ItemNames.CallBossCat)
            {
                // Outside the boss area these two items cannot be used: cancel is hidden and yes
                // is relabelled confirm, while available stays false so pressing it only closes
                // the popup.
                if (AreaManager.inst.GetCurrentAreaInfo() == AreaKind.BossArea)
                {
                    message.text = string.Format(UIStringKey.goods_message_use);
                    available = true;
                }
                else
                {
                    message.text = string.Format(UIStringKey.goods_message_not_used_with_camp);
                    noButton.gameObject.SetActive(false);
                    yesButton.GetComponentInChildren<Text>().text = UIStringKey.confirm;
                }
            }
            else
            {
                message.text = string.Format(UIStringKey.goods_message_use);
                available = true;
            }
        }
    }

    public void OnHideLayer()
    {
        Close();
    }

    public void OnYesButton()
    {
        // An unusable item closes without the sound or the map refresh.
        if (available == false)
        {
            gameObject.SetActive(false);
            return;
        }

        if (isGoods == true)
        {
            if (info.type == GoodsType.toggle.ToString())
            {
                // An item already in use skips this block and goes straight to the refresh and
                // close below.
                if(IDatabase<UserDatabase>.inst.GetUseGoods(info.key) == false) //사용중이 아니라면
                {
                    if (inventory.IsActiveGoods(info.key))
                    {
                        inventory.SetActiveGoods(info.key, true);
                    }
                    else
                    {
                        // When the inventory reports the item as not active, an alert is shown
                        // instead, and its callback plays the sound once it is dismissed.
                        UIEventHandler.Alert(GetComponentInParent<Canvas>().transform as RectTransform, (int result) => { SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02"); }, UIStringKey.goods_message_no_seat, UIStringKey.confirm);
                    }
                }
            }
            else if (inventory.TryUseGoods(info.key) == true)
            {
                // Two quest targets each advance by one: a general one and one built from the item
                // key.
                QuestManager.inst.CheckQuestTarget("ITEM_USE_ALL", 1);
                QuestManager.inst.CheckQuestTarget("ITEM_USE_" + info.key, 1);
                if (info.key == ItemNames.CallBossCat)
                {
                    inventory.OnClose();
                    gameObject.SetActive(false);
                }
            }
        }
        UI.inst.RefreshMap();
        gameObject.SetActive(false);
        SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
    }

    public void OnNoButton()
    {
        if (info.type == GoodsType.toggle.ToString())
        {
            // Cancel turns a toggle item off in the inventory; other items are only closed.
            inventory.SetActiveGoods(info.key, false);
        }
        UI.inst.RefreshMap();
        Close();
    }

    public void OnClose()
    {
        Close();
    }
    private void Close()
    {
        SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
        gameObject.SetActive(false);
    }
}
