// Stand-in for Unity's UnityEngine.Resources: text assets are read from files under Resources.root
// (the Resources folder copied next to the build); anything else is a blank prefab or asset named
// after the path's last part, made once per path and type, with its serialized references filled.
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
	}
}
