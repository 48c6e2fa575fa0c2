using System;
using System.Collections;
using System.Collections.Generic;
using VelvoMex;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using IgaworksUnityAOS;
using TnkAd;
using TapjoyUnity;

/// <summary>
/// GoogleMobileAds SDK 사용
/// https://github.com/googleads/googleads-mobile-unity
/// </summary>
public sealed class ADManager : MonoBehaviour
{
	public enum AdResult
	{
		Finish,
		Failed
	}
	private enum AdMode
	{
		Admob,
		UnityAds
	}

	public static ADManager inst { get; private set; }
	public static bool initialized { get; private set; }
	private RewardBasedVideoAd rewardBasedVideo;
	private UnityEngine.Events.UnityAction<AdResult> onAdResult;
	private AdMode adMode;
	private bool rewardAds;
	private bool endAds;
	private Coroutine checkAdComplete;

	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	private static void Create()
	{
		var go = new GameObject(typeof(ADManager).Name);
		DontDestroyOnLoad(go);
		var h = go.AddComponent<UserServerHandler>();
		h._handlerName = "NasHandler";
		inst = go.AddComponent<ADManager>();
	}

	private IEnumerator Start()
	{
		// nas-sdk(returnuserinfo을 호출해야되서 FirebaseManager.signedIn 뒤로 이동)
		yield return new WaitUntil(() => FirebaseManager.signedIn);
		// IGA Works SDK 초기화
		IgaworksUnityPluginAOS.InitPlugin();
		IgaworksUnityPluginAOS.Common.setUserId(FirebaseManager.userID);
		IgaworksUnityPluginAOS.Adpopcorn.setSensorLandscapeEnable(false);
		if(Application.isFocused)
		{
			IgaworksUnityPluginAOS.Common.startSession();
		}

		TnkAd.Plugin.Instance.setUserName(FirebaseManager.userID);

		// Nas Sdk
		System.Boolean testMode = false;
		Nas.Plugin.Instance.init(testMode, GetComponent<UserServerHandler>()._handlerName);

		// Tapjoy
		if(Tapjoy.IsConnected == false)
		{
			Tapjoy.Connect("YOUR_TAPJOY_SDK_KEY");
		}

		Tapjoy.OnConnectSuccess += OnTapjoyConnectSuccess;
		Tapjoy.OnConnectFailure += OnTapjoyConnectFailure;
		TJPlacement.OnContentDismiss += OnTapjoyContentDismiss;

		// Initialize the Google Mobile Ads SDK.
		string appId = "YOUR_ADMOB_APP_ID";
		MobileAds.Initialize(appId);

		// Get singleton reward based video ad reference.
		rewardBasedVideo = RewardBasedVideoAd.Instance;

		// Called when the user should be rewarded for interacting with the ad.
		rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
		// Called when the ad is closed.
		rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
		// Called when an ad request failed to load.
		rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;

		RequestRewardedVideo();
		initialized = true;
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if(initialized == false)
		{
			return;
		}
		if(pauseStatus == true)
		{
			IgaworksUnityPluginAOS.Common.endSession();
		}
		else
		{
			IgaworksUnityPluginAOS.Common.startSession();
		}
	}

	private void OnApplicationQuit()
	{
		IgaworksUnityPluginAOS.Common.endSession();
	}

	/// <summary>
	/// 리워드 광고 초기화
	/// </summary>
	private void RequestRewardedVideo()
	{
		string adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";
		AdRequest request = new AdRequest.Builder().Build();
		rewardBasedVideo.LoadAd(request, adUnitId);
	}

	/// <summary>
	/// 해당 종류의 광고를 시청해도 되는 시간인지 확인
	/// </summary>
	/// <param name="kind"></param>
	/// <returns></returns>
	public bool IsShowAds(AdKind kind)
	{
		bool showTime = false;
		switch(kind)
		{
		case AdKind.Jelly:
			showTime = RemoteRecordManager.inst.nextAdTime <= TimeManager.inst.utcNow.Ticks;
			break;

		case AdKind.Fortune:
			showTime = RemoteRecordManager.inst.nextFreeFortune <= TimeManager.inst.utcNow.Ticks;
			break;

		default:
			showTime = IDatabase<SupportDatabase>.inst.GetNextAdTime(kind) <= TimeManager.inst.utcNow;
			break;
		}

		return showTime;
	}

