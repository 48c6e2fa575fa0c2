using GoogleMobileAds.Api;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AdBanner : MonoBehaviour {
    [SerializeField]
    private RectTransform uiRoot;
    [SerializeField]
    private RectTransform adRoot;

    private BannerView bannerView;

    private GameManager.GameState lastState;
    private Coroutine updateBanner;

    private void Awake() {
        if (IDatabase<UserDatabase>.inst.IsUseBanner()) {
            // 광고 배너 사용이면
            adRoot.gameObject.SetActive(true);

            uiRoot.offsetMin = new Vector2(0f, 200f);

            RequestBanner();
            updateBanner = StartCoroutine(UpdateBanner());

            IDatabase<UserDatabase>.inst.AddRemoveBannerListener(delegate {
                uiRoot.offsetMin = Vector2.zero;
                bannerView.Hide();

                if (updateBanner != null) {
                    StopCoroutine(updateBanner);
                }
                updateBanner = null;

                adRoot.gameObject.SetActive(false);
            });
        }
        else {
            // 아니면
            adRoot.gameObject.SetActive(false);
        }
    }

    private IEnumerator UpdateBanner() {
        while(true) {
            if (GameManager.inst.gameState != lastState) {
                lastState = GameManager.inst.gameState;

                if(lastState == GameManager.GameState.Research) {
                    bannerView.Hide();
                }
                else { 
                    bannerView.Show();
                }
            }
            yield return null;
        }
    }

    private void RequestBanner() {
#if UNITY_ANDROID
        string adUnitId = "YOUR_ANDROID_AD_UNIT_ID";
#elif UNITY_IPHONE
        string adUnitId = "YOUR_IOS_AD_UNIT_ID";
#else
        string adUnitId = "unexpected_platform";
#endif

        // Create a 320x50 banner at the bottom of the screen.
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        bannerView.LoadAd(request);
    }
}
