/*
 * One totem tile in the goods inventory. Init stores the totem info, owning inventory and detail
 * view and sets the icon. OnClick opens the detail view with them, except in Research state.
 */
using UnityEngine;
using UnityEngine.UI;

public class TotemElement : MonoBehaviour
{
    [SerializeField] private Image check;
    [SerializeField] private Image image;
    [SerializeField] private Text value;

    private ItemDatabase.TotemInfo info;
    private GoodsInventory inventory;
    private TotemDetailView detailView;

    public string key
    {
        get;
        set;
    }
    public string text
    {
        get { return value.text; }
        set { this.value.text = value; }
    }
    public bool textVisible
    {
        get { return this.value.enabled; }
        set { this.value.enabled = value; }
    }

    public void Init(GoodsInventory inventory, TotemDetailView detailView, ItemDatabase.TotemInfo info, Sprite sprite)
    {
        this.info = info;
        this.inventory = inventory;
        key = info.key;
        this.detailView = detailView;

        image.sprite = sprite;
    }

    public void OnClick()
    {
        if (GameManager.inst.gameState == GameManager.GameState.Research)
            return;

        // The view is activated before Init, so its own activation callbacks run first.
        detailView.gameObject.SetActive(true);
        detailView.Init(inventory, info, image.sprite);
    }

    public void StartAnimator(bool value)
    {
        // Only shows or hides the check image.
        check.gameObject.SetActive(value);
    }
}