	/// <summary>
	/// 광고를 보여줌
	/// </summary>
	/// <param name="kind"></param>
	public void ShowAds(AdKind kind, UnityEngine.Events.UnityAction<AdResult> onAdFinish)
	{
		if(IsShowAds(kind) == false)
		{
			return;
		}

		bool initialized = true;
		// admob을 보여줄 차례인데 보여줄게 없으면
		if(adMode == AdMode.Admob)
		{
			if(rewardBasedVideo.IsLoaded() == false)
			{
				if(UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo") == false)
				{
					initialized = false;
				}
				else
				{
					// 유니티 광고를 보여줌
					adMode = AdMode.UnityAds;
				}
			}
		}
		// 유니티 광고를 보여줄 차례인데 보여줄게 없으면
		else
		{
			if(UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo") == false)
			{
				if(rewardBasedVideo.IsLoaded() == false)
				{
					initialized = false;
				}
				else
				{
					adMode = AdMode.Admob;
				}
			}
		}
		if(checkAdComplete != null)
		{
			StopCoroutine(checkAdComplete);
		}
		checkAdComplete = null;
		onAdResult = onAdFinish;
		endAds = false;

		if (initialized == false)
		{
			onAdResult.Invoke(AdResult.Finish);
			return;
		}

		if (adMode == AdMode.Admob)
		{
			rewardAds = false;
			rewardBasedVideo.Show();
		}
		else
		{
			rewardAds = false;
			ShowOptions options = new ShowOptions
			{
				resultCallback = result =>
				{
					if (result == ShowResult.Finished)
					{
						// 보상형 광고 리워드 지급
						rewardAds = true;
						float resetAdCycle = 0f;
						switch(kind)
						{
						case AdKind.SupportBox:
							resetAdCycle = IDatabase<SupportDatabase>.inst.property.supportBoxAdRewardCycle;
							break;

						case AdKind.Fuel:
							resetAdCycle = IDatabase<SupportDatabase>.inst.property.fuelAdRewardCycle;
							break;

						case AdKind.Jelly:
							resetAdCycle = IDatabase<SupportDatabase>.inst.property.jellyAdRewardCycle;
							break;

						case AdKind.Fortune:
							resetAdCycle = IDatabase<SupportDatabase>.inst.property.fortuneAdRewardCycle;
							break;

						default:
							resetAdCycle = 600f;
							break;
						}
						IDatabase<SupportDatabase>.inst.SetNextAdTime(kind, TimeManager.inst.utcNow.AddTicks((long)(resetAdCycle * TimeSpan.TicksPerSecond)));
					}
					endAds = true;
				}
			};
			Advertisement.Show("rewardedVideo", options);
		}

		checkAdComplete = StartCoroutine(CheckAdComplete());
	}

	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		RequestRewardedVideo();
	}

	public void HandleRewardBasedVideoClosed(System.Object sender, EventArgs args)
	{
		endAds = true;
		RequestRewardedVideo();
		RemoteRecordManager.inst.RefreshInfo();
	}

	void HandleRewardBasedVideoRewarded(System.Object sender, Reward args)
	{
		rewardAds = true;
	}

	IEnumerator CheckAdComplete()
	{
		while(endAds == false)
		{
			yield return null;
		}
		if(onAdResult != null)
		{
			onAdResult.Invoke(rewardAds ? AdResult.Finish : AdResult.Failed);
		}
		onAdResult = null;

		switch (adMode)
		{
		case AdMode.Admob:
			adMode = AdMode.UnityAds;
			break;

		case AdMode.UnityAds:
			adMode = AdMode.Admob;
			break;
		}

		checkAdComplete = null;
	}

#if UNITY_EDITOR
#pragma warning disable 0618
#endif
	public void OpenIGAWorksOfferwall()
	{
		IgaworksUnityPluginAOS.Adpopcorn.openOfferwall();
	}

	public void LoadAdPopcornRewardedVideoAdInfo()
	{
		IgaworksUnityPluginAOS.OnLoadVideoAdSuccess = new IgaworksUnityPluginAOS.onLoadVideoAdSuccess(mOnLoadVideoAdSuccess);
		IgaworksUnityPluginAOS.OnLoadVideoAdFailure = new IgaworksUnityPluginAOS.onLoadVideoAdFailure(mOnLoadVideoAdFailure);
		IgaworksUnityPluginAOS.Adpopcorn.loadVideoAd();
	}

	private void mOnLoadVideoAdSuccess()
	{
		Debug.Log("Open Video Offerwall Success");
	}

	private void mOnLoadVideoAdFailure(string apErrorMessage)
	{
		Debug.LogError(apErrorMessage);
	}

	public void OpenTnkFactoryOfferwallFullScreen(string title)
	{
		TnkAd.Plugin.Instance.showAdList(title);
	}

	public void OpenTnkFactoryOfferwallPopup(string title)
	{
		TnkAd.Plugin.Instance.popupAdList(title);
	}

	public void OpenNASOfferwall()
	{
		int row = 0;
		int screenOrientation = 0;
		Nas.Plugin.Instance.open(FirebaseManager.userID, row, screenOrientation);
	}

	public void OpenTapjoyOfferwall()
	{
		if(Tapjoy.IsConnected == false)
		{
			Tapjoy.Connect();
		}

		if(Tapjoy.IsConnected)
		{
			if(tapjoyPlacement.IsContentReady())
			{
				tapjoyPlacement.ShowContent();
			}
			else
			{
				tapjoyPlacement.RequestContent();
			}
		}
		else
		{
			Debug.LogWarning("Tapjoy SDK must be connected before you can request content.");
		}
	}

	private TJPlacement tapjoyPlacement { get; set; }

	// Tapjoy connect
	private void OnTapjoyConnectSuccess()
	{
		Tapjoy.SetUserID(FirebaseManager.userID);
		tapjoyPlacement = TJPlacement.CreatePlacement("TapjoyOfferwall");
		tapjoyPlacement.RequestContent();
	}

	private void OnTapjoyConnectFailure()
	{
		Debug.LogWarning("Tapjoy connect failure.");
	}

	private void OnTapjoyContentDismiss(TJPlacement placement)
	{
		placement.RequestContent();
	}
#if UNITY_EDITOR
#pragma warning restore 0618
#endif
}
