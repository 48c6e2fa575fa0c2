// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredPrefs: the same calls as PlayerPrefs, stored through
// UnityEngine.PlayerPrefs as plain values.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		/// <summary>
		/// Keys reach PlayerPrefs unchanged here, unlike the toolkit, which also encrypts the key
		/// names.
		/// </summary>
		public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue) { return PlayerPrefs.GetFloat(key, defaultValue); }
		public static string GetString(string key) { return PlayerPrefs.GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }

		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
		public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }
		public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }

		public static void Save() { PlayerPrefs.Save(); }
	}
}
