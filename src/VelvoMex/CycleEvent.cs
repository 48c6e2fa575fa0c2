/*
 * Pairs two UnityEvents so listeners can subscribe either for every invocation or for the next one
 * only. Invoke fires the Allways event and then the Once event, after which the Once event's
 * runtime listeners are removed and its persistent (Inspector-assigned) listeners are switched
 * off, so they stay serialized but no longer run. The generic abstract version repeats the same
 * logic for a one-argument UnityEvent subtype.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace VelvoMex
{
	[Serializable()]
	public class CycleEvent
	{
		[SerializeField]
		private UnityEvent _allwaysEvent = new UnityEvent();
		[SerializeField]
		private UnityEvent _onceEvent = new UnityEvent();

		public CycleEvent() { }
		public CycleEvent(UnityEvent allwaysEvent, UnityEvent onceEvent)
		{
			this.allwaysEvent = allwaysEvent;
			this.onceEvent = onceEvent;
		}

		private UnityEvent allwaysEvent
		{
			get
			{
				return _allwaysEvent;
			}
			set
			{
				_allwaysEvent = value;
			}
		}
		private UnityEvent onceEvent
		{
			get
			{
				return _onceEvent;
			}
			set
			{
				_onceEvent = value;
			}
		}

		/// <summary>
		/// Only Allways and Once map to an event; any other EventCycle value, including Cnt,
		/// throws.
		/// </summary>
		public UnityEvent GetEvent(EventCycle cycle)
		{
			switch (cycle)
			{
			case EventCycle.Allways:
				return allwaysEvent;
			case EventCycle.Once:
				return onceEvent;
			}

			throw new Exception();
		}

		public void Add(EventCycle cycle, UnityAction call)
		{
			GetEvent(cycle).AddListener(call);
		}
		public void Remove(EventCycle cycle, UnityAction call)
		{
			GetEvent(cycle).RemoveListener(call);
		}

		/// <summary>
		/// With persistentToo, Inspector listeners are switched off rather than deleted, so they
		/// remain in the serialized data.
		/// </summary>
		public void Clear(EventCycle cycle, bool persistentToo)
		{
			GetEvent(cycle).RemoveAllListeners();
			if (persistentToo)
				GetEvent(cycle).SetPersistentListenersState(UnityEventCallState.Off);
		}

		public void Clear(bool persistentToo)
		{
			// Walks every enum value from Allways up to but not including Cnt, so it relies on Cnt
			// coming after the two cycles with no other value between them, or GetEvent would
			// throw.
			for(var cycle = EventCycle.Allways; cycle <EventCycle.Cnt; ++cycle)
				Clear(cycle, persistentToo);
		}

		public void Invoke()
		{
			GetEvent(EventCycle.Allways).Invoke();
			GetEvent(EventCycle.Once).Invoke();
			// A later Invoke therefore calls only the Allways listeners until new Once listeners
			// are added.
			GetEvent(EventCycle.Once).RemoveAllListeners();
			GetEvent(EventCycle.Once).SetPersistentListenersState(UnityEventCallState.Off);
		}
	}

	[Serializable()]
	public abstract class CycleEvent<TEvent, TArgType> where TEvent : UnityEvent<TArgType>, new()
	{
		[SerializeField]
		private TEvent _allwaysEvent = new TEvent();
		[SerializeField]
		private TEvent _onceEvent = new TEvent();

		public CycleEvent() { }

		public CycleEvent(TEvent allwaysEvent, TEvent onceEvent)
		{
			this.allwaysEvent = allwaysEvent;
			this.onceEvent = onceEvent;
		}

		private TEvent allwaysEvent
		{
			get
			{
				return _allwaysEvent;
			}
			set
			{
				_allwaysEvent = value;
			}
		}
		private TEvent onceEvent
		{
			get
			{
				return _onceEvent;
			}
			set
			{
				_onceEvent = value;
			}
		}

		public TEvent GetEvent(EventCycle cycle)
		{
			switch (cycle)
			{
			case EventCycle.Allways:
				return allwaysEvent;
			case EventCycle.Once:
				return onceEvent;
			}

			throw new Exception();
		}

		public void Add(EventCycle cycle, UnityAction<TArgType> call)
		{
			GetEvent(cycle).AddListener(call);
		}
		public void Remove(EventCycle cycle, UnityAction<TArgType> call)
		{
			GetEvent(cycle).RemoveListener(call);
		}

		public void Clear(EventCycle cycle, bool persistentToo)
		{
			GetEvent(cycle).RemoveAllListeners();
			if (persistentToo)
				GetEvent(cycle).SetPersistentListenersState(UnityEventCallState.Off);
		}

		public void Clear(bool persistentToo)
		{
			for (var cycle = EventCycle.Allways; cycle < EventCycle.Cnt; ++cycle)
				Clear(cycle, persistentToo);
		}

		public void Invoke(TArgType obj)
		{
			// Same order as the non-generic Invoke, passing obj to both events.
			GetEvent(EventCycle.Allways).Invoke(obj);
			GetEvent(EventCycle.Once).Invoke(obj);
			GetEvent(EventCycle.Once).RemoveAllListeners();
			GetEvent(EventCycle.Once).SetPersistentListenersState(UnityEventCallState.Off);
		}
	}
}
