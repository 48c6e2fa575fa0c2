// Stand-in for the Tapjoy plugin's engine bridge (TapjoyUnity.Internal): the hooks TapjoyUnityInit fills in.
// With no native SDK behind it, the scene notices are simply received.
using System;

namespace TapjoyUnity.Internal
{
	public static class ApiBindingAndroid
	{
		public static void Install() { }
	}

	public static class UnityDependency
	{
		public static Func<int> sceneCount;
		public static Func<UnityCompat.SceneCompat> GetActiveScene;
		public static Func<int, UnityCompat.SceneCompat> GetSceneAt;
		public static Func<object, string> ToJson;

		public static void OnActiveSceneChanged(UnityCompat.SceneCompat oldScene, UnityCompat.SceneCompat newScene) { }
		public static void OnSceneLoaded(UnityCompat.SceneCompat scene, int mode) { }
		public static void OnSceneUnloaded(UnityCompat.SceneCompat scene) { }
	}
}

namespace TapjoyUnity.Internal.UnityCompat
{
	/// <summary>A scene's values as the SDK sees them.</summary>
	public sealed class SceneCompat
	{
		public readonly object scene;
		public readonly bool isValid;
		public readonly int buildIndex;
		public readonly string name, path;

		public SceneCompat(object scene, bool isValid, int buildIndex, string name, string path)
		{
			this.scene = scene;
			this.isValid = isValid;
			this.buildIndex = buildIndex;
			this.name = name;
			this.path = path;
		}
	}
}
