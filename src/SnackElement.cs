/*
 * A snack slot button. Clicking it uses the snack at once when fast use is on, and otherwise opens
 * the shared detail view for confirmation. Clicks do nothing during research.
 */
using Firebase.Analytics;
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;

public class SnackElement : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private Text label;

    private ItemDatabase.SnackInfo info;
    private SnackInventory inventory;
    private SnackDetailView detailView;

    /// <summary>
    /// Lets the owner set the slot's label text and show or hide it.
    /// </summary>
    public string text
    {
        get { return label.text; }
        set { label.text = value; }
    }

    public bool textVisible
    {
        get { return label.enabled; }
        set { label.enabled = value; }
    }

    public void Init(SnackInventory inventory, SnackDetailView detailView, ItemDatabase.SnackInfo info, Sprite sprite)
    {
        this.info = info;
        this.inventory = inventory;
            
        this.detailView = detailView;
        
        image.sprite = sprite;
    }

    public void OnClick()
    {
        if(GameManager.inst.gameState == GameManager.GameState.Research)
            return;

        // Fast use skips the detail view, so no ownership check happens here; the inventory's
        // TryUseSnack handles that case.
        if (GameOption.fastSnackUse)
        {
            inventory.TryUseSnack(info.key);
        }
        else
        {
            detailView.gameObject.SetActive(true);
            detailView.Init(inventory, info, image.sprite);
        }
    }
}
