using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Values are implicitly 0, 1 and 2, so reordering changes any integer that was stored or
    /// passed on.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown user gender.
        /// </summary>
        Unknown,

        /// <summary>
        /// Male gender.
        /// </summary>
        Male,

        /// <summary>
        /// Female gender.
        /// </summary>
        Female
    };

    /// <summary>
    /// Supported AdMob native ad types.
    /// </summary>
    public enum NativeAdType {
        /// <summary>
        /// Native ad format that is rendered using GameObjects.
        /// </summary>
        CustomTemplate
    };

}  // namespace GoogleMobileAds.Api

namespace GoogleMobileAds.Common
{
    using System;
    using System.Collections.Generic;

    // Represents a client object of an ad loader.
    public interface IAdLoaderClient
    {
        /// <summary>
        /// Exactly one of these fires per LoadAd call: a failure or a loaded custom template ad.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Loads an ad.
        void LoadAd(AdRequest request);
    }

    // Represents a client object of a custom native template ad.
    public interface ICustomNativeTemplateClient
    {
        // Gets the ID of the template for this ad.
        string GetTemplateId();

        // Gets the image byte[] of the given key.
        byte[] GetImageByteArray(string key);

        // Gets the list of asset names.
        List<string> GetAvailableAssetNames();

        // Gets the text of the given key.
        string GetText(string key);

        // Triggers a custom native ad click for the given asset.
        void PerformClick(string assetName);

        // Triggers a custom native ad impression.
        void RecordImpression();
    }

    // Represents a client object for an interstitial ad.
    public interface IInterstitialClient
    {
        /// <summary>
        /// A successful load raises this event. ShowInterstitial should follow only once IsLoaded
        /// returns true.
        /// </summary>
        event EventHandler<EventArgs> OnAdLoaded;

        /// <summary>
        /// The event args carry the failure message. No ad is shown after a failure until LoadAd
        /// succeeds.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Opening and Closed bracket the time the ad covers the game, so pause and resume work
        /// should pair on them.
        /// </summary>
        event EventHandler<EventArgs> OnAdOpening;

        event EventHandler<EventArgs> OnAdClosed;

        /// <summary>
        /// Raised when a click sends the user out of the app. It can be followed by Closed when the
        /// user returns.
        /// </summary>
        event EventHandler<EventArgs> OnAdLeavingApplication;

        // CreateInterstitialAd creates an InterstitialClient.
        void CreateInterstitialAd(string adUnitId);

        // Loads an ad.
        void LoadAd(AdRequest request);

        // Return true if the ad is successfully loaded.
        bool IsLoaded();

        // Shows the interstitial ad.
        void ShowInterstitial();

        // Destroys the interstitial ad.
        void DestroyInterstitial();
    }

    // Represents a client object of MobileAds plugin.
    public interface IMobileAdsClient
    {
        /// <summary>
        /// Call once with the app id before creating or loading any ad.
        /// </summary>
        void Initialize(string appId);
    }

    // Represents a client object for a native express ad.
    public interface INativeExpressAdClient
    {
        /// <summary>
        /// The view must be created with one of the two Create overloads before LoadAd. After
        /// Destroy it has to be created again.
        /// </summary>
        event EventHandler<EventArgs> OnAdLoaded;

        /// <summary>
        /// After a failure the view stays created, so it can be loaded again without being
        /// recreated.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<EventArgs> OnAdOpening;

        event EventHandler<EventArgs> OnAdClosed;

        event EventHandler<EventArgs> OnAdLeavingApplication;

        // CreateNativeExpressAdView creates a native express ad view at SmartBanner position.
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position);

        // CreateNativeExpressAdView creates a native express ad view at (x, y).
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, int x, int y);

        // Loads the current native express ad view.
        void LoadAd(AdRequest request);

        // Shows the current native express ad view.
        void ShowNativeExpressAdView();

        // Hides the current native express ad view.
        void HideNativeExpressAdView();

        // Destroy the current native express ad view.
        void DestroyNativeExpressAdView();
    }
} // namespace GoogleMobileAds.Common
