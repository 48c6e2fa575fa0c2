// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityEvent<T0>, UnityAction delegates).
// Only runtime listeners exist: without saved scenes there are no persistent (inspector) listeners.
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

		private protected void Add(Delegate d) { (calls ??= new List<Delegate>()).Add(d); }
		private protected void Remove(Delegate d) { calls?.RemoveAll(c => c.Equals(d)); }

		// A snapshot, so listeners added or removed while invoking do not disturb the round.
		private protected Delegate[] Snapshot() { return calls == null ? Array.Empty<Delegate>() : calls.ToArray(); }

		public int GetPersistentEventCount() { return 0; }

		public void SetPersistentListenerState(int index, UnityEventCallState state)
		{
			throw new ArgumentOutOfRangeException(nameof(index), "no persistent listeners");
		}

		public void RemoveAllListeners() { calls?.Clear(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
	}
}
