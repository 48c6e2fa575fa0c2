/*
 * One inventory slot button: Init stores the item info, its parsed type and key, and the shared
 * detail popup, and a click opens and fills that popup unless the game is in the Research state.
 * The text and textVisible properties pass through to the count label.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoodsElement : MonoBehaviour
{
    [SerializeField]
    private Image check;
    [SerializeField]
    private Image image;
    [SerializeField]
    private Text value;

    private ItemDatabase.GoodsInfo info;
    private GoodsInventory inventory;
    private GoodsDetailView detailView;

    public GoodsType type { get; set; }
    public string key { get; set; }
    public string text
    {
        get
        {
            return value.text;
        }
        set
        {
            this.value.text = value;
        }
    }
    public bool textVisible
    {
        get
        {
            return this.value.enabled;
        }
        set
        {
            this.value.enabled = value;
        }
    }

    public void Init(GoodsInventory inventory, GoodsDetailView detailView, ItemDatabase.GoodsInfo info, Sprite sprite)
    {
        this.info = info;
        this.inventory = inventory;
        // Enum.Parse throws when info.type does not name a GoodsType member.
        type = (GoodsType)System.Enum.Parse(typeof(GoodsType), info.type);
        key = info.key;
        this.detailView = detailView;

        image.sprite = sprite;
    }

    public void OnClick()
    {
        if (GameManager.inst.gameState == GameManager.GameState.Research)
        {
            return;
        }

        // The shared popup is activated and then filled with this slot's data and the sprite it is
        // currently showing.
        detailView.gameObject.SetActive(true);
        detailView.Init(inventory, info, image.sprite);
    }

    public void StartAnimator(bool value)
    {
        // Shows or hides the check marker for this slot.
        check.gameObject.SetActive(value);
    }
}
