/*
 * Runs the catnip garden screen. Awake builds a 4x3 grid of pooled CatnipPoint slots, places each
 * over a scene marker and binds it to this object with its index. The menu buttons set a product
 * kind that each slot reads when it is tapped. Buying a pot opens a confirmation popup; its
 * confirm callback charges fur and gives the pot to the first empty slot. Slots call back here to
 * refresh the pot price and the fertiliser count, and a listener on the user database also
 * refreshes that count.
 */
using UnityEngine;
using UnityEngine.UI;

public class Catnip : MiniGame
{
	/// <summary>
	/// WIDTH times HEIGHT has to equal POINT_COUNT, because Awake fills the point array row by row
	/// with one running index.
	/// </summary>
	public const int WIDTH = 4;
	public const int HEIGHT = 3;
	public const int POINT_COUNT = 12;

	[SerializeField]
	private Sprite flowerpotSprite;
    [SerializeField]
	private Text fertilizer;
	[SerializeField]
	private RectTransform catnipPointRoot;
	[SerializeField]
	private RectTransform[] catnipPointPositions;

	private CatnipPoint[] catnipPoints;

	private Button[] menuButtons { get; set; }
	private Text flowerpotPriceText { get; set; }

	/// <summary>
	/// None when no menu button is selected. CatnipPoint reads this value to decide what a tap
	/// does.
	/// </summary>
	public CatnipProductKind productKind { get; private set; }

	/// <summary>
	/// The key is the kind name plus the ordinal of the next pot. For example, with 3 pots placed
	/// the key is "FlowerPot" followed by 4.
	/// </summary>
	public double flowerpotPrice
	{
		get { return miniDB.catnipProductPrice[CatnipProductKind.FlowerPot.ToString() + GetFlowerpot().ToString()].price; }
	}

	public CatnipPoint currPoint { get; set; }


	protected override void Awake()
	{
		base.Awake();

		menuButtons = transform.Find("MenuButtons").GetComponentsInChildren<Button>();
		// The price label is taken from the first button, so the pot button has to come first
		// under MenuButtons.
		flowerpotPriceText = menuButtons[0].GetComponentInChildren<Text>();

		// 캣립 포인트 리소스를 소환하여 설정해줌.
		int ratioCnt = 0;
		catnipPoints = new CatnipPoint[POINT_COUNT];
		for (int y = 0; y < HEIGHT; y++)
		{
			for (int x = 0; x < WIDTH; x++)
			{
				RectTransform newCatnipPoint = ObjectPoolManager.inst.GetObjectComponent<RectTransform>("CatnipPoint");

				newCatnipPoint.SetParent(catnipPointRoot, false);
				newCatnipPoint.position = GameUtils.WorldToUIPosition(catnipPointPositions[ratioCnt].position, transform as RectTransform, Camera.main);
				// Lower rows are drawn larger and higher. Rows y = 0, 1, 2 get an x/y scale of
				// 0.65, 0.8 and 0.95, and a lift of 130, 150 and 170 units.
				newCatnipPoint.localScale = new Vector3(0.8f, 0.8f, 0.8f) + new Vector3(0.15f * (y - 1), 0.15f * (y - 1), 0);
				newCatnipPoint.anchoredPosition += new Vector2(0, 130 + y * 20);

				catnipPoints[ratioCnt] = newCatnipPoint.GetComponent<CatnipPoint>();
				// The index passed here is the key the point uses to read and save its state in
				// the mini-game database.
				catnipPoints[ratioCnt].Init(this, ratioCnt);
				ratioCnt++;
			}
		}

		SetFlowerpotPrice();
		SetFertilizer();
	}


	/// <summary>
	/// Each time the screen opens, the selection is cleared and the fertiliser label is refreshed
	/// and subscribed to.
	/// </summary>
	private void OnEnable()
	{
		for (int i = 0; i < menuButtons.Length; i++)
		{
			menuButtons[i].GetComponent<Image>().color = Color.white;
		}
		productKind = CatnipProductKind.None;

        IDatabase<UserDatabase>.inst.AddFertilizerChangeListener(OnChangeFertilizerCount);
        fertilizer.text = GameUtils.NumberToUnitString(IDatabase<UserDatabase>.inst.GetFertilizer());
	}

    /// <summary>
    /// The passed value is ignored and the total is read again. Nothing is updated while the screen
    /// is hidden.
    /// </summary>
    private void OnChangeFertilizerCount(int value)
    {
        if(gameObject.activeInHierarchy == true)
        {
			fertilizer.text = GameUtils.NumberToUnitString(IDatabase<UserDatabase>.inst.GetFertilizer());
        }
    }

