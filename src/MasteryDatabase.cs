/*
 * Holds a per-level table for each mastery kind and a per-player MasteryRecord of current levels
 * loaded from Meow.Network.DataStore. Initialize loads the record and adds a level of 0 for every
 * kind missing from it, so LevelUp can increment without a missing key. LevelUp saves through
 * UpdateDatabase, which writes only while isUpdated is set, and then notifies the listeners added
 * with AddLevelUpListener. GetMasteryInfo clamps the level into its table, so out-of-range levels
 * reuse the first or last row.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

public class MasteryDatabase : IDatabase<MasteryDatabase>
{
	#region Serialized Field
	[SerializeField]
	private MasteryInfo[] FuelTank;
	[SerializeField]
	private MasteryInfo[] SnackBonus;
	[SerializeField]
	private MasteryInfo[] AutoHunt;
	[SerializeField]
	private MasteryInfo[] ResearchTime;
	[SerializeField]
	private MasteryInfo[] SupportBonus;
	[SerializeField]
	private MasteryInfo[] CatnipSnack;
	[SerializeField]
	private MasteryInfo[] Critical;
	#endregion

	#region Field
	[NonSerialized]
	public MasteryRecord record;

	/// <summary>
	/// Multicast delegate holding every listener passed to AddLevelUpListener; it is invoked once
	/// per LevelUp.
	/// </summary>
	private UnityAction<MasteryKind> onLevelUp;
	#endregion

	#region Struct
	[Serializable]
	public struct MasteryInfo
	{
		[SerializeField]
		private string name;
		[SerializeField]
		private string explain;
		[SerializeField]
		private string explain2;

		public int cost;
		public float param1;
		public float param2;
		public string[] unlockKeys;

		public string Name
		{
			get { return StringTableManager.inst.GetCurrentLanguageString(name); }
		}
		public string Explain
		{
			// Explain returns an empty string for an empty key without a lookup, while Name and
			// Explain2 always query the string table.
			get { return string.IsNullOrEmpty(explain) ? string.Empty : StringTableManager.inst.GetCurrentLanguageString(explain); }
		}
		public string Explain2
		{
			get { return StringTableManager.inst.GetCurrentLanguageString(explain2); }
		}
	}
	#endregion

	#region IDatabase Method
	public override void Initialize()
	{
		record = Meow.Network.DataStore.GetMasteryRecord();
		// Steps through the enum by incrementing, so it covers every value from FuelTank up to but
		// excluding Cnt.
		for (MasteryKind i = MasteryKind.FuelTank; i < MasteryKind.Cnt; i++)
		{
			if (!record.levels.ContainsKey(i))
			{
				record.levels.Add(i, 0);
            }
		}
	}

	public override void ResetDatabase()
	{
		Meow.Network.DataStore.SetMasteryRecord(MasteryRecord.Create());
		record = Meow.Network.DataStore.GetMasteryRecord();
	}

	public override void UpdateDatabase()
	{
		if (isUpdated)
		{
			Meow.Network.DataStore.SetMasteryRecord(record);
		}
	}

	public override void CheckDatabase()
	{
		for (MasteryKind i = MasteryKind.FuelTank; i < MasteryKind.Cnt; i++)
		{
			int maxLevel = GetMaxLevel(i);
			// GetMaxLevel returns the row count minus one; with 5 rows it returns 4, so this loop
			// resolves rows 0 to 3.
			for (int j = 0; j < maxLevel; j++)
			{
				MasteryInfo info = GetMasteryInfo(i, j);
				string name = info.Name;
				name = info.Explain;
				name = info.Explain2;
			}
		}
	}
	#endregion

	#region Method
	public void AddLevelUpListener(UnityAction<MasteryKind> onLevelUp)
	{
		// The first listener is assigned directly and later ones are combined into the delegate,
		// which calls them in the order they were added.
		if (this.onLevelUp == null)
		{
			this.onLevelUp = onLevelUp;
		}
		else
		{
			this.onLevelUp += onLevelUp;
		}
	}

	public MasteryInfo GetMasteryInfo(MasteryKind kind, int level)
	{
		switch (kind)
		{
			case MasteryKind.FuelTank:
				// Example: with 3 FuelTank rows, level 5 clamps to 2 and level -1 clamps to 0.
				return FuelTank[Mathf.Clamp(level, 0, FuelTank.Length - 1)];
			case MasteryKind.SnackBonus:
				return SnackBonus[Mathf.Clamp(level, 0, SnackBonus.Length - 1)];
			case MasteryKind.AutoHunt:
				return AutoHunt[Mathf.Clamp(level, 0, AutoHunt.Length - 1)];
			case MasteryKind.ResearchTime:
				return ResearchTime[Mathf.Clamp(level, 0, ResearchTime.Length - 1)];
			case MasteryKind.SupportBonus:
				return SupportBonus[Mathf.Clamp(level, 0, SupportBonus.Length - 1)];
			case MasteryKind.CatnipSnack:
				return CatnipSnack[Mathf.Clamp(level, 0, CatnipSnack.Length - 1)];
			case MasteryKind.Critical:
				return Critical[Mathf.Clamp(level, 0, Critical.Length - 1)];
			default:
				// An unknown kind logs and returns a default MasteryInfo with null strings and
				// zero cost.
				Logger.LogError("알수 없음. " + kind);
				return new MasteryInfo();
		}
	}

	public int GetMaxLevel(MasteryKind kind)
	{
		switch (kind)
		{
			case MasteryKind.FuelTank:
				// Returns the highest valid row index, not the number of rows.
				return FuelTank.Length - 1;
			case MasteryKind.SnackBonus:
				return SnackBonus.Length - 1;
			case MasteryKind.AutoHunt:
				return AutoHunt.Length - 1;
			case MasteryKind.ResearchTime:
				return ResearchTime.Length - 1;
			case MasteryKind.SupportBonus:
				return SupportBonus.Length - 1;
			case MasteryKind.CatnipSnack:
				return CatnipSnack.Length - 1;
			case MasteryKind.Critical:
				return Critical.Length - 1;
			default:
				return 0;
		}
	}

	public int GetCurrentLevel(MasteryKind kind)
	{
		// Falls back to 0 when the kind is missing, so the answer does not depend on Initialize
		// having filled every kind.
		if (record.levels.ContainsKey(kind))
		{
			return record.levels[kind];
		}
		return 0;
	}

	public void LevelUp(MasteryKind kind)
	{
		// The indexer increment throws KeyNotFoundException for a kind missing from levels, which
		// Initialize prevents. Nothing here caps the level at GetMaxLevel.
		record.levels[kind]++;

		UpdateDatabase();

		// Listeners run after the save attempt, so they see the incremented level.
		if (onLevelUp != null)
		{
			onLevelUp(kind);
		}
	}
    #endregion
}
