/*
 * Offers an ad that refills fuel: Init shows the ad button only when fuel ads may be shown, and
 * OnAd closes the view at once while HandleResult grants fuel and shows an alert once the ad
 * reports Finish.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FuelDetailView : MonoBehaviour, ILayerUI
{
    [SerializeField]
    FuelUI fuelUI;
	[SerializeField]
	Button adButton;


    void Awake()
    {
    }

	public void Init()
	{
		adButton.gameObject.SetActive(ADManager.inst.IsShowAds(AdKind.Fuel));
	}

	public void OnClose()
    {
        Close();
    }

    public void OnHideLayer()
    {
        Close();
    }

    void Close()
    {
        gameObject.SetActive(false);
    }

	public void OnAd()
	{
		ADManager.inst.ShowAds(AdKind.Fuel, HandleResult);

		// The view closes right after the ad is requested; the reward arrives later through
		// HandleResult.
		gameObject.SetActive(false);
	}

	void HandleResult(ADManager.AdResult result)
	{
		// Any result other than Finish grants nothing.
		if (result == ADManager.AdResult.Finish)
		{
			AreaManager.inst.AccumlateFuel(1000000);
			UIEventHandler.Alert((RectTransform)UI.mainCanvas.transform, (int r) => { SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02"); }, UIStringKey.area_new_fuel, UIStringKey.confirm);
        }
	}
}
