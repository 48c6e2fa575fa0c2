/*
 * Shows a mastery's current and next level, its level-up price and a buy button. Init caches the
 * key, level and both infos; OnChangeMoney and Refresh keep the button enabled only while the
 * player has enough medals. OnTryLevelUp spends the medals, raises the level, updates quests,
 * achievements and the list view, then closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MasteryDetailView : MonoBehaviour, ILayerUI
{
	[SerializeField]
	Image icon;

	[SerializeField]
	Text currName;

	[SerializeField]
	Text currExplain;

	[SerializeField]
	Text nextName;

	[SerializeField]
	Text nextExplain;

	[SerializeField]
	Button costButton;

	[SerializeField]
	Text costLabel;

	MasteryDatabase masteryDB { get { return IDatabase<MasteryDatabase>.inst; } }
	MasteryDatabase.MasteryInfo currMasteryInfo;
	MasteryDatabase.MasteryInfo nextMasteryInfo;

	MasteryDeveloperUI developerUI;
	MasteryKind key;
	int level;


	void Awake()
	{
		GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		gameObject.SetActive(false);
    }

	void Start()
	{
		// Subscribed once in Start, so money changes keep reaching this view even while it is
		// hidden; OnChangeMoney ignores them then.
		IDatabase<UserDatabase>.inst.AddMoneyChangeListener(OnChangeMoney);
	}

	public void Init(MasteryDeveloperUI masteryUI, MasteryKind key, Sprite sprite)
	{
		SoundManager.inst.Play2DSE("Sound/Pop02");
		this.key = key;

		developerUI = masteryUI;
		// level is cached here and used by Refresh and by the upgrade check until Init runs again.
		level = masteryDB.GetCurrentLevel(this.key);

		icon.sprite = sprite;

        currMasteryInfo = masteryDB.GetMasteryInfo(key, level);
        // Reads the next level's info, which assumes the element only opens this view below max
        // level.
        nextMasteryInfo = masteryDB.GetMasteryInfo(key, level + 1);

        currName.text = string.Format("{0} Lv {1}", currMasteryInfo.Name, level);
		currExplain.text = currMasteryInfo.Explain;
		nextName.text = string.Format("{0} Lv {1}", nextMasteryInfo.Name, level + 1);
		nextExplain.text = nextMasteryInfo.Explain;

		costLabel.text = Calculator.MasteryLevelUpPrice(this.key, level + 1).ToString();

		Refresh();
	}

	public void OnTryLevelUp()
	{
		// Re-checks affordability and max level at click time, since money may have changed since
		// the view opened.
		if (!developerUI.IsUpgradable(key, level))
		{
			return;
		}

		SoundManager.inst.Play2DSE("Sound/Level Up 1");

		// The price is recomputed from the database's current level rather than the cached one.
		double medal = Calculator.MasteryLevelUpPrice(key, masteryDB.GetCurrentLevel(key) + 1);
		IDatabase<UserDatabase>.inst.AccumMoney(MoneyKind.medal, -medal);
		FirebaseManager.LogEventSpendVirtualCurrency(MoneyKind.medal, medal, VirtualCurrencySpendingPoint.mastery, new Firebase.Analytics.Parameter("mastery_name", key.ToString()));

		masteryDB.LevelUp(key);


        QuestManager.inst.CheckQuestTarget("MASTERY_LVUP", 1);
		IDatabase<AchievementDatabase>.inst.AccumAchievementGoalCount("Mastery", 1);
		UserManager.inst.UpdateStatus();


		FirebaseManager.LogEventUpgradeMastery(key, masteryDB.GetCurrentLevel(key));

		// Updates the list so its level, price and color reflect the new level.
		developerUI.Refresh();

		UIEventHandler.Alert((RectTransform)GetComponentInParent<Canvas>().transform,
			(int result)=> { SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02"); }, 
			UIStringKey.message_mastery_level_up,
			UIStringKey.confirm);

		// Raising the FuelTank mastery also adds fuel right away.
		if (key == MasteryKind.FuelTank)
		{
			AreaManager.inst.AccumlateFuel(100000);
		}

		// The view closes after a level-up, so its cached level is never shown stale.
		gameObject.SetActive(false);
	}

	public void OnClose()
	{
		Close();
	}

	public void OnHideLayer()
	{
		Close();
	}

	public void Close()
	{
		SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
		gameObject.SetActive(false);
	}

	public void OnChangeMoney(MoneyKind kind)
	{
		// Hidden views skip the refresh; Init refreshes again on the next open.
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		if (kind == MoneyKind.medal)
		{
			Refresh();
		}
	}

	void Refresh()
	{
		if (developerUI.IsUpgradable(key, level))
		{
			costLabel.color = GameProperty.TRUE_COLOR;
			costButton.interactable = true;
		}
		else
		{
			costLabel.color = GameProperty.FALSE_COLOR;
			costButton.interactable = false;
		}
	}
}
