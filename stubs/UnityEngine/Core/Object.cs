// Stand-in for Unity's UnityEngine.Object: the base of every engine object, with Unity's "fake null"
// (a destroyed object compares equal to null), Destroy at the end of the frame, Instantiate as a deep
// copy and the FindObjectOfType searches over the live scenes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		readonly int id = ++lastId;
		internal bool destroyed;

		string objName;

		/// <summary>A component's name is its game object's.</summary>
		public string name
		{
			get { return this is Component c && c.gameObject != null ? c.gameObject.name : objName; }
			set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else objName = value; }
		}

		public int GetInstanceID() { return id; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !(o == null); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroys at the end of the frame, like Unity (a component alone, or a whole object).</summary>
		public static void Destroy(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject || obj is Component) EngineHost.destroyQueue.Add(obj);
			else obj.destroyed = true;
		}

		internal static void DestroyImmediate(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go) go.DestroyNow();
			else if (obj is Component c) c.gameObject.RemoveComponent(c);
			else obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			if (go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
			else go.dontDestroy = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Serialized.Instantiate(original, null); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = (T)Serialized.Instantiate(original, t => { t.position = position; t.rotation = rotation; });
			return copy;
		}

		public static T FindObjectOfType<T>() where T : Object { return FindAll<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindAll<T>().ToArray(); }

		/// <summary>Components on the active objects of the loaded scenes (disabled behaviours too), as Unity's search.</summary>
		static IEnumerable<T> FindAll<T>() where T : Object
		{
			foreach (GameObject root in GameObject.roots.ToArray())
				if (root.activeSelf)
					foreach (GameObject go in root.Walk(true))
						foreach (Component c in go.components.ToArray())
							if (c is T t && !c.destroyed) yield return t;
		}
	}
}
