/*
 * Runs the panel for the currently equipped toy. It shows the toy's image, level, current and next
 * damage and upgrade price, and levels the toy up by spending coins. The panel exposes itself as
 * the static inst, which toy list entries use for SetBuyState, ChangeToy and TryUpgradeToy. Awake
 * hides the panel, and OnEnable redraws it each time it is opened. A successful upgrade updates
 * the stored level and coins, logs analytics, recalculates damage, and then refreshes both the toy
 * list and this panel.
 */
using Firebase.Analytics;
using VelvoMex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToyUI : MonoBehaviour, ILayerUI, IEventSystemHandler
{
    public static ToyUI inst { get; private set; }

    [SerializeField]
    ToyChangeUI toyChangeUI;

    [SerializeField]
    Image image;

    [Header("대미지 표시")]
    [SerializeField]
    Text currDmgLabel;
    [SerializeField]
    Text nextDmgLable;

    [Space]
    [SerializeField]
    Text toyDetailLabel;
    [SerializeField]
    Text levelLabel;
    [SerializeField]
    Text price;
    [SerializeField]
    Button upgrade;

    void Awake()
    {
        // Assigned before the object deactivates itself below, so the singleton exists even while
        // the panel is hidden.
        inst = this;

        // Stays disabled until Refresh or a money change runs SetBuyState.
        upgrade.interactable = false;
        // Keeps the upgrade button in step with the coin balance. OnMoneyChange ignores changes
        // while the panel is inactive.
        IDatabase<UserDatabase>.inst.AddMoneyChangeListener(OnMoneyChange);

        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        // The panel starts hidden. Opening it triggers OnEnable, which calls Refresh.
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        Refresh();
    }

    void OnDisable()
    {
        // The toy list is a child popup, so hiding the panel hides the list too.
        toyChangeUI.gameObject.SetActive(false);
    }

    public void OnTryUpgrade()
    {
        TryUpgradeToy(IDatabase<UserDatabase>.inst.GetCurrentToyInfo());
    }

    public void OnClose()
    {
        toyChangeUI.gameObject.SetActive(false);
        gameObject.SetActive(false);

        SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
    }

    public void OnHideLayer()
    {
        toyChangeUI.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    void OnMoneyChange(MoneyKind kind)
    {
        if (gameObject.activeInHierarchy)
        {
            SetBuyState(price, upgrade, IDatabase<UserDatabase>.inst.GetCurrentToyInfo());
        }
    }

    public void OnToyChangeUI()
    {
        SoundManager.inst.Play2DSE("Sound/Pop02");
        toyChangeUI.gameObject.SetActive(true);
    }

    public void Refresh()
    {
        int level = IDatabase<UserDatabase>.inst.GetCurrentToyLevel();
        string key = IDatabase<UserDatabase>.inst.GetCurrentToyKey();

        // An empty key means no toy is equipped. The panel then hides the upgrade button and shows
        // the buy message instead of stats.
        if (string.IsNullOrEmpty(key))
        {
            image.overrideSprite = null;
            upgrade.gameObject.SetActive(false);

            currDmgLabel.text = string.Empty;
            nextDmgLable.text = string.Empty;
            levelLabel.text = string.Empty;
            toyDetailLabel.text = UIStringKey.toy_buy_message;
        }
        else
        {
            ItemDatabase.ToyInfo toyInfo = IDatabase<UserDatabase>.inst.GetCurrentToyInfo();

            image.overrideSprite = AtlasManager.Get("ToyAtlas").Find(toyInfo.key);
            toyDetailLabel.text = UIStringKey.toy_change;
            upgrade.gameObject.SetActive(true);

            // The current damage is read from UserManager, whose value UpdateDamage refreshes
            // after each upgrade.
            currDmgLabel.text = string.Format("{0} <color=#008000>+{1}</color>", UIStringKey.status_damage, GameUtils.NumberToUnitString(UserManager.inst.toyDamage));

            if (IDatabase<UserDatabase>.inst.IsMaxToyLevel(key))
            {
                // At maximum level, SetBuyState below colours this text with FALSE_COLOR but
                // leaves the button interactable.
                price.text = "Max";
                nextDmgLable.text = string.Empty;
            }
            else
            {
                price.text = GameUtils.NumberToUnitString(Calculator.ToyLevelUpPrice(IDatabase<UserDatabase>.inst.GetCurrentToyInfo(), level + 1));
                // Next damage is the current total plus the per-level gain. For example, with
                // toyDamage 50, ToyDamage 10 at level 3 and 14 at level 4, the label shows "+54".
                nextDmgLable.text = string.Format("{0} <color=#008000>+{1}</color>", UIStringKey.status_damage, GameUtils.NumberToUnitString(UserManager.inst.toyDamage + Calculator.ToyDamage(toyInfo, level + 1) - Calculator.ToyDamage(toyInfo, level)));
            }

            levelLabel.text = "Lv " + level;
            SetBuyState(price, upgrade, IDatabase<UserDatabase>.inst.GetCurrentToyInfo());
        }
    }

    /// <summary>
    /// Handles three cases in order. If the toy is affordable, the price turns TRUE_COLOR and the
    /// button is enabled. If it is at maximum level, the price turns FALSE_COLOR and the button
    /// stays enabled. Otherwise the price turns FALSE_COLOR and the button is disabled. The
    /// maximum-level case must come second because IsUpgradable already returns false at maximum
    /// level.
    /// </summary>
    public void SetBuyState(Text priceText, Button upgradeButton, ItemDatabase.ToyInfo toyInfo)
    {
        if (IsUpgradable(toyInfo))
        {
            priceText.color = GameProperty.TRUE_COLOR;
            upgradeButton.interactable = true;
        }
        else if (IDatabase<UserDatabase>.inst.IsMaxToyLevel(toyInfo.key))
        {
            priceText.color = GameProperty.FALSE_COLOR;
            upgradeButton.interactable = true;
        }
        else
        {
            priceText.color = GameProperty.FALSE_COLOR;
            upgradeButton.interactable = false;
        }
    }

    /// <summary>
    /// 장난감 변경
    /// </summary>
    public void ChangeToy(string key)
    {
        IDatabase<UserDatabase>.inst.SetCurrentToyKey(key);
        toyChangeUI.Refresh();
        Refresh();
    }

    /// <summary>
    /// 지금 장난감을 업그레이드 할수 있는지
    /// </summary>
    public bool IsUpgradable(ItemDatabase.ToyInfo info)
    {
        // Checked first, so no price is computed for a level beyond the maximum.
        if (UserDatabase.inst.IsMaxToyLevel(info.key))
        {
            return false;
        }

        double price = GameUtils.RoundMatricPrefix(Calculator.ToyLevelUpPrice(info, IDatabase<UserDatabase>.inst.GetToyLevel(info.key) + 1));
        double money = IDatabase<UserDatabase>.inst.GetMoney(MoneyKind.coin);

        // Equal amounts pass. For example, a price of 1000 with 1000 coins is upgradable.
        return money >= price;
    }

    /// <summary>
    /// 장난감을 업그레이드 시도
    /// </summary>
    public bool TryUpgradeToy(ItemDatabase.ToyInfo info)
    {
        if (IsUpgradable(info))
        {
            SoundManager.inst.Play2DSE("Sound/Level Up 1");

            // The price is computed before the level is raised, so it is the cost of the level
            // being bought. Raising the level first would charge for the level after it.
            double price = GameUtils.RoundMatricPrefix(Calculator.ToyLevelUpPrice(info, IDatabase<UserDatabase>.inst.GetToyLevel(info.key) + 1));

            IDatabase<UserDatabase>.inst.SetToyLevel(info.key, IDatabase<UserDatabase>.inst.GetToyLevel(info.key) + 1);
            // Coins are deducted by adding a negative amount.
            IDatabase<UserDatabase>.inst.AccumMoney(MoneyKind.coin, -price);
            FirebaseManager.LogEventSpendVirtualCurrency(MoneyKind.coin, price, VirtualCurrencySpendingPoint.toy);

            // After the increment, level 1 means the toy was just bought. That counts toward the
            // ToyUnlock achievement and logs a buy event; higher levels log an upgrade event with
            // the new level.
            if (IDatabase<UserDatabase>.inst.GetToyLevel(info.key) == 1)
            {
                IDatabase<AchievementDatabase>.inst.AccumAchievementGoalCount("ToyUnlock", 1);
                FirebaseManager.LogEventBuyToy(info.key);
            }
            else
            {
                FirebaseManager.LogEventUpgradeToy(info.key, IDatabase<UserDatabase>.inst.GetToyLevel(info.key));
            }

            // Recalculates damage so the Refresh below reads the new toyDamage.
            UserManager.inst.UpdateDamage(true);
            QuestManager.inst.CheckQuestTarget("TOY_BUY", 1);

            toyChangeUI.Refresh();
            Refresh();
            return true;
        }

        return false;
    }
}
