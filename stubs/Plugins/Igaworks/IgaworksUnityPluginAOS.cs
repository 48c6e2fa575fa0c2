// Stand-in for the IGAWorks Android plugin (IgaworksUnityAOS.IgaworksUnityPluginAOS): Adbrix tracking,
// Adpopcorn offerwall and session calls are logged; a video-offerwall load reports success next frame.
using UnityEngine;

namespace IgaworksUnityAOS
{
	public static class IgaworksUnityPluginAOS
	{
		public delegate void onLoadVideoAdSuccess();
		public delegate void onLoadVideoAdFailure(string errorMessage);

		public static onLoadVideoAdSuccess OnLoadVideoAdSuccess;
		public static onLoadVideoAdFailure OnLoadVideoAdFailure;

		public static void InitPlugin() { Debug.Log("[IGAWorks] init"); }

		public static class Common
		{
			public static void setUserId(string userId) { Debug.Log("[IGAWorks] user " + userId); }
			public static void startSession() { Debug.Log("[IGAWorks] session start"); }
			public static void endSession() { Debug.Log("[IGAWorks] session end"); }
		}

		public static class Adbrix
		{
			public static void firstTimeExperience(string name) { Debug.Log("[Adbrix] first time " + name); }
			public static void retention(string name, string param) { Debug.Log("[Adbrix] retention " + name + " " + param); }

			public static void purchase(string orderId, string productId, string productName, double price, int quantity, string currency, string category)
			{
				Debug.Log("[Adbrix] purchase " + orderId + " " + productId + " " + productName + " " + price + " x" + quantity + " " + currency + " " + category);
			}
		}

		public static class Adpopcorn
		{
			public static void setSensorLandscapeEnable(bool enable) { Debug.Log("[Adpopcorn] sensor landscape " + enable); }
			public static void openOfferwall() { Debug.Log("[Adpopcorn] offerwall"); }

			public static void loadVideoAd()
			{
				Debug.Log("[Adpopcorn] load video");
				// OnLoadVideoAdFailure is never raised in this stub; the plugin reports failed
				// loads through it.
				EngineHost.Post(() => OnLoadVideoAdSuccess?.Invoke());
			}
		}
	}
}
