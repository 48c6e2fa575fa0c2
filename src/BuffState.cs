/*
 * Shows a row of buff icons for timed snacks, goods, a rare-cat buff and a boss buff, each with a
 * progress fill. Awake builds one pooled BuffElement per snack and per goods entry. These icons
 * live in arrays that share indices with the cached start and expiration ticks. Start fills those
 * ticks from UserDatabase and subscribes to its change callbacks, which then update single
 * entries. Each Update compares the ticks with the current UTC time and shows or hides icons. When
 * any icon's visibility changes, it refreshes the user status and calls the listeners added
 * through AddChangeBuffStateListener.
 */
using UnityEngine;
using UnityEngine.Events;

public class BuffState : MonoBehaviour
{
    /// <summary>
    /// Last visibility applied to an icon. Init is the enum's default value, so freshly allocated
    /// arrays make the first Update call SetActive for every entry.
    /// </summary>
    private enum ActiveState
    {
        Init,
        Active,
        Inactive
    }
    private const long MAX_TICS = 59990000000;

    private readonly string TOGGLE_TEXT = GoodsType.toggle.ToString();
    
    [SerializeField] private CanvasGroup layout;
    [SerializeField] private ResourceViewer resourceViewer;
    [SerializeField] private BossBuffElement bossBuffElement;
    
    private SpriteAtlas buffAtlas;

    private ItemDatabase.SnackInfo[] snacks;
    private BuffElement[] snackElements;
    private ActiveState[] snackLastActive;
    private long[] snackExpiration;
    private long[] snackStart;
    
    private ItemDatabase.GoodsInfo[] goods;
    private BuffElement[] goodsElements;
    private ActiveState[] goodsLastActive;
    private long[] goodsExpiration;
    private long[] goodsStart;
    private bool[] goodsIsUse;

    private BuffElement rareCatElement;
    
    private UserDatabase userDB;

    private UnityAction onChangeBuffState;

    public static BuffState inst { get; private set; }

    /// <summary>
    /// Runs before Start, so every cache array and icon already exists when Start reads
    /// UserDatabase and registers callbacks that index into them.
    /// </summary>
    private void Awake()
    {
        inst = this;

        buffAtlas = AtlasManager.Get("BuffIconAtlas", true);
        snacks = IDatabase<ItemDatabase>.inst.snack;
        snackElements = new BuffElement[snacks.Length];
        snackLastActive = new ActiveState[snacks.Length];
        snackExpiration = new long[snacks.Length];
        snackStart = new long[snacks.Length];
        // Icons are added under the layout in snack order, then goods, then the rare-cat icon,
        // which fixes their order in the row.
        for (var i = 0; i < snacks.Length; i++)
        {
            snackElements[i] = ObjectPoolManager.inst.GetObjectComponent<BuffElement>("BuffElement");
            snackElements[i].transform.SetParent(layout.transform, false);
            snackElements[i].Init(snacks[i].key.ToString(), buffAtlas.Find(snacks[i].key.ToString()));
        }

        goods = IDatabase<ItemDatabase>.inst.goods;
        goodsElements = new BuffElement[goods.Length];
        goodsLastActive = new ActiveState[goods.Length];
        goodsExpiration = new long[goods.Length];
        goodsStart = new long[goods.Length];
        goodsIsUse = new bool[goods.Length];
        for (var i = 0; i < goods.Length; i++)
        {
            goodsElements[i] = ObjectPoolManager.inst.GetObjectComponent<BuffElement>("BuffElement");
            goodsElements[i].transform.SetParent(layout.transform, false);
            goodsElements[i].Init(goods[i].key, buffAtlas.Find(goods[i].key));
        }

        rareCatElement = ObjectPoolManager.inst.GetObjectComponent<BuffElement>("BuffElement");
        rareCatElement.transform.SetParent(layout.transform, false);
        // The rare-cat icon starts hidden with no key or sprite; Update supplies the sprite when a
        // rare-cat buff appears.
        rareCatElement.Init(string.Empty, null);
        rareCatElement.gameObject.SetActive(false);
    }

