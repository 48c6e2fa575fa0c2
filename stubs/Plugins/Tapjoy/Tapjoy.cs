// Stand-in for the Tapjoy Unity plugin (TapjoyUnity): connecting succeeds (reported next frame on the main
// thread), and the offerwall placement only logs; showing it is dismissed at once.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;

		public static bool IsConnected { get; private set; }

		public static void Connect() { Connect(""); }

		public static void Connect(string sdkKey)
		{
			Debug.Log("[Tapjoy] connect " + sdkKey);
			EngineHost.Post(() =>
			{
				IsConnected = true;
				OnConnectSuccess?.Invoke();
			});
		}

		public static void SetUserID(string userId) { Debug.Log("[Tapjoy] user " + userId); }
	}

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnContentDismiss;

		readonly string name;
		bool ready;

		TJPlacement(string name) { this.name = name; }

		public static TJPlacement CreatePlacement(string placementName) { return new TJPlacement(placementName); }

		public void RequestContent()
		{
			Debug.Log("[Tapjoy] request " + name);
			ready = true;
		}

		public bool IsContentReady() { return ready; }

		public void ShowContent()
		{
			Debug.Log("[Tapjoy] show " + name);
			ready = false;
			EngineHost.Post(() => OnContentDismiss?.Invoke(this));
		}
	}

	/// <summary>The game overrides this to hand the SDK a user id.</summary>
	public abstract class TapjoyRuntimeCallbacks
	{
		public abstract string GetFyberUserId();
	}
}
