// Stand-in for Unity's UnityEngine.Application, Handheld and the enums they use: the player as seen from a phone.
// The host may set persistentDataPath; PlayerPrefs follow it.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

	// Unity's numbering, since the game keeps the chosen language in PlayerPrefs as an int.
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
		Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public enum ThreadPriority { Low = 0 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		static string dataFolder = Path.Combine(Path.GetTempPath(), "unity-player-data");
		/// <summary>Where saved data lives; the host sets it (a fresh folder is a new player).</summary>
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataFolder); return dataFolder; }
			set { dataFolder = Path.GetFullPath(value); }
		}
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string version { get { return "1.0.0"; } }
		/// <summary>False while the host has the app paused (EngineHost.Pause).</summary>
		public static bool isFocused { get; set; } = true;
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; }

		/// <summary>The device language, from the machine's UI culture.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo c = CultureInfo.CurrentUICulture;
				while (!c.Parent.Equals(CultureInfo.InvariantCulture) && !c.Equals(CultureInfo.InvariantCulture)) c = c.Parent;
				return Enum.TryParse(c.EnglishName, out SystemLanguage lang) ? lang : SystemLanguage.Unknown;
			}
		}

		public static void OpenURL(string url) { Console.Error.WriteLine("[OpenURL] " + url); }

		/// <summary>Nothing is drawn, so the screenshot is an empty file at the path the game names.</summary>
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.Combine(persistentDataPath, filename);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, new byte[0]);
		}

		/// <summary>The app ends as on a device: OnApplicationQuit goes out first.</summary>
		public static void Quit() { EngineHost.Quit(); }

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}
	}

	public static class Handheld
	{
		public static void Vibrate() { Console.Error.WriteLine("[Vibrate]"); }
	}
}
