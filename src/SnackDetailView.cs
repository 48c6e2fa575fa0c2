/*
 * Confirms the use of one snack. Init shows its picture, name and explanation and allows OK only
 * while the player owns at least one. OK hands the use to the SnackInventory passed in and closes
 * the view.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;
using VelvoMex;

public class SnackDetailView : MonoBehaviour, ILayerUI
{
    [SerializeField] private Image image;
    [SerializeField] private Text title;
    [SerializeField] private Text explainLabel;
    [SerializeField] private Text message;
    [SerializeField] private Button okButton;
    
    private SnackInventory inventory;
    private ItemDatabase.SnackInfo info;
    private bool isUseSnack;

    /// <summary>
    /// Starts centered and hidden until a SnackElement opens it.
    /// </summary>
    private void Awake()
    {
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        gameObject.SetActive(false);
    }
    
    public void Init(SnackInventory inventory, ItemDatabase.SnackInfo info, Sprite sprite)
    {
        SoundManager.inst.Play2DSE("Sound/Pop02");
        
        image.sprite = sprite;
        this.inventory = inventory;
        this.info = info;
        // The count is read once here, so ownership is fixed until the next Init.
        isUseSnack = IDatabase<UserDatabase>.inst.GetSnackCount(info.key) > 0;

        title.text = info.name;
        explainLabel.text = info.explain;
        
        message.enabled = !isUseSnack;
        okButton.interactable = isUseSnack;
    }

    /// <summary>
    /// With none owned, OK only plays its sound and the view stays open.
    /// </summary>
    public void OnOK()
    {
        if (isUseSnack)
        {
            inventory.TryUseSnack(info.key);
            gameObject.SetActive(false);
        }
        
        SoundManager.inst.Play2DSE("Sound/DropBook01 - Mono");
    }

    public void OnNo()
    {
        Close();
    }

    /// <summary>
    /// OnNo and OnHideLayer both close through here, so both play the leaving sound.
    /// </summary>
    private void Close()
    {
        SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
        gameObject.SetActive(false);
    }

    public void OnHideLayer()
    {
        Close();
    }
}
