// Stand-in for Unity's UnityEngine.PlayerPrefs: ints, floats and strings by key, kept in memory and written to
// playerprefs.json under Application.persistentDataPath on every change (so a killed run keeps them).
// Re-read whenever persistentDataPath changes.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static readonly object gate = new object();
		static Store store;
		static string loadedFrom;

		static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Store Current()
		{
			string f = file;
			if (f != loadedFrom)
			{
				loadedFrom = f;
				store = File.Exists(f) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(f)) : new Store();
			}
			return store;
		}

		static T Get<T>(Dictionary<string, T> d, string key, T defaultValue) { return d.TryGetValue(key, out T v) ? v : defaultValue; }

		static void Change(System.Action<Store> change)
		{
			// This lock lets any thread read and write, whereas Unity throws when PlayerPrefs is
			// used off the main thread.
			lock (gate)
			{
				Store s = Current();
				change(s);
				string tmp = loadedFrom + ".tmp";
				File.WriteAllText(tmp, JsonSerializer.Serialize(s));
				File.Move(tmp, loadedFrom, true);
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { lock (gate) return Get(Current().ints, key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { lock (gate) return Get(Current().floats, key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { lock (gate) return Get(Current().strings, key, defaultValue); }

		public static void SetInt(string key, int value) { Change(s => { DeleteFrom(s, key); s.ints[key] = value; }); }
		public static void SetFloat(string key, float value) { Change(s => { DeleteFrom(s, key); s.floats[key] = value; }); }
		public static void SetString(string key, string value) { Change(s => { DeleteFrom(s, key); s.strings[key] = value; }); }

		/// <summary>Every change is already on disk.</summary>
		public static void Save() { }

		static void DeleteFrom(Store s, string key) { s.ints.Remove(key); s.floats.Remove(key); s.strings.Remove(key); }
	}
}
