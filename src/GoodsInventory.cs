/*
 * Builds and runs an inventory panel that shows either consumable goods with their counts or
 * totems with their levels. Start reads the item definitions, creates one pooled element for each
 * goods and each totem under one shared layout, subscribes to goods-count and totem-use changes,
 * and then hides the panel. OnEnable and the view toggles call Refresh, which shows only the
 * elements of the current view whose unlock keys pass and whose owned count is above zero.
 * TryUseGoods and SetActiveGoods write to the user database, then update the elements and the
 * player status. The static inst holds the instance whose Awake ran last.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using VelvoMex;

public class GoodsInventory : MonoBehaviour, ILayerUI
{
    [SerializeField]
    private Button goodsButton;

    [SerializeField]
    private RectTransform layout;

    [SerializeField]
    private CanvasGroup group;

    [SerializeField]
    private GoodsDetailView goodsDetailView;

    [SerializeField]
    private TotemDetailView totemDetailView;

    [SerializeField]
    private ResourceViewer resourceViewer;

    [SerializeField]
    private Text empty;

    [SerializeField]
    private ToggleGroup toggleGroup;

    [SerializeField]
    private SlotViewer slotViewer;

    /// <summary>
    /// OnChange casts a toggle's sibling index straight to this enum, so the toggles under the
    /// toggle group must be ordered NonConsumable first, then Consumable.
    /// </summary>
    public enum ViewState
    {
        NonConsumable,
        Consumable,
    }

    public static GoodsInventory inst { get; private set; }

    /// <summary>
    /// Starts false and is set near the end of Start. While it is false, OnEnable skips Refresh,
    /// because the element arrays and userDB are not filled before Start runs.
    /// </summary>
    private bool initialize;

    /// <summary>
    /// goods and goodsElements are parallel: element i always shows goods[i]. Refresh and
    /// TryUseGoods index both arrays with the same i.
    /// </summary>
    private ItemDatabase.GoodsInfo[] goods = new ItemDatabase.GoodsInfo[0];

    private GoodsElement[] goodsElements = new GoodsElement[0];

    /// <summary>
    /// totems and totemElements are parallel in the same way as goods and goodsElements.
    /// </summary>
    private ItemDatabase.TotemInfo[] totems = new ItemDatabase.TotemInfo[0];

    private TotemElement[] totemElements = new TotemElement[0];

    private ItemDatabase itemDB;

    private UserDatabase userDB;

    private Toggle[] toggles;

    /// <summary>
    /// Defaults to NonConsumable, the first enum value, so the first Refresh shows totems and the
    /// slot viewer.
    /// </summary>
    private ViewState viewState;

    // Use this for initialization
    void Awake ()
    {
        inst = this;
        // The true argument also collects toggles on inactive children.
        toggles = toggleGroup.GetComponentsInChildren<Toggle>(true);
        for (int i = 0; i < toggles.Length; i++)
        {
            toggleGroup.RegisterToggle(toggles[i]);
        }
    }
	
    void OnEnable()
    {
        if (!initialize)
            return;
        
        // The toggles are registered with the group again each time the panel is re-enabled after
        // setup.
        for (int i = 0; i < toggles.Length; i++)
        {
            toggleGroup.RegisterToggle(toggles[i]);
        }
        
        Refresh();
    }

	void Start ()
    {
        itemDB = IDatabase<ItemDatabase>.inst;
        userDB = IDatabase<UserDatabase>.inst;
        goods = IDatabase<ItemDatabase>.inst.goods;
        goodsElements = new GoodsElement[goods.Length];
        for (int i = 0; i < goods.Length; i++)
        {
            // The owned count only sets the first label text here. Refresh rewrites it later.
            var count = userDB.GetGoodsCount(goods[i].key);
            goodsElements[i] = ObjectPoolManager.inst.GetObjectComponent<GoodsElement>("GoodsElement");
            // The icon is looked up in the item atlas by the goods key.
            goodsElements[i].Init(this, goodsDetailView, goods[i], AtlasManager.Get(ItemKind.Item, true).Find(goods[i].key));
            goodsElements[i].text = GameUtils.NumberToUnitString(count);
            goodsElements[i].transform.SetParent(layout, false);
        }

        totems = IDatabase<ItemDatabase>.inst.totem;
        totemElements = new TotemElement[totems.Length];
        for (int i = 0; i < totems.Length; i++)
        {
            totemElements[i] = ObjectPoolManager.inst.GetObjectComponent<TotemElement>("TotemElement");
            totemElements[i].Init(this, totemDetailView, totems[i], AtlasManager.Get(ItemKind.Totem, true).Find(totems[i].key));
            // The label shows a level computed from the owned totem count, formatted as "Lv "
            // followed by the number.
            totemElements[i].text = string.Format("Lv {0}", Calculator.GetTotemLevel(totems[i], IDatabase<UserDatabase>.inst.GetTotemCount(totems[i].key)).ToString());
            totemElements[i].transform.SetParent(layout, false);
        }

        // Puts the panel at the anchor origin, whatever position it was given in the scene.
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        userDB.AddGoodsChangeListener(OnChangeGoodsCount);
        CampManager.AddChangeUseTotemListener(OnChangeUseTotem);

        // Until the "UI_Item" unlock is reached, the goods button is hidden by an added
        // CanvasGroup with alpha 0 that takes no input. OnUnlockGoods is registered to undo this.
        if (!IDatabase<UnlockDatabase>.inst.IsUnlockKey("UI_Item"))
        {
            var canvasGroup = goodsButton.gameObject.AddComponent<CanvasGroup>();
            canvasGroup.alpha = 0f;
            canvasGroup.interactable = false;
            IDatabase<UnlockDatabase>.inst.AddUnlockEvent(OnUnlockGoods);
        }

        initialize = true;
        // initialize is set before deactivating, so the next OnEnable runs Refresh.
        gameObject.SetActive(false);
    }

    public void OnHideLayer()
    {
        Close();
    }

    public void OnChange(Toggle toggle)
    {
        if (toggle.isOn)
        {
            MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/DropScroll09 - Mono");
            viewState = (ViewState)toggle.transform.GetSiblingIndex();
            Refresh();
            // A vertical normalized position of 1 scrolls the list back to the top.
            GetComponentInChildren<ScrollRect>().verticalNormalizedPosition = 1f;
        }
    }

    public void OnUnlockGoods(string key, UnlockDatabase.UnlockInfo info)
    {
        if (key == "UI_Item")
        {
            var canvasGroup = goodsButton.GetComponent<CanvasGroup>();
            canvasGroup.interactable = true;
            canvasGroup.alpha = 1f;
            // After alpha and interactivity are restored, the added CanvasGroup is destroyed. The
            // listener then unregisters itself, so this runs only once.
            Destroy(canvasGroup);
            IDatabase<UnlockDatabase>.inst.RemoveUnlockEvent(OnUnlockGoods);
        }
    }

    void OnChangeGoodsCount(string key)
    {
        // Refreshes only while visible and only when the goods view is showing, since only that
        // view displays goods counts.
        if (gameObject.activeInHierarchy && viewState == ViewState.Consumable)
        {
            Refresh();
        }
    }

    void OnChangeUseTotem(string key, bool use)
    {
        if (gameObject.activeInHierarchy && viewState == ViewState.NonConsumable)
        {
            Refresh();
        }
    }

    public void OnViewSlot()
    {
        slotViewer.gameObject.SetActive(true);
        slotViewer.Refresh();
        MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Pop02");
    }

    void Refresh()
    {
        // The empty label is shown first and hidden as soon as any element qualifies, so it stays
        // visible only when nothing is shown.
        empty.gameObject.SetActive(true);
        if (viewState == ViewState.Consumable)
        {
            for (int i = 0; i < goods.Length; i++)
            {
                goodsElements[i].text = GameUtils.NumberToUnitString(userDB.GetGoodsCount(goods[i].key));
                // A goods element is visible only when its unlock keys pass and at least one unit
                // is owned. With a count of 0 it is hidden even when unlocked.
                if (IDatabase<UnlockDatabase>.inst.IsUnlockKeys(goods[i].unlockKeys) 
                    && userDB.GetGoodsCount(goods[i].key) > 0)
                {
                    goodsElements[i].gameObject.SetActive(true);
                    empty.gameObject.SetActive(false);
                }
                else
                {
                    goodsElements[i].gameObject.SetActive(false);
                }

                // The animator is first stopped. Toggle-type goods then animate according to
                // whether the goods is marked in use, and all other goods stay stopped.
                goodsElements[i].StartAnimator(false);
                if (goodsElements[i].type == GoodsType.toggle)
                {
                    goodsElements[i].StartAnimator(userDB.GetUseGoods(goodsElements[i].key));
                }
                else
                {
                    goodsElements[i].StartAnimator(false);
                }
            }

            // Hides every totem element so that only the goods view is visible.
            for (int i = 0; i < totemElements.Length; i++)
            {
                totemElements[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < totems.Length; i++)
            {
                if (IDatabase<UnlockDatabase>.inst.IsUnlockKeys(totems[i].unlockKeys)
                    && userDB.GetTotemCount(totems[i].key) > 0)
                {
                    totemElements[i].gameObject.SetActive(true);
                    totemElements[i].text = string.Format("Lv {0}", Calculator.GetTotemLevel(totems[i], IDatabase<UserDatabase>.inst.GetTotemCount(totems[i].key)).ToString());
                    empty.gameObject.SetActive(false);
                }
                else
                {
                    totemElements[i].gameObject.SetActive(false);
                }

                // A totem's animator runs while that totem is in use at the camp, whether or not
                // its element is visible.
                totemElements[i].StartAnimator(CampManager.inst.IsUsedTotem(totemElements[i].key));
            }

            for (int i = 0; i < goodsElements.Length; i++)
            {
                goodsElements[i].gameObject.SetActive(false);
            }
        }

        // The slot viewer is shown and refreshed only in the totem view.
        if(viewState == ViewState.NonConsumable)
        {
            slotViewer.gameObject.SetActive(true);
            slotViewer.Refresh();
        }
        else
        {
            slotViewer.gameObject.SetActive(false);
        }
    }

    public void OnClose()
    {
        Close();
    }

    void Close()
    {
        // Clears the UI's open-menu flag before hiding the panel.
        UI.inst.OpenMenu = false;
        gameObject.SetActive(false);
        MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02");
    }

    public void SetUseGoods(string key, bool use)
    {
        userDB.SetUseGoods(key, use);
    }

    void UseGoods(ItemDatabase.GoodsInfo info)
    {
        // Remaining time is added in ticks: info.time is in seconds and is multiplied by
        // 10,000,000 ticks per second. For example, a time of 30 adds 300,000,000 ticks, and the
        // current UTC ticks are passed along with it.
        userDB.AccumGoodsRemainingTicks(info.key, TimeManager.inst.utcNow.Ticks, (long)(info.time * 10000000f));
        // 보스 고양이 소환권일때.
        if (info.key == ItemNames.CallBossCat)
        {
            // For the boss summon, the boss of the current area has its cooldown set to 0. The cat
            // schedule is then reset and the area cat is made to appear.
            string key = IDatabase<AreaDatabase>.inst.areaInfo[AreaManager.inst.GetCurrentAreaKey()].bossName;
            IDatabase<BossDatabase>.inst.SetAreaCatCoolDownTime(key, 0);
            
            CatScheduleManager.inst.ResetSchedule(1f);
            CatScheduleManager.inst.AppearAreaCat();
        }
    }

    public bool TryUseGoods(string key)
    {
        // Returns false without consuming anything when the boss summon cannot appear now (after
        // showing an alert) or when no unit is owned. Otherwise it takes exactly one unit, logs
        // the use, applies the effect and returns true.
        ItemDatabase.GoodsInfo info = itemDB.GetGoodsInfo(key);
        if (info.key == ItemNames.CallBossCat)
        {
            if (!CatScheduleManager.inst.ShouldAppearAreaBoss())
            {
                UIEventHandler.Alert(UI.inst.GetComponentInParent<Canvas>().transform as RectTransform, (result) =>
                {
                    MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02");
                }, UIStringKey.goods_message_not_find_bosscat, UIStringKey.confirm);

                return false;
            }
        }

        if (userDB.GetGoodsCount(info.key) <= 0)
            return false;
        userDB.AccumGoodsCount(info.key, -1);
        FirebaseManager.LogEventUseGoods(info.key);
        UseGoods(info);
        // When the last unit was just used (for example, a count going from 1 to 0), the matching
        // element is hidden right away without a full Refresh.
        if (userDB.GetGoodsCount(info.key) <= 0)
        {
            for (int i = 0; i < goods.Length; i++)
            {
                if (goods[i].key == info.key)
                {
                    goodsElements[i].gameObject.SetActive(false);
                }
            }
        }
        UserManager.inst.UpdateStatus();
        return true;
    }

    public bool IsActiveGoods(string key)
    {
        return true;
    }

    public void SetActiveGoods(string key, bool use)
    {
        if (use && !IsActiveGoods(key))
        {
            Logger.LogError("활성화 할 수 없는데 활성화 시도함. " + key);
        }
        
        // Stores the use flag first. Broom goods then pass the owned count to the resource viewer
        // when turned on, or 0 when turned off. All other goods update the player status instead.
        ItemDatabase.GoodsInfo info = itemDB.GetGoodsInfo(key);
        userDB.SetUseGoods(info.key, use);
        if (IDatabase<ItemDatabase>.inst.GetGoodsInfo(key).key == ItemNames.Broom)
        {
            resourceViewer.SetCurrentBroom(key, use ? userDB.GetGoodsCount(key) : 0);
        }
        else
        {
            UserManager.inst.UpdateStatus();
        }
        
        Refresh();
    }
}
