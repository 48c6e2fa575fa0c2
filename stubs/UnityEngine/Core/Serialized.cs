// Stand-in for what Unity's scene and prefab deserializer gives a script: scenes and prefabs have no
// files here, so every null serialized field of a newly built object is filled as a saved scene would
// have it (see DESIGN.md, "The engine stand-in"), and Instantiate copies an object's tree the way
// Unity clones it: serialized state copied, references inside the tree pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serialized
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engine = typeof(Object).Assembly;

		/// <summary>The fields Unity saves: public or [SerializeField], not static, const, readonly or [NonSerialized].</summary>
		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsLiteral && !f.IsInitOnly && !f.IsNotSerialized
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		}

		/// <summary>Types Unity can save in a field.</summary>
		static bool CanSave(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && CanSave(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanSave(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType || t.Assembly == typeof(object).Assembly) return false;
			return t.IsValueType ? t.Assembly == engine || t.IsSerializable : t.IsSerializable;
		}

		/// <summary>Fields of the game's classes (the engine's own components keep their state themselves).</summary>
		static IEnumerable<FieldInfo> GameFields(Type type)
		{
			for (Type t = type; t != null && t.Assembly != engine; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared)) if (IsSerialized(f) && CanSave(f.FieldType)) yield return f;
		}

		// ---- filling of a newly built scene object or blank prefab ----

		/// <summary>Fills the serialized fields of every component in the tree; prefabs cannot point at scene objects.</summary>
		internal static void FillTree(GameObject root, bool prefab)
		{
			foreach (GameObject go in root.Walk(false).ToArray()) FillObject(go, prefab);
		}

		static void FillObject(GameObject go, bool prefab)
		{
			foreach (Component c in go.components.ToArray()) Fill(c, go, prefab, 0);
		}

		static void Fill(object target, GameObject owner, bool prefab, int depth)
		{
			foreach (FieldInfo f in GameFields(target.GetType()))
			{
				object v = f.GetValue(target);
				int n = Count(target, f);
				if (v == null || n > 0 && v is IList empty && empty.Count == 0) f.SetValue(target, Make(f.FieldType, f.Name, n, owner, prefab, depth));
				else if (v is IList list)
				{
					Type et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
					for (int i = 0; i < list.Count; i++)
						if (list[i] == null) list[i] = Make(et, f.Name + i, 0, owner, prefab, depth);
				}
				else if (!(v is Object) && !f.FieldType.IsValueType && !(v is string) && depth < 7) Fill(v, owner, prefab, depth + 1);
			}
		}

		static int Count(object target, FieldInfo f)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
				if (SceneManagement.SceneManager.counts.TryGetValue(t.Name + "." + f.Name, out int n)) return n;
			return 0;
		}

		/// <summary>The value a saved scene would hold in a field of this type that nothing set.</summary>
		static object Make(Type t, string name, int count, GameObject owner, bool prefab, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsValueType) return Activator.CreateInstance(t);
			if (t.IsArray || t.IsGenericType)
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				IList list = t.IsArray ? Array.CreateInstance(et, count) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < count; i++)
				{
					object e = Make(et, name + i, 0, owner, prefab, depth);
					if (t.IsArray) list[i] = e; else list.Add(e);
				}
				return list;
			}
			// a child the scene list or prefab named after the field is what the field points at
			GameObject named = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) ? owner.transform.Find(name)?.gameObject : null;
			if (named != null && (t == typeof(GameObject) || named.GetComponent(t) != null)) return t == typeof(GameObject) ? named : (object)named.GetComponent(t);
			if (t == typeof(GameObject)) return NewChild(owner, name).gameObject;
			if (typeof(Component).IsAssignableFrom(t))
			{
				if (t.IsAbstract) return null;
				if (typeof(Transform).IsAssignableFrom(t))
				{
					Transform child = NewChild(owner, name);
					if (t == typeof(RectTransform)) child.gameObject.MakeRect();
					return child.transform;
				}
				// an object up the tree with that component stops cycles; a scene's root, or for the game's own
				// types any object of the scene list, is what a scene would hold
				for (Transform p = owner.transform.parent; p != null; p = p.parent)
					if (p.gameObject.GetComponent(t) is Component up) return up;
				if (!prefab)
					foreach (GameObject r in GameObject.roots.Where(r => r.scene == SceneManagement.SceneManager.activeIndex)
						.Concat(t.Assembly == engine ? new GameObject[0] : SceneManagement.SceneManager.listed).Concat(GameObject.roots))
						if (!r.destroyed && r.GetComponent(t) is Component found) return found;
				GameObject go = NewChild(owner, name).gameObject;
				Component c = go.Attach(t);
				FillObject(go, prefab);
				return c;
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (t.IsAbstract) return null;
				var asset = (Object)Activator.CreateInstance(t, true);
				asset.name = name;
				Fill(asset, owner, prefab, depth + 1);
				return asset;
			}
			if (depth >= 7) return null;
			object plain = New(t);
			Fill(plain, owner, prefab, depth + 1);
			return plain;
		}

		/// <summary>Sets the fields a scene list or prefab gives values for ("Type.field", Type the component's class or the field's).</summary>
		internal static void SetValues(GameObject go, Dictionary<string, object> values)
		{
			foreach (Component c in go.components)
				for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(Declared))
						if (values.TryGetValue(c.GetType().Name + "." + f.Name, out object v) || values.TryGetValue(t.Name + "." + f.Name, out v))
							f.SetValue(c, Value(v, f.FieldType, go.transform));
		}

		static object Value(object v, Type t, Transform at)
		{
			if (v == null || t.IsInstanceOfType(v)) return v;
			if (t.IsArray && v is Array a)
			{
				Array arr = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) arr.SetValue(Value(a.GetValue(i), t.GetElementType(), at), i);
				return arr;
			}
			if (v is string s && (typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject)))
			{
				Transform found = s == "" ? at : s[0] == '/' ? AcrossScene(s) : at.Find(s);
				return t == typeof(GameObject) ? found?.gameObject : (object)found?.gameObject.GetComponent(t);
			}
			// an event's inspector listener, "Type.Method" or "Type.Method(int)": that component on this object or above
			if (v is string call && typeof(Events.UnityEventBase).IsAssignableFrom(t))
			{
				var e = (Events.UnityEventBase)New(t);
				int open = call.IndexOf('(');
				int? argument = open < 0 ? null : int.Parse(call.Substring(open + 1, call.Length - open - 2));
				if (open >= 0) call = call.Substring(0, open);
				int dot = call.LastIndexOf('.');
				Component target = null;
				for (Transform p = at; target == null && p != null; p = p.parent) target = p.gameObject.components.FirstOrDefault(c => c.GetType().Name == call.Substring(0, dot));
				e.AddPersistentListener(target, call.Substring(dot + 1), argument);
				return e;
			}
			if (v is string n && typeof(Object).IsAssignableFrom(t))
			{
				var asset = (Object)New(t);
				asset.name = n;
				return asset;
			}
			return Convert.ChangeType(v, t);
		}

		/// <summary>An object named by its path from the scene's top ("/Root/child"); null while that root is not built.</summary>
		static Transform AcrossScene(string path)
		{
			string[] parts = path.Substring(1).Split(new[] { '/' }, 2);
			GameObject root = GameObject.roots.FirstOrDefault(r => !r.destroyed && r.scene == SceneManagement.SceneManager.activeIndex && r.name == parts[0]);
			return parts.Length == 1 ? root?.transform : root?.transform.Find(parts[1]);
		}

		static Transform NewChild(GameObject owner, string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(owner.transform, false);
			if (owner.transform is RectTransform) go.MakeRect();
			return go.transform;
		}

		static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		// ---- Instantiate ----

		/// <summary>A deep copy of the object's tree (or of an asset), placed by the caller before it wakes.</summary>
		internal static Object Instantiate(Object original, Action<Transform> place)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var copy = (Object)New(original.GetType());
				CopyFields(original, copy, map, true, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject root;
			EngineHost.holdCount++;
			try
			{
				root = CopyTree(src, null, map);
				foreach (var kv in map.ToArray())
					if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map, false, 0);
			}
			finally { EngineHost.holdCount--; }
			root.name = src.name + "(Clone)";
			place?.Invoke(root.transform);
			if (root.activeInHierarchy) Messages.Activate(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
			if (parent != null) go.transform.SetParent(parent, false);
			if (src.transform is RectTransform) go.MakeRect();
			go.transform.CopyFrom(src.transform);
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components.Skip(1))
			{
				var copy = (Component)New(c.GetType());
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		/// <summary>Copies the saved state: the game's serialized fields, or all of an engine class's fields but delegates and [NonSerialized] ones.</summary>
		static void CopyFields(object src, object dst, Dictionary<object, object> map, bool asset, int depth)
		{
			if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool own = t.Assembly == engine;
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (own || asset ? f.IsNotSerialized || IsDelegates(f.FieldType) : !IsSerialized(f) || !CanSave(f.FieldType)) continue;
					f.SetValue(dst, Copy(f.GetValue(src), map, asset, depth));
				}
			}
		}

		static bool IsDelegates(Type t)
		{
			if (t.IsArray) return IsDelegates(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericArguments().Any(IsDelegates);
			return typeof(Delegate).IsAssignableFrom(t);
		}

		static object Copy(object v, Dictionary<object, object> map, bool asset, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			if (asset || depth > 10) return v;
			if (v is Array a)
			{
				Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map, asset, depth + 1), i);
				return arr;
			}
			if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) copy.Add(Copy(e, map, asset, depth + 1));
				return copy;
			}
			if (!v.GetType().IsSerializable || v.GetType().Assembly == typeof(object).Assembly) return v;
			object plain = New(v.GetType());
			CopyFields(v, plain, map, false, depth + 1);
			return plain;
		}
	}
}
