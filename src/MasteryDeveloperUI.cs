/*
 * Builds and shows the mastery list, one pooled element for each MasteryKind, and owns the upgrade
 * rules that the elements and the detail view share. Refresh hides masteries whose unlock keys are
 * not met. IsUpgradable requires being below max level and having enough medals for the next
 * level.
 */
using System.Collections.Generic;
using UnityEngine;


public class MasteryDeveloperUI : MonoBehaviour, ILayerUI
{
	[SerializeField]
	RectTransform layoutRoot;


	[SerializeField]
	MasteryDetailView detailView;

	List<MasteryDeveloperElement> elements = new List<MasteryDeveloperElement>();

    /// <summary>
    /// Set after the list is built; OnView calls Init only when it is still false, so elements
    /// aren't added twice.
    /// </summary>
    bool initialized;

    void Awake()
    {
        Init();
    }

	public void Init()
	{
		SpriteAtlas atlas = AtlasManager.Get("MasteryAtlas");
        // Covers every kind from FuelTank up to, but not including, Cnt, so the enum order decides
        // which masteries appear.
        for (MasteryKind kind = MasteryKind.FuelTank; kind < MasteryKind.Cnt; ++kind)
        {
            MasteryDeveloperElement ele = ObjectPoolManager.inst.GetObjectComponent<MasteryDeveloperElement>("MasteryDeveloperElement");
            ele.transform.SetParent(layoutRoot, false);
            // Each element's sprite is looked up in the atlas by the enum name.
            ele.Init(this, kind, atlas.Find(kind.ToString()));
            elements.Add(ele);
        }

        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        initialized = true;
        // Init hides the view; OnView shows it afterwards.
        gameObject.SetActive(false);
    }

    public void OnView()
    {
		SoundManager.inst.Play2DSE("Sound/Pop02");

		if (!initialized)
        {
            Init();
        }


        gameObject.SetActive(true);
        Refresh();
		// Opening the list always starts with the detail view closed.
		detailView.gameObject.SetActive(false);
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
		SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
		UI.inst.OpenMenu = false;
        gameObject.SetActive(false);
    }

    public void Refresh()
    {
        MasteryDatabase masteryDB = IDatabase<MasteryDatabase>.inst;
        for (int i = 0; i < elements.Count; ++i)
        {
            // Unlock keys come from the level 0 info of each mastery.
            if (!IDatabase<UnlockDatabase>.inst.IsUnlockKeys(masteryDB.GetMasteryInfo(elements[i].key, 0).unlockKeys))
            {
                elements[i].gameObject.SetActive(false);
            }
            else
            {
                elements[i].gameObject.SetActive(true);
                elements[i].Refresh();
            }
        }
    }

	public void ViewDetail(MasteryKind kind, Sprite sprite)
	{
		detailView.gameObject.SetActive(true);
		detailView.Init(this, kind, sprite);
	}

	public bool IsUpgradable(MasteryKind key, int currLevel)
	{
		if (IsMaxLevel(key, currLevel))
		{
			return false;
		}

		// Affordable when the medal balance is at least the price of currLevel + 1.
		return IDatabase<UserDatabase>.inst.GetMoney(MoneyKind.medal) >= Calculator.MasteryLevelUpPrice(key, currLevel + 1);
	}

	public bool IsMaxLevel(MasteryKind key, int currLevel)
    {
        // Any level at or above the database max counts as maxed.
        return currLevel >= IDatabase<MasteryDatabase>.inst.GetMaxLevel(key);
    }
}
