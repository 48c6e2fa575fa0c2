/*
 * Tracks cleared quest keys and the active main and normal quests. A new record starts with only
 * the Main_Tutorial01 main quest active.
 */
using System.Collections.Generic;
using System;

[Serializable]
public struct QuestRecord {
    public List<string>                     clearQuestKeys;
    public List<QuestDatabase.QuestData>    mainQuestKeys;
    public List<QuestDatabase.QuestData>    normalQuestKeys;

    public static QuestRecord Create(string json) {
        if (string.IsNullOrEmpty(json)) {
            var quest = new QuestRecord();

            quest.mainQuestKeys       = new List<QuestDatabase.QuestData>();
            quest.normalQuestKeys     = new List<QuestDatabase.QuestData>();
            quest.clearQuestKeys      = new List<string>();

            // Needs the quest database to hold Main_Tutorial01 when a new record is built.
            var info                  = IDatabase<QuestDatabase>.inst.mainQuest["Main_Tutorial01"];

            // The progress array matches the quest's target count and starts all zero, so a quest
            // with three targets gets {0, 0, 0}.
            quest.mainQuestKeys.Add(new QuestDatabase.QuestData(info.key, new int[info.targets.Length], false, info.coolTime));

            return quest;
        } else {
            return JJson.FromJson<QuestRecord>(json);
        }
    } //Create

    public string ToJson() {
        return JJson.ToJson(this, true);
    } //ToJson
} //QuestRecord
