// Stand-in for Unity Ads (UnityEngine.Advertisements): a video is always ready, and showing one
// reports at the next frame that it was watched to the end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool IsReady(string placementId) { return true; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Action<ShowResult> callback = showOptions?.resultCallback;
			if (callback != null) EngineHost.Post(() => callback(ShowResult.Finished));
		}
	}
}
