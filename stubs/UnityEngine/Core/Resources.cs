// Stand-in for Unity's UnityEngine.Resources: text assets are read from files under Resources.root
// (the Resources folder copied next to the build); anything else is a blank prefab or asset named
// after the path's last part, made once per path and type, with its serialized references filled.
// Stand-in-only host API: a prefab the host describes (AddPrefab, or prefabProvider asked first for
// a path it was not given) is built from that SceneRoot, once per path, like a scene's root object.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>Folder the files are read from (stand-in only).</summary>
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
		static readonly Dictionary<string, SceneManagement.SceneRoot> described = new Dictionary<string, SceneManagement.SceneRoot>();
		static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();

		/// <summary>Says what the prefab at path holds (stand-in only).</summary>
		public static void AddPrefab(string path, SceneManagement.SceneRoot root) { described[path] = root; }

		/// <summary>Asked for the contents of a prefab path not added, with the type asked for; null makes a blank prefab (stand-in only).</summary>
		public static Func<string, Type, SceneManagement.SceneRoot> prefabProvider;

		public static T Load<T>(string path) where T : Object
		{
			if (cache.TryGetValue((path, typeof(T)), out Object hit) && hit != null) return (T)hit;
			Object o = Make(path, typeof(T));
			cache[(path, typeof(T))] = o;
			return (T)o;
		}

		static Object Make(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(TextAsset))
			{
				foreach (string ext in new[] { ".json", ".xml", ".txt", ".bytes" })
				{
					string file = Path.Combine(root, path + ext);
					if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = name };
				}
				return null;
			}
			if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
			{
				if (built.TryGetValue(path, out GameObject made) || Describe(path, type) is SceneManagement.SceneRoot r && (made = Build(path, r)) != null)
					return type == typeof(GameObject) ? made : made.GetComponent(type);
				// a prefab is a template outside the scenes: never active, found by no search
				var go = new GameObject(name);
				GameObject.roots.Remove(go);
				go.prefab = true;
				Component c = type == typeof(GameObject) ? null : go.Attach(type);
				Serialized.FillTree(go, true);
				return (Object)c ?? go;
			}
			var asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}

		static SceneManagement.SceneRoot Describe(string path, Type type)
		{
			return described.TryGetValue(path, out SceneManagement.SceneRoot r) ? r : prefabProvider?.Invoke(path, type);
		}

		static GameObject Build(string path, SceneManagement.SceneRoot r)
		{
			SceneManagement.SceneManager.AddCounts(r);
			GameObject go = SceneManagement.SceneManager.Build(r, null);
			if (r.name == null) go.name = path.Substring(path.LastIndexOf('/') + 1);
			GameObject.roots.Remove(go);
			go.prefab = true;
			Serialized.FillTree(go, true);
			return built[path] = go;
		}
	}
}
