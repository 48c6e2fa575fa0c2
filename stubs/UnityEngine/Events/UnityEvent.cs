// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityEvent<T0>, UnityAction delegates).
// The inspector's (persistent) listeners are those a scene list or prefab gives (a target, its method's name and, for a
// method that takes an int, the int the inspector saved with the call);
// they are saved with the object, so a copy calls the copy's target, and they are called before the runtime ones.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

	[Serializable]
	public abstract class UnityEventBase
	{
		// Runtime listeners are not serialized, so a copied object starts with none (as in Unity).
		[NonSerialized] private List<Delegate> calls;

		[Serializable]
		private class PersistentCall { public Object target; public string method; public int? argument; public UnityEventCallState state = UnityEventCallState.RuntimeOnly; }
		[SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		/// <summary>Stand-in only: what the inspector would save, a public method of the target without arguments, or taking an int
		/// given here.</summary>
		public void AddPersistentListener(Object target, string method, int? argument = null) { m_PersistentCalls.Add(new PersistentCall { target = target, method = method, argument = argument }); }

		private protected void InvokePersistent()
		{
			foreach (PersistentCall c in m_PersistentCalls.ToArray())
			{
				if (c.state == UnityEventCallState.Off || c.target == null) continue;
				if (c.argument == null) ((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), c.target, c.method))();
				else ((UnityAction<int>)Delegate.CreateDelegate(typeof(UnityAction<int>), c.target, c.method))(c.argument.Value);
			}
		}

		private protected void Add(Delegate d) { (calls ??= new List<Delegate>()).Add(d); }
		private protected void Remove(Delegate d) { calls?.RemoveAll(c => c.Equals(d)); }

		// A snapshot, so listeners added or removed while invoking do not disturb the round.
		private protected Delegate[] Snapshot() { return calls == null ? Array.Empty<Delegate>() : calls.ToArray(); }

		public int GetPersistentEventCount() { return m_PersistentCalls.Count; }

		public void SetPersistentListenerState(int index, UnityEventCallState state) { m_PersistentCalls[index].state = state; }

		public void RemoveAllListeners() { calls?.Clear(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke() { InvokePersistent(); foreach (UnityAction a in Snapshot()) a(); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
	}
}
