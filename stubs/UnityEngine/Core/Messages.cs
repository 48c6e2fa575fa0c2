// Stand-in for Unity's message dispatch: Awake, OnEnable, Start, Update... are found by name on the
// component's class (any access, most derived declaration first) and called like Unity does; an
// exception thrown by one is logged and the caller goes on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo Find(Type type, string name, int args)
		{
			if (cache.TryGetValue((type, name), out MethodInfo m)) return m;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
			return cache[(type, name)] = m;
		}

		/// <summary>Calls the message if the component's class has it; returns what it returned.</summary>
		internal static object Send(Component c, string name, params object[] args)
		{
			MethodInfo m = Find(c.GetType(), name, args.Length);
			if (m == null) return null;
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { EngineHost.LogException(e.InnerException, c); }
			catch (Exception e) { EngineHost.LogException(e, c); }
			return null;
		}

		/// <summary>Awake (first time) and OnEnable for the components of one active object.</summary>
		internal static void ActivateObject(GameObject go, bool earlyOnly = false)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (c.destroyed || earlyOnly && !EngineHost.earlyScripts.Contains(c.GetType())) continue;
				if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
				if (c is Behaviour b && b.enabled && !b.enableCalled && !b.destroyed && go.activeInHierarchy) Enable(b);
			}
		}

		/// <summary>Activation of objects that just became active in the hierarchy (a scene's roots), with their active children:
		/// the early scripts first, across them all.</summary>
		internal static void Activate(params GameObject[] roots)
		{
			if (EngineHost.earlyScripts.Count > 0) foreach (GameObject go in roots.SelectMany(r => r.Walk(true)).ToArray()) ActivateObject(go, true);
			foreach (GameObject root in roots) foreach (GameObject go in root.Walk(true)) ActivateObject(go);
		}

		internal static void Deactivate(GameObject root)
		{
			foreach (GameObject go in root.Walk(true))
				foreach (Component c in go.components.ToArray())
				{
					Disable(c);
					if (c is MonoBehaviour m) m.StopAllCoroutines();
				}
		}

		internal static void Enable(Behaviour b)
		{
			b.enableCalled = true;
			if (!b.inLive) { b.inLive = true; EngineHost.live.Add(b); }
			if (!b.started) EngineHost.pendingStart.Add(b);
			Send(b, "OnEnable");
		}

		internal static void Disable(Component c)
		{
			if (!(c is Behaviour b) || !b.enableCalled) return;
			b.enableCalled = false;
			Send(b, "OnDisable");
		}
	}
}
