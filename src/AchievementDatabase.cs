/*
 * Tracks per-key achievement progress against leveled goals loaded from a JSON resource, and keeps
 * player progress in an AchievementRecord that DataStore loads and saves. An unseen key is at
 * level 1, and a level reads the key's info array at index level minus 1. Goal counts build up
 * until LevelUp spends one level's goalCnt. Listeners added through AddAccumAchievementListener
 * get the key on every accumulation, including the negative one that LevelUp makes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;

[DatabaseManager.DontPreload]
public class AchievementDatabase : IDatabase<AchievementDatabase>
{
	[System.NonSerialized]
    public AchievementRecord record;
    private Dictionary<string, AchievementInfo[]> table;
    private UnityAction<string> onAccumAchievement;

    [System.Serializable]
    public struct AchievementInfo
    {
        public int goalCnt;
        public MoneyKind rewardKind;
        public int rewardCnt;

        public string explain;
    }

    public AchievementDatabase()
    {
        string rawFile = Resources.Load<TextAsset>("Database/" + this.GetType().Name).text;
        JJson.JsonClass root = JJson.ParseMachine.Parse(rawFile);
        table = JJson.DeserializeJsonClass(root, typeof(Dictionary<string, AchievementDatabase.AchievementInfo[]>)) as Dictionary<string, AchievementDatabase.AchievementInfo[]>;
    }
    
    public string[] keys
    {
        get
        {
            // Copies the keys into a new array on each access, so changing the returned array
            // leaves table untouched.
            return new List<string>(table.Keys).ToArray();
        }
    }

    public override void ResetDatabase()
    {
        record = AchievementRecord.Create(null);
        UpdateDatabase();
    }

    public override void Initialize()
    {
        record = Meow.Network.DataStore.GetAchievementRecord();
    }

    public override void CheckDatabase()
    {
        for(int index = 0; index < keys.Length; ++index)
        {
            // The result is discarded, so each key's first-level text lookup runs only for the
            // lookup itself.
            StringTableManager.inst.GetCurrentLanguageString(table[keys[index]][0].explain);
        }
    }

    public override void UpdateDatabase()
    {
        if (isUpdated)
        {
            Meow.Network.DataStore.SetAchievementRecord(record);
        }
    }

    public void AddAccumAchievementListener(UnityAction<string> onAccumAchievement)
    {
        if (this.onAccumAchievement == null)
        {
            this.onAccumAchievement = onAccumAchievement;
        }
        else
        {
            this.onAccumAchievement += onAccumAchievement;
        }
    }

    public bool IsMaxLevel(string key)
    {
        // Max level is one past the last entry: with two levels defined, level 3 means both are
        // cleared.
        return GetLevel(key) == table[key].Length + 1;
    }

    public AchievementInfo GetCurrentLevelInformation(string key)
    {
        // Clamping keeps a maxed key on its last entry, so level 3 of two entries reads index 1.
        return table[key][Mathf.Clamp(GetLevel(key) - 1, 0, table[key].Length - 1)];
    }

    public string GetExplainText(string key)
    {
        if(table.ContainsKey(key))
        {
            return StringTableManager.inst.GetCurrentLanguageString(table[key][0].explain);
        }

        Logger.LogError("업적 텍스트 없는 상태임");
        return string.Empty;
    }

    public int GetLevel(string key)
    {
        if (record.data.ContainsKey(key))
        {
            return record.data[key].level;
        }
        else
        {
            return 1;
        }
    }

    public float GetCurrentLevelProgress(string key)
    {
        AchievementInfo info = GetCurrentLevelInformation(key);
        // With a goal of 13 against a goalCnt of 10 this gives 1.3, so the ratio can go above 1.
        return GetAchievementGoalCount(key) / (float)info.goalCnt;
    }

    public int GetAchievementGoalCount(string key)
    {
        if (record.data.ContainsKey(key))
        {
            return record.data[key].goal;
        }
        else
        {
            return 0;
        }
    }

    public void AccumAchievementGoalCount(string key, int value = 1)
    {
        if (record.data.ContainsKey(key))
        {
            record.data[key].goal += value;
        }
        else
        {
            // A first accumulation starts the entry at level 1, with goal equal to value.
            record.data.Add(key, new AchievementRecord.Data(1,value));
        }

        if (onAccumAchievement != null)
        {
            onAccumAchievement(key);
        }
    }

    public void LevelUp(string key)
    {
        if (IsMaxLevel(key))
        {
            return;
        }
        // Subtracting the goal keeps any surplus: a goal of 13 with a goalCnt of 10 leaves 3
        // toward level 2. This call also fires the accumulation listeners.
        AccumAchievementGoalCount(key, -GetCurrentLevelInformation(key).goalCnt);
        ++record.data[key].level;
        UpdateDatabase();
    }
}
