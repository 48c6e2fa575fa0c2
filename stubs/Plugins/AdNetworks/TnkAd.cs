// Stand-in for the Tnk Factory ad plugin (TnkAd.Plugin): the offerwall calls only log.
using UnityEngine;

namespace TnkAd
{
	public class Plugin
	{
		public static Plugin Instance { get; } = new Plugin();

		Plugin() { }

		public void setUserName(string userName) { Debug.Log("[TnkAd] user " + userName); }
		public void showAdList(string title) { Debug.Log("[TnkAd] offerwall " + title); }
		public void popupAdList(string title) { Debug.Log("[TnkAd] offerwall popup " + title); }
	}
}
