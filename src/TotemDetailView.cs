/*
 * A detail popup for one totem, with a yes and a no button. Init fills the picture, name and
 * description. If the user owns the totem, Init picks the message and button labels based on
 * whether the player is at base camp and whether a slot is free, and the available flag records
 * whether Yes may equip. OnYesButton equips the totem when that is allowed, OnNoButton takes it
 * out of use, and both end by hiding the view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using VelvoMex;

public class TotemDetailView : MonoBehaviour, ILayerUI
{
    [SerializeField]
    private Image image;

    [SerializeField]
    private Text totemName;

    [SerializeField]
    private Text explain;

    [SerializeField]
    private Text message;

    [SerializeField]
    private Button noButton;

    [SerializeField]
    private Button yesButton;

    private ItemDatabase.TotemInfo info;

    private bool available = false;

    private bool isActiveTotem = false;

    /// <summary>
    /// Both properties read live state each time they are used, based on the current info.
    /// </summary>
    bool haveTotem { get { return IDatabase<UserDatabase>.inst.GetTotemCount(info.key) > 0; } }

    bool useTotem { get { return CampManager.inst.IsUsedTotem(info.key); } }

    void Awake()
    {
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        gameObject.SetActive(false);
    }

    public void Init(GoodsInventory inventory, ItemDatabase.TotemInfo info, Sprite sprite)
    {
        MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Pop02");
        // IsActiveTotem counts over all totem definitions and never reads info, so it can run
        // before info is assigned.
        isActiveTotem = IsActiveTotem();

        this.info = info;
        image.sprite = sprite;
        totemName.text = info.name;
        explain.text = info.explain;
        noButton.gameObject.SetActive(true);
        // Yes is enabled when the totem is already in use or a slot is free.
        yesButton.interactable = (useTotem == true) ? true : isActiveTotem;

        available = false;
        // Only owned totems change the message and labels. available stays false otherwise, so Yes
        // just closes the view.
        if (haveTotem)
        {
            // Away from base camp, only a confirm button is left, and available stays false.
            if (!AreaManager.inst.IsBaseCamp())
            {
                message.text = UIStringKey.goods_message_only_camp;

                noButton.gameObject.SetActive(false);
                yesButton.interactable = true;
                yesButton.GetComponentInChildren<Text>().text = UIStringKey.confirm;
            }
            else if (isActiveTotem == true)
            {
                message.text = UIStringKey.goods_message_use;
                yesButton.GetComponentInChildren<Text>().text = UIStringKey.active;

                available = true;
            }
            else
            {
                if (isActiveTotem == true)
                {
                    message.text = UIStringKey.goods_message_use;
                    available = true;
                }
                else if (yesButton.interactable == true)
                    message.text = UIStringKey.goods_message_use;
                else
                    message.text = UIStringKey.goods_mesage_no_seat_totem;

                yesButton.GetComponentInChildren<Text>().text = UIStringKey.active;
            }
        }
        
    }

    /// <summary>
    /// A버튼을 눌렀을때 사용가능한지.
    /// </summary>
    bool IsActiveTotem()
    {
        // 토템 슬롯에 자리가 남았는지.
        int count = 0;
        // Counts every used totem and returns false once the count reaches the slot count. With 2
        // slots and 2 totems in use, it returns false.
        for (int i = 0; i < IDatabase<ItemDatabase>.inst.totem.Length; i++)
        {
            if (CampManager.inst.IsUsedTotem(IDatabase<ItemDatabase>.inst.totem[i].key))
                count++;
        }

        if (count >= IDatabase<UserDatabase>.inst.GetTotemSlotCount())
            return false;

        return true;
    }

    public void OnYesButton()
    {
        // When equipping is not allowed, Yes only hides the view.
        if (!available)
        {
            gameObject.SetActive(false);
            return;
        }

        // Equips only an owned totem that is not yet in use. On success it adds quest progress for
        // "USE_TOTEM" by 1 and updates the status. Without a free slot it shows an alert instead.
        if (haveTotem && !useTotem)
        {
            if (isActiveTotem == true)
            {
                CampManager.inst.SetUseTotem(info.key, true);
                QuestManager.inst.CheckQuestTarget("USE_TOTEM", 1);
                UserManager.inst.UpdateStatus();
                gameObject.SetActive(false);
                MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/DropBook01 - Mono");
            }
            else
            {
                //show alert no postion
                UIEventHandler.Alert(GetComponentInParent<Canvas>().transform as RectTransform, (result) =>
                {
                    MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02");
                }, UIStringKey.goods_message_no_seat, UIStringKey.confirm);
            }
            
        }

        gameObject.SetActive(false);
    }

    public void OnNoButton()
    {
        // Takes the totem out of use, then refreshes the map and the player status before closing.
        CampManager.inst.SetUseTotem(info.key, false);
        UI.inst.RefreshMap();
        UserManager.inst.UpdateStatus();
        Close();
    }

    public void OnHideLayer()
    {
        Close();
    }

    public void OnClose()
    {
        Close();
    }

    void Close()
    {
        MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02");
        gameObject.SetActive(false);
    }
}