	public bool IsHarvest()
	{
		for (int i = 0; i < catnipPoints.Length; i++)
		{
			if (catnipPoints[i].highlight)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns one more than the number of slots that hold a pot, which is the ordinal of the next
	/// pot. A result of 13 means every slot is full.
	/// </summary>
	int GetFlowerpot()
	{
		int flowerpotIndex = 1;
		for (int i = 0; i < POINT_COUNT; i++)
		{
			bool hasFlowerpot = miniDB.GetCatnipFlowerpotNumber(i) > 0 ? true : false;
			if (hasFlowerpot == true)
				flowerpotIndex += 1;
		}
		return flowerpotIndex;
	}

	public void SetFlowerpotPrice()
	{
		// With all 12 slots filled there is no next price, so a dash is shown.
		if (GetFlowerpot() <= POINT_COUNT)
			flowerpotPriceText.text = GameUtils.NumberToUnitString(flowerpotPrice);
		else
			flowerpotPriceText.text = "-";
	}

	public void SetFertilizer()
	{
		fertilizer.text = GameUtils.NumberToUnitString(IDatabase<UserDatabase>.inst.GetFertilizer());
	}

	/// <summary>
	/// 구매 종류를 선택시, 반응하도록. C1: 화분, C2: 씨앗, C3: 물, C4: 비료
	/// </summary>
	/// <param name="kind">Kind.</param>
	void ToggleProductKind(CatnipProductKind kind)
	{
		if (productKind == kind)
		{
			productKind = CatnipProductKind.None;
			for (int i = 0; i < menuButtons.Length; i++)
			{
				menuButtons[i].GetComponent<Image>().color = Color.white;
			}
		}
		else
		{
			productKind = kind;

			for (int i = 0; i < menuButtons.Length; i++)
			{
				// Highlights the button at the kind's offset from FlowerPot, so the buttons must
				// be in the same order as the kinds.
				if (i == (int)kind - (int)CatnipProductKind.FlowerPot)
				{
					menuButtons[i].GetComponent<Image>().color = new Color(0.8f, 0.8f, 0.8f, 1.0f);
				}
				else
				{
					menuButtons[i].GetComponent<Image>().color = Color.white;
				}
			}
		}
	}

	public void OnToggleFlowerPot()
	{
		ToggleProductKind(CatnipProductKind.FlowerPot);
		OnBuyFlowerpotPopup();
	}

	public void OnToggleSeed()
	{
		ToggleProductKind(CatnipProductKind.Seed);
	}

	public void OnToggleWater()
	{
		ToggleProductKind(CatnipProductKind.Water);
	}

	public void OnToggleFertilizer()
	{
		ToggleProductKind(CatnipProductKind.Fertilizer);
	}

	public void OnSetFlowerpot()
	{
		if (IDatabase<UserDatabase>.inst.GetMoney(MoneyKind.fur) >= flowerpotPrice)
		{
			IDatabase<UserDatabase>.inst.AccumMoney(MoneyKind.fur, -flowerpotPrice);

			// Checks slots 8 to 11, then 4 to 7, then 0 to 3, so the bottom row fills first. After
			// slot 3 the index steps to -4 and the loop ends.
			for (int i = 8; i >= 0;)
			{
				if (catnipPoints[i].isFlowerpot == false)
				{
					catnipPoints[i].BuyFlowerpot();
					break;
				}
				i = (i + 1) % 4 == 0 ? i + 1 - 8 : i + 1;
			}
			SoundManager.inst.Play2DSE("Sound/Level Up 1");
			IDatabase<MiniGameDatabase>.inst.UpdateDatabase();
			IDatabase<UserDatabase>.inst.UpdateDatabase();
		}
		else
		{
			UIEventHandler.Alert(UI.mainCanvas.transform as RectTransform, (result) =>
			{
				SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
			}, UIStringKey.message_not_have_fur, UIStringKey.confirm);
		}
	}

	public void OnBuyFlowerpotPopup()
	{
		// No popup is shown once every slot holds a pot.
		if (GetFlowerpot() > POINT_COUNT)
			return;

		MeowAlert.inst.InitImage(MoneyKind.fur, flowerpotPrice, flowerpotSprite, null, UIStringKey.message_purchase_message, string.Empty, (IDatabase<UserDatabase>.inst.GetMoney(MoneyKind.fur) >= flowerpotPrice), null, OnSetFlowerpot);
	}
}
