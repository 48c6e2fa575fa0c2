// Stand-in for the NAS offerwall plugin (Nas.Plugin) and its callback receiver component UserServerHandler
// (named to the SDK by _handlerName): the calls only log.
using UnityEngine;

namespace Nas
{
	public class Plugin
	{
		public static Plugin Instance { get; } = new Plugin();

		Plugin() { }

		public void init(bool testMode, string handlerName) { Debug.Log("[NAS] init test=" + testMode + " handler " + handlerName); }
		public void open(string userData, int row, int screenOrientation) { Debug.Log("[NAS] offerwall for " + userData); }
	}
}

public class UserServerHandler : MonoBehaviour
{
	public string _handlerName;
}
