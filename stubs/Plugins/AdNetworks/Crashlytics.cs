// Stand-in for Fabric Crashlytics (Fabric.Crashlytics): a recorded exception is logged.
using UnityEngine;

namespace Fabric.Crashlytics
{
	public static class Crashlytics
	{
		public static void RecordCustomException(string name, string reason, string stackTraceString)
		{
			Debug.LogWarning("[Crashlytics] " + name + ": " + reason + "\n" + stackTraceString);
		}
	}
}
