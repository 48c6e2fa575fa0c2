// Stand-in for the Google Mobile Ads (AdMob) Unity plugin classes that the copy in src/GoogleMobileAds/Api
// lacks: ad requests, sizes and positions, a banner that only logs, and a rewarded video that loads, shows
// and reports the reward (events on the main thread through EngineHost.Post).
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		AdRequest() { }

		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdSize
	{
		readonly int width, height;

		AdSize(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public static readonly AdSize Banner = new AdSize(320, 50);

		public override string ToString() { return width + "x" + height; }
	}

	public enum AdPosition { Bottom }

	public class BannerView
	{
		readonly string adUnitId;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			Debug.Log("[AdMob] banner " + adUnitId + " " + adSize + " at " + position);
		}

		public void LoadAd(AdRequest request) { Debug.Log("[AdMob] banner " + adUnitId + " load"); }
		public void Show() { Debug.Log("[AdMob] banner " + adUnitId + " show"); }
		public void Hide() { Debug.Log("[AdMob] banner " + adUnitId + " hide"); }
	}

	public class RewardBasedVideoAd
	{
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

		bool loaded;

		RewardBasedVideoAd() { }

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		/// <summary>Loading always succeeds, one frame later.</summary>
		public void LoadAd(AdRequest request, string adUnitId)
		{
			Debug.Log("[AdMob] rewarded video " + adUnitId + " load");
			EngineHost.Post(() => loaded = true);
		}

		public bool IsLoaded() { return loaded; }

		/// <summary>The video is watched to the end: next frame the reward is reported and the ad closes.</summary>
		public void Show()
		{
			if (!loaded)
				return;
			loaded = false;
			Debug.Log("[AdMob] rewarded video shown");
			EngineHost.Post(() =>
			{
				OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
				OnAdClosed?.Invoke(this, EventArgs.Empty);
			});
		}
	}

	public class CustomNativeTemplateAd { }
}

namespace GoogleMobileAds
{
	/// <summary>MobileAds looks this up by name and calls MobileAdsInstance to get its client.</summary>
	public static class GoogleMobileAdsClientFactory
	{
		public static Common.IMobileAdsClient MobileAdsInstance() { return new MobileAdsClient(); }

		sealed class MobileAdsClient : Common.IMobileAdsClient
		{
			public void Initialize(string appId) { Debug.Log("[AdMob] initialized for " + appId); }
		}
	}
}