    private void Start()
    {
        userDB = IDatabase<UserDatabase>.inst;
        for (var i = 0; i < snackExpiration.Length; i++)
        {
            snackExpiration[i] = userDB.GetSnackExpirationTicks(snacks[i].key);
            snackStart[i] = userDB.GetSnackStartTicks(snacks[i].key);
        }

        // Keeps the cached snack ticks current after Start, so Update reads arrays instead of
        // querying the database each frame.
        userDB.AddChangeSnackRemainingTicksListener(OnChangeSnackRemainingTime);
        
        for (var i = 0; i < goodsExpiration.Length; i++)
        {
            goodsExpiration[i] = userDB.GetGoodsExpirationTicks(goods[i].key);
            goodsStart[i] = userDB.GetGoodsStartTicks(goods[i].key);
        }

        userDB.AddChangeGoodsRemainingTicksListener(OnChangeGoodsRemainingTime);

        for (var i = 0; i < goodsIsUse.Length; i++)
        {
            goodsIsUse[i] = userDB.GetUseGoods(goods[i].key);
        }
    }

    private void Update()
    {
        // Nothing is recomputed while the layout is fully transparent, so icons and the catnip
        // time scale keep their last values until it is shown again.
        if (layout.alpha <= 0)
            return;

        var tick = TimeManager.inst.utcNow.Ticks;
        var refresh = false;

        for (var i = 0; i < snacks.Length; i++)
        {
            var remainTicks = snackExpiration[i] - tick;
            if (remainTicks < 0)
            {
                remainTicks = 0;
                snackElements[i].progress = 0;
            }
            else
            {
                // Progress falls linearly from 1 at the start tick to 0 at expiration. For
                // example, start 1000, expiration 2000 and now 1500 give 1 - 500/1000 = 0.5.
                snackElements[i].progress = 1.0f - (tick - snackStart[i]) / (float)(snackExpiration[i] - snackStart[i]);
            }
            
            // An entry counts as active up to and including its expiration tick. Visibility is
            // only touched on the first frame or when this state flips, and that is also what
            // marks the frame for refresh.
            var newState = snackExpiration[i] >= tick ? ActiveState.Active : ActiveState.Inactive;
            if (snackLastActive[i] == ActiveState.Init || snackLastActive[i] != newState)
            {
                snackElements[i].gameObject.SetActive(newState == ActiveState.Active);
                snackLastActive[i] = newState;
                refresh = true;
            }

            if (snacks[i].key == SnackKind.Snack_Catnip)
            {
                // While catnip has time left, animations run at the configured catnip value plus
                // one, so 0.5 gives a scale of 1.5. At or after expiration the scale goes back to
                // 1.
                TimeManager.inst.animationTimeScale = remainTicks > 0 ? IDatabase<ItemDatabase>.inst.snackAbility.snack_Catnip + 1 : 1;
            }
        }

        for (var i = 0; i < goods.Length; i++)
        {
            // Toggle-type goods have no timer: their icon follows the stored on/off flag and
            // always shows a full bar.
            if (goods[i].type == TOGGLE_TEXT)
            {
                // Outside area 0, toggle goods are hidden, and hiding counts as a change only if
                // the icon was showing.
                if (AreaManager.inst.GetCurrentAreaInfo() != 0)
                {
                    if (goodsElements[i].gameObject.activeInHierarchy)
                    {
                        goodsElements[i].gameObject.SetActive(false);
                        refresh = true;
                    }
                }
                else
                {
                    var info = IDatabase<ItemDatabase>.inst.GetGoodsInfo(goodsElements[i].key);
                    // The broom is never shown as a buff, and hiding it does not set refresh.
                    if (info.key == ItemNames.Broom)
                    {
                        goodsElements[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        var newState = userDB.GetUseGoods(goodsElements[i].key) ? ActiveState.Active : ActiveState.Inactive;
                        if (goodsLastActive[i] == ActiveState.Init || goodsLastActive[i] != newState)
                        {
                            goodsElements[i].gameObject.SetActive(userDB.GetUseGoods(goodsElements[i].key));
                            goodsLastActive[i] = newState;
                            refresh = true;
                        }   
                    }
                }

                goodsElements[i].progress = 1;
            }
            else
            {
                // Timed goods follow the same expiry, progress and visibility rules as snacks,
                // without the catnip side effect.
                var remainTicks = goodsExpiration[i] - tick;
                if (remainTicks < 0)
                {
                    remainTicks = 0;
                    goodsElements[i].progress = 0;
                }
                else
                {
                    goodsElements[i].progress = 1.0f - (tick - goodsStart[i]) / (float)(goodsExpiration[i] - goodsStart[i]);
                }

                var newState = goodsExpiration[i] >= tick ? ActiveState.Active : ActiveState.Inactive;
                if (goodsLastActive[i] == ActiveState.Init || goodsLastActive[i] != newState)
                {
                    goodsElements[i].gameObject.SetActive(newState == ActiveState.Active);
                    goodsLastActive[i] = newState;
                    refresh = true;
                }
            }
        }

        // Status is recomputed and listeners are called at most once per frame, however many icons
        // changed.
        if (refresh)
        {
            UserManager.inst.UpdateStatus();
            onChangeBuffState?.Invoke();
        }

        var rareCat = CatScheduleManager.inst.rareCat;
        // The rare-cat icon is shown only at the base camp while a rare cat is in its Buff state,
        // has time left and has a sprite. In every other case it is hidden.
        if (!AreaManager.inst.IsBaseCamp())
        {
            if (rareCatElement.gameObject.activeInHierarchy)
            {
                rareCatElement.gameObject.SetActive(false);
            }
        }
        else if (rareCat != null && rareCat.state == RareCat.State.Buff && rareCat.expirationTicks - tick > 0 && rareCat.buffSprite != null)
        {
            if (!rareCatElement.gameObject.activeInHierarchy)
            {
                rareCatElement.gameObject.SetActive(true);
                rareCatElement.Init(rareCatElement.key, rareCat.buffSprite);
                // If refresh was set, listeners were already called this frame, so this avoids a
                // second call.
                if (!refresh)
                    onChangeBuffState?.Invoke();
            }
            
            // The buff time is in seconds and a second is 10,000,000 ticks. A 30-second buff with
            // 150,000,000 ticks left therefore shows 0.5.
            rareCatElement.progress = (rareCat.expirationTicks - tick) / (rareCat.property.rareCatBuffTime * 10000000f);
        }
        else
        {
            if (rareCatElement.gameObject.activeInHierarchy)
            {
                rareCatElement.gameObject.SetActive(false);
            }
        }

        var bossQueue = CatScheduleManager.inst.bossQueue;
        if (bossQueue.Count > 0)
        {
            if (!bossBuffElement.gameObject.activeInHierarchy)
            {
                bossBuffElement.gameObject.SetActive(true);
            }

            // The boss bar spans from the shared boss start tick to the latest expiration in the
            // queue. It hides once even that expiration has passed.
            var bossLastTicks = 0L;
            for (var i = 0; i < bossQueue.Count; i++)
                bossLastTicks = System.Math.Max(bossLastTicks, bossQueue[i].expirationTicks);

            if (bossLastTicks < tick)
                bossBuffElement.gameObject.SetActive(false);
            else
                bossBuffElement.progress =  1.0f - (tick - CatScheduleManager.inst.bossStartTicks) / (float)(bossLastTicks - CatScheduleManager.inst.bossStartTicks);
        }
        else
        {
            if (bossBuffElement.gameObject.activeInHierarchy)
            {
                bossBuffElement.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Listeners accumulate into one multicast delegate. Each is called when a frame changes icon
    /// visibility and when the rare-cat icon appears.
    /// </summary>
    public void AddChangeBuffStateListener(UnityAction onChangeBuffState)
    {
        if (this.onChangeBuffState == null)
            this.onChangeBuffState = onChangeBuffState;
        else
            this.onChangeBuffState += onChangeBuffState;
    }

    /// <summary>
    /// Registered with UserDatabase in Start. It reloads only the first entry with that kind; a
    /// kind not in the list is ignored.
    /// </summary>
    public void OnChangeSnackRemainingTime(SnackKind kind)
    {
        for (var i = 0; i < snacks.Length; i++)
        {
            if (snacks[i].key == kind)
            {
                snackExpiration[i] = userDB.GetSnackExpirationTicks(kind);
                snackStart[i] = userDB.GetSnackStartTicks(kind);
                break;
            }
        }
    }

    /// <summary>
    /// Goods are matched by key string, and only the first match is reloaded.
    /// </summary>
    public void OnChangeGoodsRemainingTime(string key)
    {
        for (var i = 0; i < goods.Length; i++)
        {
            if (goods[i].key == key)
            {
                goodsExpiration[i] = userDB.GetGoodsExpirationTicks(key);
                goodsStart[i] = userDB.GetGoodsStartTicks(key);
                break;
            }
        }
    }
}
