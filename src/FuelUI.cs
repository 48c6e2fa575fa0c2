/*
 * Draws fuel as a row of icons under layout, one per unit of max fuel, with full or empty sprites,
 * and opens the fuel ad view through ViewAd.
 */
using UnityEngine;
using UnityEngine.UI;

public class FuelUI : MonoBehaviour
{
	[SerializeField]
	RectTransform layout;

	[SerializeField]
	FuelDetailView detailView;

	[SerializeField]
	Sprite[] sprites;


    Image[] fuelImages;

	public static FuelUI inst { get; private set; }

	void Awake()
	{
		inst = this;
		// Caches one Image per child of layout; layout needs at least as many children as the
		// rounded max fuel, or Refresh indexes past the array.
		fuelImages = new Image[layout.childCount];
		for (int i = 0; i < layout.childCount; ++i)
		{
			fuelImages[i] = layout.GetChild(i).GetComponent<Image>();
		}

		detailView.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		detailView.gameObject.SetActive(false);
	}

	void OnEnable()
	{
		// Returns early if AreaManager does not exist yet, leaving the icons as they were.
		if (AreaManager.inst == null)
		{
			return;
		}

		int maxFuel = Mathf.RoundToInt(AreaManager.inst.maxFuel);
		for (int i = 0; i < fuelImages.Length; ++i)
		{
			fuelImages[i].gameObject.SetActive(i < maxFuel);
		}

		Refresh();
    }

	public void Refresh()
	{
		int maxFuel = Mathf.RoundToInt(AreaManager.inst.maxFuel);
		// Fuel is truncated, so a partly used unit shows empty: max 5 and fuel 2.7 give two full
		// icons and three empty ones.
		int fuel = (int)AreaManager.inst.GetFuel();

		for (int i = 0; i < maxFuel; ++i)
		{
			// sprites[0] is the full icon and sprites[1] the empty one.
			fuelImages[i].sprite = i < fuel ? sprites[0] : sprites[1];
		}
	}

	public bool IsGetReward()
	{
		// True once the stored next ad time for fuel is at or before the current UTC time.
		return IDatabase<SupportDatabase>.inst.GetNextAdTime(AdKind.Fuel) <= TimeManager.inst.utcNow;
	}

	public void ViewAd()
	{
		detailView.gameObject.SetActive(true);
		detailView.Init();
	}
}
