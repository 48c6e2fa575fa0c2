/*
 * Holds global game tuning values and a list of event price entries. Event end time and active
 * state are read from RemoteRecordManager, not from this data. GetEventInteriorInfo finds an event
 * entry by key, and GetEventMoneyKind maps the configured active event key to a currency kind.
 */
using UnityEngine;
using UnityEngine.Networking;

public class GameDatabase : IDatabase<GameDatabase>
{
	#region Serialized Field
	[SerializeField]
	private GlobalProperty Property;
	[SerializeField]
	private EventData[] Event;
	#endregion

	#region Property
	public GlobalProperty property
	{
		get { return Property; }
	}

	public EventData[] eventData
	{
		get { return Event; }
	}

	/// <summary>
	/// Both event properties query RemoteRecordManager on every access, and nothing is cached here.
	/// </summary>
	public long eventExpirationTicks
	{
		get { return RemoteRecordManager.inst.eventEndTime; }
	}

	public bool useEvent
	{
		get { return RemoteRecordManager.inst.isEventActive; }
	}
	#endregion

	#region Struct
	public struct GlobalProperty
	{
		public float autoTapCount;
		public int tapCount;
		public float autoResearchReward;
		public string activeEventKey;
		public string useCampEffect;

		public int earlyBounsExpLv;

		public int decExpLv1;
		public int decExpLv2;
		public int decExpLv3;
	}

	public struct EventData
	{
		public string key;
		public double price;
		public int sale;
	}
	#endregion

	#region IDatabase Method
	public override void Initialize()
	{ }
	public override void ResetDatabase()
	{ }
	public override void UpdateDatabase()
	{ }
	#endregion

	#region Method
	/// <summary>
	/// Returns the first entry whose key matches. With no match, it returns a default EventData
	/// with a null key and zero price and sale.
	/// </summary>
	public EventData GetEventInteriorInfo(string key)
	{
		for (int i = 0; i < eventData.Length; i++)
		{
			if (eventData[i].key == key)
			{
				return eventData[i];
			}
		}

		return new EventData();
	}

	/// <summary>
	/// Compares activeEventKey against four item names in turn; any other value, null included,
	/// gives MoneyKind.Cnt.
	/// </summary>
	public MoneyKind GetEventMoneyKind()
	{
		if (property.activeEventKey == ItemNames.Event1)
		{
			return MoneyKind.event1;
		}
		else if (property.activeEventKey == ItemNames.Event2)
		{
			return MoneyKind.event2;
		}
		else if (property.activeEventKey == ItemNames.Event3)
		{
			return MoneyKind.event3;
		}
		else if (property.activeEventKey == ItemNames.Event4)
		{
			return MoneyKind.event4;
		}

		return MoneyKind.Cnt;
	}
	#endregion
}
