/*
 * Drives one toy entry in the toy list. Init binds the entry to a toy's info and sprite, and
 * Refresh(state) redraws its labels for the locked, owned and maximum-level cases. OnChange makes
 * an owned toy the current one through ToyUI.ChangeToy. OnTryUpgrade buys or levels up the toy
 * through ToyUI.TryUpgradeToy, asking for confirmation first when the toy is not yet bought. Every
 * path goes through the ToyUI.inst singleton, so the ToyUI panel must have run its Awake before
 * any entry is initialised or clicked.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class ToyElement : MonoBehaviour
{
    public enum State { Lock, None, Use };

    public ItemDatabase.ToyInfo info { get; private set; }

    public UserDatabase userDB
    {
        get
        {
            return UserDatabase.inst;
        }
    }

    [SerializeField]
    SpriteChanger frame;
    [SerializeField]
    Image toyImage;
    [SerializeField]
    Button button;
    [SerializeField]
    Image line;
    [SerializeField]
    Text maxLabel;
    [SerializeField]
    Text nameLabel;
    [SerializeField]
    Text levelLabel;
    [SerializeField]
    Text damamgeLabel;
    [SerializeField]
    Image moneyKind;
    [SerializeField]
    Text moneyValue;
    [SerializeField]
    Image stateImage;
    ToyChangeUI toyChangeUI;
    State state;
    double levelupPrice;

    /// <summary>
    /// 장난감 버튼 초기화
    /// </summary>
    /// <param name="toyChangeUI"> 툴팁 관리 클래스 </param>
    public void Init(ToyChangeUI toyChangeUI, ItemDatabase.ToyInfo info, Sprite sprite, State state)
    {
        this.toyChangeUI = toyChangeUI;
        this.info = info;
        toyImage.sprite = sprite;
        moneyKind.sprite = AtlasManager.Get("MoneyAtlas").Find(MoneyKind.coin.ToString());

        ToyUI.inst.SetBuyState(moneyValue, button, this.info);
    }

    /// <summary>
    /// 장난감 버튼 클릭시 호출(장난감 변경)
    /// </summary>
    public void OnChange()
    {
        if (GameManager.inst.gameState == GameManager.GameState.Research)
        {
            return;
        }

        if (userDB.IsBoughtToy(info.key))
        {
            ToyUI.inst.ChangeToy(info.key);
        }
    }

    /// <summary>
    /// 장남감 레벨업 시도
    /// </summary>
    public void OnTryUpgrade()
    {
        if (userDB.IsBoughtToy(info.key) == false)
        {
            // For an unbought toy, a confirmation is shown with the rounded price and whether it
            // fits the coin balance; the purchase itself runs only in the confirm callback.
            MeowAlert.inst.InitImage(MoneyKind.coin, info.price, toyImage.sprite, info.name, info.explain, string.Empty, GameUtils.RoundMatricPrefix(info.price) <= UserDatabase.inst.GetMoney(MoneyKind.coin), null, () =>
                {
                    TryUpgradeToy();
                });
        }
        else
        {
            TryUpgradeToy();
        }
    }

    /// <summary>
    /// Returns true only when the upgrade went through and no toy was current yet. In that case
    /// this toy becomes the current one and both the list and the panel are redrawn. When a toy is
    /// already current, ToyUI.TryUpgradeToy has already refreshed both views and this returns
    /// false.
    /// </summary>
    bool TryUpgradeToy()
    {
        if (ToyUI.inst.TryUpgradeToy(info))
        {
            // An empty current key means nothing is equipped, so the first toy bought is equipped
            // automatically.
            if (string.IsNullOrEmpty(userDB.GetCurrentToyInfo().key))
            {
                userDB.SetCurrentToyKey(info.key);

                toyChangeUI.Refresh();
                ToyUI.inst.Refresh();

                return true;
            }
        }

        return false;
    }

    public void Refresh(State state)
    {
        this.state = state;
        // A locked toy is drawn as a half-transparent black silhouette and its name is hidden.
        toyImage.color = this.state == State.Lock ? new Color(0,0,0,0.5f) : Color.white;
        nameLabel.text = this.state == State.Lock ? "????" : info.name;
        stateImage.gameObject.SetActive(this.state == State.Use);

        if (this.state == State.Lock)
        {
            frame.Change(0);
            levelLabel.text = string.Empty;
            damamgeLabel.text = string.Empty;
            moneyKind.gameObject.SetActive(false);
            moneyValue.text = string.Empty;
            button.gameObject.SetActive(false);
        }
        else
        {
            int level = IDatabase<UserDatabase>.inst.GetToyLevel(info.key);

            if (userDB.IsBoughtToy(info.key))
            {
                frame.Change(1);
                levelLabel.text = "Lv " + level;
                // Shows the gain from the next level, not the total. For example, if ToyDamage is
                // 10 at level 3 and 14 at level 4, the label reads "+4".
                damamgeLabel.text = string.Format("{0} <color=#008000>+{1}</color>", UIStringKey.status_damage, GameUtils.NumberToUnitString(Calculator.ToyDamage(info, level + 1) - Calculator.ToyDamage(info, level)));
                // Rounded with RoundMatricPrefix, like the price that ToyUI.IsUpgradable compares
                // against the coin balance, so the shown cost and the affordability check agree.
                levelupPrice = GameUtils.RoundMatricPrefix(Calculator.ToyLevelUpPrice(info, level + 1));
                moneyValue.text = GameUtils.NumberToUnitString(levelupPrice);
            }
            else
            {
                frame.Change(0);
                levelLabel.text = string.Empty;
                // For an unbought toy, buying means reaching level 1, so the full level-1 damage
                // and the level-1 price are shown.
                damamgeLabel.text = string.Format("{0} <color=#008000>+{1}</color>", UIStringKey.status_damage, GameUtils.NumberToUnitString(Calculator.ToyDamage(info, 1)));
                levelupPrice = GameUtils.RoundMatricPrefix(Calculator.ToyLevelUpPrice(info, 1));
                moneyValue.text = GameUtils.NumberToUnitString(levelupPrice);
            }

            // This check runs after the texts above are set, so at maximum level it overwrites the
            // damage and price with empty text and shows the max label instead.
            if (IDatabase<UserDatabase>.inst.IsMaxToyLevel(info.key))
            {
                maxLabel.gameObject.SetActive(true);
                damamgeLabel.text = string.Empty;
                moneyValue.text = string.Empty;
                line.gameObject.SetActive(false);
                moneyKind.gameObject.SetActive(false);
            }
            else
            {
                maxLabel.gameObject.SetActive(false);
                line.gameObject.SetActive(true);
                moneyKind.gameObject.SetActive(true);
            }
        }

        // Runs for locked entries too, even though their button is hidden, so the button's
        // interactable flag always follows the current coin balance.
        ToyUI.inst.SetBuyState(moneyValue, button, info);
    }
}
