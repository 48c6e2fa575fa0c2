// Stand-in for Unity's UnityEngine.Time: clocks advanced by EngineHost.frameStep each frame (scaled
// by timeScale for game time), so a run with the same inputs repeats exactly.
namespace UnityEngine
{
	public static class Time
	{
		internal static double scaled, unscaled;

		public static float time { get { return (float)scaled; } }
		public static float unscaledTime { get { return (float)unscaled; } }
		public static float realtimeSinceStartup { get { return (float)unscaled; } }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		internal static int frameCount;
	}
}
