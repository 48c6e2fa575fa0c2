// Stand-in for Unity's UnityEngine.SceneManagement: scenes have no files here, so the host registers
// each scene as a list of root objects (SceneRoot) and loading builds them the way Unity's loader
// would: old objects go (DontDestroyOnLoad ones stay), new ones are built with their serialized
// references filled, BeforeSceneLoad methods run on the first load, then Awake/OnEnable,
// AfterSceneLoad methods, the scene events, and Start on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
	/// <summary>One object of a scene list or prefab (stand-in only): name, tag, component types, children,
	/// "Type.field" -> element count for array/list fields a job needs filled, and "Type.field" -> value
	/// for this object's fields where a count is not enough: a string gives a string field that text, an
	/// asset field (Sprite...) a blank asset so named and a reference field the object at that path
	/// below this one ("" is this one) or from the scene's top ("/Root/child", set once all roots are
	/// built); an array gives an array element by element; a number a number field; anything else is
	/// set as it is. A serialized reference field that nothing set takes the
	/// child named after the field (an array's element: the field's name and index) when it carries
	/// the type.</summary>
	public class SceneRoot
	{
		public string name;
		public string tag;
		public bool active = true; // false: saved inactive (built, not woken, until something activates it)
		public Type[] components = new Type[0];
		public List<SceneRoot> children = new List<SceneRoot>();
		public Dictionary<string, int> counts = new Dictionary<string, int>();
		public Dictionary<string, object> values = new Dictionary<string, object>();
		public int layer; // the object's layer, for the game's own ray casts by layer
	}

	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly int handle; // build index + 1, so that default(Scene) is invalid as in Unity
		internal Scene(int index) { handle = index + 1; }

		public int buildIndex { get { return handle - 1; } }
		public string name { get { return IsValid() ? SceneManager.scenes[handle - 1].name : null; } }
		public string path { get { return IsValid() ? "Assets/Scenes/" + name + ".unity" : null; } }
		public bool IsValid() { return handle > 0; }
	}

	public static class SceneManager
	{
		internal static readonly List<(string name, SceneRoot[] roots)> scenes = new List<(string, SceneRoot[])>();
		/// <summary>"Type.field" -> elements, merged from every registered list (used for prefabs too).</summary>
		internal static readonly Dictionary<string, int> counts = new Dictionary<string, int>();
		internal static int activeIndex = -1;
		/// <summary>The objects the loaded scene's list names (not those made by filling).</summary>
		internal static readonly List<GameObject> listed = new List<GameObject>();
		static int pending = -1;
		static bool loadedOnce;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		public static int sceneCount { get { return activeIndex < 0 ? 0 : 1; } }
		public static Scene GetActiveScene() { return new Scene(activeIndex); }
		public static Scene GetSceneAt(int index)
		{
			if (index != 0 || activeIndex < 0) throw new ArgumentException("Invalid scene index " + index);
			return GetActiveScene();
		}

		/// <summary>Registers a scene's root list (stand-in only); build index = registration order.</summary>
		public static void AddScene(string name, params SceneRoot[] roots)
		{
			scenes.Add((name, roots));
			foreach (SceneRoot r in roots) AddCounts(r);
		}

		internal static void AddCounts(SceneRoot r)
		{
			if (r.counts != null) foreach (var kv in r.counts) counts[kv.Key] = kv.Value;
			if (r.children != null) foreach (SceneRoot c in r.children) AddCounts(c);
		}

		public static void LoadScene(string name)
		{
			int index = scenes.FindIndex(s => s.name == name);
			if (index < 0) throw new ArgumentException("Scene '" + name + "' is not in the scene list");
			LoadScene(index);
		}

		/// <summary>Within a frame the load happens at the start of the next one, as in Unity.</summary>
		public static void LoadScene(int index)
		{
			if (index < 0 || index >= scenes.Count) throw new ArgumentException("Scene index " + index + " is not in the scene list");
			if (EngineHost.inFrame) pending = index;
			else Load(index);
		}

		internal static void LoadPending()
		{
			if (pending < 0) return;
			int index = pending;
			pending = -1;
			Load(index);
		}

		static void Load(int index)
		{
			Scene old = GetActiveScene();
			foreach (GameObject go in GameObject.roots.ToArray()) if (!go.dontDestroy) go.DestroyNow();
			if (old.IsValid()) sceneUnloaded?.Invoke(old);
			activeIndex = index;
			var built = new List<GameObject>();
			listed.Clear();
			EngineHost.holdCount++;
			try
			{
				foreach (SceneRoot r in scenes[index].roots) built.Add(Build(r, null));
				for (int i = 0; i < built.Count; i++) Relink(scenes[index].roots[i], built[i]);
				listed.AddRange(built.SelectMany(go => go.Walk(false)));
				foreach (GameObject go in built) Serialized.FillTree(go, false);
			}
			finally { EngineHost.holdCount--; }
			bool first = !loadedOnce;
			loadedOnce = true;
			if (first) RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
			Messages.Activate(built.Where(go => !go.destroyed && go.activeSelf).ToArray());
			if (first) RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
			activeSceneChanged?.Invoke(old, GetActiveScene());
			sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
		}

		/// <summary>Sets again, once every root is built, the values that name objects across the scene ("/Root/child").</summary>
		static void Relink(SceneRoot r, GameObject go)
		{
			if (r.values.Values.Any(v => v is string s && s.StartsWith("/"))) Serialized.SetValues(go, r.values);
			for (int i = 0; i < r.children.Count; i++) Relink(r.children[i], go.transform.GetChild(i).gameObject);
		}

		internal static GameObject Build(SceneRoot r, Transform parent)
		{
			var go = new GameObject(r.name ?? "GameObject");
			if (r.tag != null) go.tag = r.tag;
			go.active = r.active;
			go.layer = r.layer;
			if (parent != null)
			{
				go.transform.SetParent(parent, false);
				if (parent is RectTransform) go.MakeRect();
			}
			foreach (Type t in r.components ?? new Type[0]) go.Attach(t);
			if (r.children != null) foreach (SceneRoot c in r.children) Build(c, go.transform);
			if (r.values != null) Serialized.SetValues(go, r.values);
			return go;
		}

		/// <summary>Static methods marked [RuntimeInitializeOnLoadMethod] with the given load type, in every loaded assembly.</summary>
		static void RunInitializers(RuntimeInitializeLoadType loadType)
		{
			try { Assembly.Load("Assembly-CSharp"); } catch (Exception) { }
			const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (asm.IsDynamic || !asm.GetReferencedAssemblies().Any(a => a.Name == "UnityEngine")) continue;
				Type[] types;
				try { types = asm.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (Type t in types)
					foreach (MethodInfo m in t.GetMethods(flags))
					{
						var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
						if (a == null || a.loadType != loadType) continue;
						try { m.Invoke(null, null); }
						catch (TargetInvocationException e) { EngineHost.LogException(e.InnerException, null); }
					}
			}
		}
	}
}
