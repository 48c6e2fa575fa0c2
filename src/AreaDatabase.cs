/*
 * Holds the area table and fuel settings plus the player's AreaRecord: current, default and target
 * areas, visited areas, bought camps, camp level, fuel and moving state. Initialize loads the
 * record from DataStore. Setters that call UpdateDatabase write it back when the inherited
 * isUpdated flag allows. The fuel, moving and camp-purchase setters change only memory and rely on
 * a later UpdateDatabase. A first visit to an area feeds the "AreaUnlock" achievement.
 */
using System.Collections.Generic;
using UnityEngine;

public class AreaDatabase : IDatabase<AreaDatabase>
{
    const string AREA_PREFIX = "area_";

    [System.Serializable]
    public struct AreaProperty
    {
        public float defaultMaxFuel;
        public float secondPerIncFuel;
    }

    [System.Serializable]
    public struct AreaData
    {
        public string key;
        public AreaKind kind;
        public string[] unlockKeys;
        public int spriteIndex;
        public string bossName;
        public double moveCost;
        public string guide;
        public string[] catNames;
        public string overrideBGM;
		/// <summary>
		/// String-table keys come from the area key: key "x" reads "area_x", "area_x_explain" and
		/// "area_x_explain2".
		/// </summary>
		public string name { get { return StringTableManager.inst.GetCurrentLanguageString(AREA_PREFIX + key); } }
		public string explain { get { return StringTableManager.inst.GetCurrentLanguageString(AREA_PREFIX + key + "_explain");} }
		public string explain2 { get { return StringTableManager.inst.GetCurrentLanguageString(AREA_PREFIX + key + "_explain2");} }
    }

    [SerializeField]
    AreaProperty Property;
    public AreaProperty property { get { return Property; } }
    
    [SerializeField]
    Dictionary<string, AreaData> AreaInfo;

    public Dictionary<string,AreaData> areaInfo { get { return AreaInfo; } }
	public int areaCount { get { return areaInfo.Count; } }
    /// <summary>
    /// Throws KeyNotFoundException if the record's current area is not in areaInfo.
    /// </summary>
    public AreaDatabase.AreaData currentAreaInfo { get { return areaInfo[GetCurrentArea()]; } }

    [System.NonSerialized]
    public AreaRecord record;
    public AreaDatabase()
    {
    }
    
    public int campLevel { get { return record.campLevel; } }
    public override void Initialize()
    {
        record = Meow.Network.DataStore.GetAreaRecord();
    }

    public override void ResetDatabase()
    {
        // Writes a fresh record straight to the store without checking isUpdated, then reads it
        // back so record matches what was stored.
        Meow.Network.DataStore.SetAreaRecord(AreaRecord.Create(null));
        record = Meow.Network.DataStore.GetAreaRecord();
    }

    public override void UpdateDatabase()
    {
        if (isUpdated)
        {
            Meow.Network.DataStore.SetAreaRecord(record);
        }
    }

	public override void CheckDatabase()
	{
        // Reads each area's three localized strings and drops them, so only the lookups run.
        List<string> keys = new List<string>(areaInfo.Keys);
        for(int index = 0; index < keys.Count; ++index)
        {
            string text = areaInfo[keys[index]].name;
            text = areaInfo[keys[index]].explain;
            text = areaInfo[keys[index]].explain2;
        }
	}

    public void AreaLevelUp()
    {
        ++record.campLevel;
        // Logs the new camp level to analytics after the increment.
        FirebaseManager.LogEventSocietyLevelUp(record.campLevel);
        UpdateDatabase();
    }

    public bool IsVisitedArea(string key)
    {
        if (record.visitedArea == null)
        {
            record.visitedArea = new List<string>();
            return false;
        }

        return record.visitedArea.Contains(key);
    }

    public bool IsBoughtCamp(string key)
    {
        return record.boughtCamp.Contains(key);
    }

    public void BuyCamp(string key)
    {
        // Appends the key as given and does not save; GetBoughtCampCount counts every appended
        // entry.
        record.boughtCamp.Add(key);
    }

    public int GetBoughtCampCount()
    {
        return record.boughtCamp.Count;
    }

    public string GetCurrentArea()
    {
        return record.currentArea;
    }

    /// <summary>
    /// The first visit to an area counts toward "AreaUnlock", except EventArea kinds.
    /// </summary>
    public void SetCurrentArea(string key)
    {
        record.currentArea = key;

        if (!IsVisitedArea(key))
        {
            record.visitedArea.Add(key);

            // Event areas are still marked visited but do not count toward "AreaUnlock".
            var kind = areaInfo[key].kind;
            if(kind != AreaKind.EventArea)
                IDatabase<AchievementDatabase>.inst.AccumAchievementGoalCount("AreaUnlock", 1);
        }

        UpdateDatabase();

		// The screen name joins the kind and key of the new current area, so kind EventArea with
		// key "x" gives "EventArea_x".
		FirebaseManager.SetScreen(string.Format("{0}_{1}", currentAreaInfo.kind.ToString(), this.currentAreaInfo.key));
    }

    public string GetDefaultArea()
    {
        return record.defaultAreaKey;
    }

    public void SetDefaultArea(string key)
    {
        record.defaultAreaKey = key;
        UpdateDatabase();
    }

    public string GetTargetArea()
    {
        return record.targetArea;
    }

    public void SetTargetArea(string key)
    {
        record.targetArea = key;
        UpdateDatabase();
    }

    public float GetPrevFuel()
    {
        return record.prevFuel;
    }

    public void SetPrevFuel(float value)
    {
        // Like the other fuel and moving setters, this changes only memory; nothing is stored
        // until an UpdateDatabase call.
        record.prevFuel = value;
    }

    public float GetTargetFuel()
    {
        return record.targetFuel;
    }

    public void SetTargetFuel(float value)
    {
        record.targetFuel = value;
    }

    public float GetFuel()
    {
        return record.fuel;
    }

    public void SetFuel(float value)
    {
        record.fuel = value;
    }

    public void SetMoving(bool value)
    {
        record.moving = value;
    }

    public bool GetMoving()
    {
        return record.moving;
    }
}
