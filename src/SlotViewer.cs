/*
 * Shows the totem slots. SlotViewer.Refresh walks its slot elements in order and sets a state for
 * each: Use when a used totem has that slot id, Empty for an owned slot with no totem, Extension
 * for the first slot past the owned count, and hidden for any slot after that. An Extension slot
 * shows the next slot's price and opens a purchase prompt, and TryExtension buys the slot through
 * a remote request and refreshes when it succeeds. At base camp, a Use slot asks for confirmation
 * before taking its totem out of use.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using Firebase.Analytics;
using VelvoMex;

public class SlotElement : MonoBehaviour
{
    public enum Type
    {
        Empty,
        Use,
        Extension,
    }

    /// <summary>
    /// One icon atlas is shared by every slot element and loaded on the first Refresh that finds it
    /// null.
    /// </summary>
    private static SpriteAtlas icon;

    [SerializeField]
    public RectTransform lockRoot;

    [SerializeField]
    public UnityEngine.UI.Text price;

    [SerializeField]
    public UnityEngine.UI.Image itemImage;

    private SlotViewer viewer;
    private Type type;
    private string key;
    
    private Color originColor;
    

    public void Refresh(SlotViewer viewer, Type type, string key)
    {
        this.viewer = viewer;
        this.type = type;
        this.key = key;
        if (icon == null)
        {
            icon = AtlasManager.Get("ItemIconAtlas", true);
        }
        switch (type)
        {
            case Type.Empty:
                lockRoot.gameObject.SetActive(false);
                itemImage.gameObject.SetActive(true);
                // Empty keeps the image object active but does not draw it.
                itemImage.enabled = false;
                break;

            case Type.Use:
                lockRoot.gameObject.SetActive(false);
                itemImage.gameObject.SetActive(true);
                itemImage.enabled = true;
                itemImage.overrideSprite = icon.Find(key);
                break;

            case Type.Extension:
                lockRoot.gameObject.SetActive(true);
                itemImage.gameObject.SetActive(false);
                // The price is indexed by the current slot count. With 3 owned slots, slotCost[3]
                // gives the price of the fourth slot.
                price.text = GameUtils.NumberToUnitString(IDatabase<ItemDatabase>.inst.slotCost[IDatabase<UserDatabase>.inst.GetTotemSlotCount()].cost);
                break;
        }
    }

    public void OnClick()
    {
        if (type == Type.Extension)
        {
            viewer.ViewExtensionUI();
        }
        else if (type == Type.Use)
        {
            // A totem can be removed only at base camp. Elsewhere the click does nothing.
            if (!AreaManager.inst.IsBaseCamp())
                return;

            DialogBox dialogBox = UIEventHandler.Alert(GetComponentInParent<Canvas>().transform as RectTransform, (result) =>
            {
                // A result of 1 takes the totem out of use, updates the status and refreshes the
                // viewer. Any other result only plays a sound.
                if (result == 1)
                {
                    CampManager.inst.SetUseTotem(key, false);
                    UserManager.inst.UpdateStatus();
                    viewer.Refresh();
                    MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/DropBook01 - Mono");
                }
                else
                {
                    MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02");
                }
                
            }, UIStringKey.goods_message_alert_inactive, UIStringKey.cancel, UIStringKey.ok);

            // Switches the first dialog button's SpriteChanger to sprite 1, and logs an error if
            // the button has none.
            SpriteChanger changer = dialogBox.buttons[0].GetComponent<SpriteChanger>();
            if(changer != null)
                changer.Change(1);
            else
                Logger.LogError("SpriteChanger 없음.");
        }
    }
}

public class SlotViewer : MonoBehaviour
{
    private SlotElement[] elements;

    private void Awake()
    {
        // The true argument includes inactive children. The order of this array gives each
        // element's slot index i.
        elements = GetComponentsInChildren<SlotElement>(true);
    }

    void OnEnable()
    {
        Refresh();
    }

    public void Refresh()
    {
        List<CampTotemData> totems = CampManager.inst.GetUseTotemAll();
        bool checker = false;
        for (int i = 0; i < elements.Length; i++)
        {
            // SlotCount 보다 큰경우.
            if (IDatabase<UserDatabase>.inst.GetTotemSlotCount() <= i)
            {
                // 한개의 확장자리만 활성화.
                if (!checker)
                {
                    elements[i].Refresh(this, SlotElement.Type.Extension, null);
                    checker = true;
                    elements[i].gameObject.SetActive(true);
                }
                else
                {
                    elements[i].gameObject.SetActive(false);
                }
            }
            else
            {
                elements[i].gameObject.SetActive(true);

                bool checker02 = false;
                // Searches the used totems for one whose id equals slot i. With no match, the slot
                // is Empty.
                for (int j = 0; j < totems.Count; j++)
                {
                    if(totems[j].id == i)
                    {
                        elements[i].Refresh(this, SlotElement.Type.Use, totems[j].key);
                        checker02 = true;
                        break;
                    }
                }

                if (!checker02)
                {
                    elements[i].Refresh(this, SlotElement.Type.Empty, null);
                }
            }
        }
    }

    public void ViewExtensionUI()
    {
        // The cost is found the same way as the slot's price. The confirm option is enabled only
        // when the jelly balance covers it.
        double extensionCost = IDatabase<ItemDatabase>.inst.slotCost[IDatabase<UserDatabase>.inst.GetTotemSlotCount()].cost;

        MeowAlert.inst.InitText(MoneyKind.jelly, extensionCost, UIStringKey.goods_message_extend, string.Empty,
            IDatabase<UserDatabase>.inst.GetMoney(MoneyKind.jelly) >= extensionCost,
            null, delegate
        {
            TryExtension();
        });
    }

    void TryExtension()
    {
        // Returns silently when there is no connection.
        if (!RemoteRecordManager.inst.CheckConnected())
            return;

        double extensionCost = IDatabase<ItemDatabase>.inst.slotCost[IDatabase<UserDatabase>.inst.GetTotemSlotCount()].cost;
        if (IDatabase<UserDatabase>.inst.GetMoney(MoneyKind.jelly) >= extensionCost)
        {
            MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Level Up 1");
            // The slot count goes up, and the view refreshes, only when the remote request reports
            // success. The analytics calls below run right after the coroutine starts, not inside
            // this callback.
            StartCoroutine(RemoteRecordManager.inst.BeginRequest("totem_slot", (success) =>
            {
                if (success)
                {
                    IDatabase<UserDatabase>.inst.AccumTotemSlotCount();
                    Refresh();
                }
            }, 15));

            FirebaseManager.GetRequestReference("totem_slot").Push().SetValueAsync(true);
            FirebaseManager.LogEventSpendVirtualCurrency(MoneyKind.jelly, extensionCost, VirtualCurrencySpendingPoint.totemSlot, new Parameter("slot_count", (long)IDatabase<UserDatabase>.inst.GetTotemSlotCount()));
            FirebaseManager.LogEventExtendTotemSlot(IDatabase<UserDatabase>.inst.GetTotemSlotCount());

        }
    }
    

    public void OnClose()
    {
        gameObject.SetActive(false);
        MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02");
    }
}
