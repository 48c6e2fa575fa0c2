// Stand-in for Unity's UnityEngine.GameObject: a named object in a scene tree carrying components,
// with its own active flag, tag and layer. Adding a component to an active object runs Awake and
// OnEnable at once; activating an object runs them for everything that becomes active beneath it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		/// <summary>Root objects of the loaded scenes, in creation order (prefab templates are not here).</summary>
		internal static readonly List<GameObject> roots = new List<GameObject>();

		internal readonly List<Component> components = new List<Component>();
		internal bool dontDestroy, prefab;
		internal int scene;
		internal bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			scene = SceneManagement.SceneManager.activeIndex;
			roots.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		internal string tag = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null ? !prefab : transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value || destroyed) return;
			bool was = activeInHierarchy;
			active = value;
			bool now = activeInHierarchy;
			if (now && !was) Messages.Activate(this);
			else if (was && !now) Messages.Deactivate(this);
		}

		/// <summary>This object and its descendants, depth first; with activeOnly, skips inactive children and their trees.</summary>
		internal IEnumerable<GameObject> Walk(bool activeOnly)
		{
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				if (!activeOnly || child.gameObject.active)
					foreach (GameObject go in child.gameObject.Walk(activeOnly)) yield return go;
		}

		public T AddComponent<T>() where T : Component
		{
			var c = (T)Attach(typeof(T));
			if (activeInHierarchy && !EngineHost.holding) Messages.ActivateObject(this);
			return c;
		}

		/// <summary>Adds a component (and those it requires) without sending messages.</summary>
		internal Component Attach(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform)) MakeRect();
				return transform;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes<RequireComponent>(true))
				foreach (Type need in new[] { rc.m_Type0, rc.m_Type1 })
					if (need != null && GetComponent(need) == null) Attach(need);
			if (NeedsRect(type)) MakeRect();
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		static readonly Dictionary<Type, bool> rectTypes = new Dictionary<Type, bool>();

		/// <summary>UI components and scripts saving a RectTransform live on objects with a RectTransform (one the script
		/// only looks up, as a cat animation asking whether it is in the UI, says nothing).</summary>
		static bool NeedsRect(Type type)
		{
			if (rectTypes.TryGetValue(type, out bool r)) return r;
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && !r; t = t.BaseType)
				r = t.Namespace?.StartsWith("UnityEngine.UI") == true || t.Name == "Canvas" || t.Name == "CanvasGroup"
					|| t.GetFields(all).Any(f => f.FieldType == typeof(RectTransform) && Serialized.IsSerialized(f))
					|| t.GetProperties(all).Any(p => p.PropertyType == typeof(RectTransform));
			return rectTypes[type] = r;
		}

		/// <summary>Swaps the plain Transform for a RectTransform, keeping place, parent and children.</summary>
		internal void MakeRect()
		{
			Transform old = transform;
			if (old is RectTransform) return;
			var rt = new RectTransform { gameObject = this };
			old.MoveInto(rt);
			components[0] = rt;
		}

		internal void RemoveComponent(Component c)
		{
			if (c is Transform || c.destroyed) return;
			Messages.Disable(c);
			if (c is MonoBehaviour m) m.StopAllCoroutines();
			if (c.awoken) Messages.Send(c, "OnDestroy");
			components.Remove(c);
			c.destroyed = true;
		}

		internal void DestroyNow()
		{
			if (destroyed) return;
			if (activeInHierarchy) Messages.Deactivate(this);
			var tree = Walk(false).ToList();
			foreach (GameObject go in tree)
				foreach (Component c in go.components.ToArray())
					if (c.awoken && !c.destroyed) Messages.Send(c, "OnDestroy");
			transform.Detach();
			roots.Remove(this);
			foreach (GameObject go in tree)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t && !c.destroyed) return t;
			return default(T);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			GetComponentsInChildren(includeInactive, list);
			return list.ToArray();
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
		{
			result.Clear();
			if (!includeInactive && !activeInHierarchy) return;
			foreach (GameObject go in Walk(!includeInactive))
				foreach (Component c in go.components) if (c is T t && !c.destroyed) result.Add(t);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T found) return found;
			return default(T);
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return roots.Where(r => r.active).SelectMany(r => r.Walk(true)).Where(go => go.tag == tag).ToArray();
		}
	}
}
