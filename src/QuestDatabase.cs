/*
 * Manages quests. The definitions are main and normal QuestInfo tables keyed by string. The
 * player's progress is a QuestRecord loaded from Meow.Network.DataStore, made of in-progress lists
 * of QuestData for each type plus a list of cleared keys. AddQuest and RemoveQuestKeys change
 * those lists and notify the onQuestChange listeners. CheckQuest is the periodic tick. For cleared
 * quests it counts down their cooldowns. It adds follow-up main quests whose unlock keys and
 * preceding quests are satisfied. Once "Open_NormalQuest" is unlocked, it also fills empty
 * normal-quest slots at random up to property.normalQuestCount. During the tick isUpdated is
 * cleared, so the writes inside AddQuest do not reach DataStore.
 */
using System;

using UnityEngine;
using UnityEngine.Events;

using System.Collections.Generic;

public class QuestDatabase : IDatabase<QuestDatabase>
{
    /// <summary>
    /// Sent to listeners: Add from AddQuest and Remove from RemoveQuestKeys. Remove marks a quest
    /// cleared rather than deleting it.
    /// </summary>
    public enum EventType { Add, Remove }; 

    /// <summary>
    /// One player's running state for one quest. Entries stay in the in-progress lists after
    /// clearing, with isClear set, until the tick removes them.
    /// </summary>
    [Serializable]
    public class QuestData
    {
        public string key;
        /// <summary>
        /// One counter per target, aligned with QuestInfo.targets by index (see GetTargetIndex).
        /// </summary>
        public int[] progress;
        public bool isClear;
        /// <summary>
        /// Copied from QuestInfo when the quest is added. Once the quest is cleared, CheckQuest
        /// subtracts elapsed time from it.
        /// </summary>
        public float coolTime;

        public QuestData()
        {
            key = string.Empty;
            progress = new int[0];
            isClear = false;
            coolTime = 0;
        }

        public QuestData(string key, int[] progress, bool isClear, float cooltime)
        {
            this.key = key;
            this.progress = progress;
            this.isClear = isClear;
            this.coolTime = cooltime;
        }

        public override string ToString()
        {
            return string.Format("[{0}] {1} : {2}", key, isClear, coolTime);
        }
    }

    [Serializable]
    public struct QuestInfo
    {
        public string key;
        public int questType;
        public string[] unlockKeys;
        public string[] preCheckKeys;
        public string[] checkKeys;
        public string difficult;
        public string hardMode;
        public string[] precedingQuest;
        public string[] nextQuest;
        public string[] targets;
        public int[] @if;
        public ItemKind[] rewardKinds;
        public string[] rewardKeys;
        public double[] rewards;
        public float coolTime;
        public string[] ifText;
        public int isCampLevel;
        public int order;
        public int autoClear;
        public int oneByOne;
        public string guide;
        public int repeat;
        public string[] shortCut;

        /// <summary>
        /// questType 0 counts as a sub-quest. No other value does.
        /// </summary>
        public bool isSubQuest
        {
            get
            {
                return questType == 0;
            }
        }
        /// <summary>
        /// The display texts come from the string table under key, key + "_explain" and key +
        /// "_clear".
        /// </summary>
        public string name
        {
            get
            {
                return StringTableManager.inst.GetCurrentLanguageString(key);
            }
        }
        public string explain
        {
            get
            {
                return StringTableManager.inst.GetCurrentLanguageString(key + "_explain");
            }
        }
        public string clearDialog
        {
            get
            {
                return StringTableManager.inst.GetCurrentLanguageString(key + "_clear");
            }
        }

        /// <summary>
        /// Uses exact string comparison, and throws if targets is null.
        /// </summary>
        public bool ContainsTarget(string key)
        {
            for (int index = 0; index < targets.Length; ++index)
            {
                if(targets[index] == key)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Returns the first check key that GuideDatabase recognises, or an empty string if there
        /// is none.
        /// </summary>
        public string GetCheckGuideKey()
        {
            for (int index = 0; index < checkKeys.Length; ++index)
            {
                if (IDatabase<GuideDatabase>.inst.IsGuideKey(checkKeys[index]))
                    return checkKeys[index];
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns -1 when absent, so callers must check before indexing progress.
        /// </summary>
        public int GetTargetIndex(string key)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                if (targets[i] == key)
                    return i;
            }

            return -1;
        }
    }

    /// <summary>
    /// normalQuestCount is the number of normal-quest slots that CheckNormalQuest keeps filled.
    /// </summary>
    public struct GlobalProperty
    {
        public int normalQuestCount;
    }
    
    [SerializeField]
    private GlobalProperty Property;

    [SerializeField]
    Dictionary<string, QuestInfo> MainQuest;

    [SerializeField]
    Dictionary<string, QuestInfo> NormalQuest;
    
    /// <summary>
    /// Null until Initialize or ResetDatabase runs, and most methods below dereference it.
    /// </summary>
    [NonSerialized] public QuestRecord record;
    /// <summary>
    /// A multicast delegate. The code offers no way to remove a listener.
    /// </summary>
    UnityAction<EventType, string> onQuestChange;

    #region Interface
    public override void Initialize()
    {
        record = Meow.Network.DataStore.GetQuestRecord();
    }

    /// <summary>
    /// Writes the fresh record straight to DataStore, bypassing the isUpdated gate, then reads it
    /// back so record matches what was stored.
    /// </summary>
    public override void ResetDatabase()
    {
        Meow.Network.DataStore.SetQuestRecord(QuestRecord.Create(null));
        record = Meow.Network.DataStore.GetQuestRecord();
    }

    public void AddQuestChangeListener(UnityAction<EventType, string> onQuestChange)
    {
        if (this.onQuestChange == null)
            this.onQuestChange = onQuestChange;
        else
            this.onQuestChange += onQuestChange;
    }
    #endregion

    /// <summary>
    /// Every record change below goes through this, so writes are skipped whenever isUpdated is
    /// false, as it is inside CheckQuest.
    /// </summary>
    public override void UpdateDatabase()
    {
        if (isUpdated)
            Meow.Network.DataStore.SetQuestRecord(record);
    }

    /// <summary>
    /// Performs every quest's name, explain and ifText lookups so the string table is exercised for
    /// each key. The results are discarded.
    /// </summary>
    public override void CheckDatabase()
    {
        var quests = new List<QuestInfo>();
        quests.AddRange(mainQuest.Values);
        quests.AddRange(normalQuest.Values);

        for (int index = 0; index < quests.Count; ++index)
        {
            var quest = quests[index];
            
            var _ = quest.name;
            _ = quest.explain;

            if (quest.ifText != null)
            {
                for (int textIndex = 0; textIndex < quest.ifText.Length; textIndex++)
                {
                    StringTableManager.inst.GetCurrentLanguageString(quest.ifText[textIndex]);
                }
            }
        }
    }

    public GlobalProperty property { get { return Property; } }
    public Dictionary<string, QuestInfo> mainQuest      { get { return MainQuest; } }
    public Dictionary<string, QuestInfo> normalQuest    { get { return NormalQuest; } }

    /// <summary>
    /// A key in the normal table takes precedence. Any other key goes to the main table, which
    /// throws KeyNotFoundException if the key is unknown.
    /// </summary>
    public QuestInfo GetInfo(string key)
    {
        if (IsNormalQuest(key))
            return normalQuest[key];
        else 
            return mainQuest[key];
    }

    /// <summary>
    /// Returns the record's own list, not a copy. Changes made by the caller alter the player's
    /// record.
    /// </summary>
    public List<QuestData> GetInProgressMainQuestKeys()
    {
        return record.mainQuestKeys;
    }

    public List<QuestData> GetInProgressNormalQuestKeys()
    {
        return record.normalQuestKeys;
    }

    /// <summary>
    /// True only if every key is in progress and not yet cleared in either list. An empty argument
    /// returns true. With ("A", "B"), where A is active and B is cleared, the result is false.
    /// </summary>
    public bool IsActiveQuest(params string[] key)
    {
        bool isActiveQuest = false;
        for (int index = 0; index < key.Length; ++index)
        {
            isActiveQuest = false;

            for (int i = 0; !isActiveQuest && i < record.normalQuestKeys.Count; ++i)
            {
                if (record.normalQuestKeys[i].key == key[index] && !record.normalQuestKeys[i].isClear)
                {
                    isActiveQuest = true;
                }
            }
            for (int i = 0; !isActiveQuest && i < record.mainQuestKeys.Count; ++i)
            {
                if(record.mainQuestKeys[i].key == key[index] && !record.mainQuestKeys[i].isClear)
                {
                    isActiveQuest = true;
                }
            }

            if (!isActiveQuest)
                return false;
        }

        return true;
    }

    public bool IsNormalQuest(string key)
    {
        return normalQuest.ContainsKey(key);
    }

    /// <summary>
    /// Starts a quest with a zeroed progress array sized to its targets and appends it to the
    /// matching list. It then saves, runs unlock processing for the quest's preCheckKeys, and
    /// notifies listeners. Nothing stops a key from being added twice.
    /// </summary>
    private QuestData AddQuest(string key)
    {
        QuestInfo info = GetInfo(key);
        QuestData data = new QuestData(info.key, new int[info.targets.Length], false, info.coolTime);
        if (IsNormalQuest(key))
            record.normalQuestKeys.Add(data);
        else
            record.mainQuestKeys.Add(data);

        UpdateDatabase();
        IDatabase<UnlockDatabase>.inst.TryProcessUnlock(info.preCheckKeys);

        onQuestChange?.Invoke(EventType.Add, key);
        return data;
    }

    /// <summary>
    /// Marks the in-progress entry cleared rather than removing it, so its cooldown can run out in
    /// CheckQuest. An unknown key still triggers a save and a Remove event.
    /// </summary>
    public void RemoveQuestKeys(string key)
    {
        if (IsNormalQuest(key))
        {
            for (int i = 0; i < record.normalQuestKeys.Count; i++)
            {
                if (record.normalQuestKeys[i].key == key)
                {
                    record.normalQuestKeys[i].isClear = true;
                    // Only non-repeatable normal quests (repeat 0) count as finished. Repeatable
                    // ones can be offered again later.
                    if(normalQuest[key].repeat == 0)
                        record.clearQuestKeys.Add(key);
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < record.mainQuestKeys.Count; i++)
            {
                if (record.mainQuestKeys[i].key == key)
                {
                    record.mainQuestKeys[i].isClear = true;
                    // Main quests are always recorded as finished, which is what IsFinishQuest
                    // checks for preceding and next quests.
                    record.clearQuestKeys.Add(key);
                    break;
                }
            }
        }
        UpdateDatabase();

        onQuestChange?.Invoke(EventType.Remove, key);
    }

    /// <summary>
    /// Returns the stored array itself, so writing into it changes progress without a save. An
    /// unknown key gets a new empty array.
    /// </summary>
    public int[] GetProgress(string key)
    {
        if (IsNormalQuest(key))
        {
            for (int i = 0; i < record.normalQuestKeys.Count; i++)
            {
                if (record.normalQuestKeys[i].key == key)
                {
                    return record.normalQuestKeys[i].progress;
                }
            }
        }
        else 
        {
            for (int i = 0; i < record.mainQuestKeys.Count; i++)
            {
                if (record.mainQuestKeys[i].key == key)
                {
                    return record.mainQuestKeys[i].progress;
                }
            }
        }
        return new int[0];
    }

    /// <summary>
    /// Replaces the whole array reference and saves. An unknown key only logs an error.
    /// </summary>
    public void SetProgress(string key, int[] progress)
    {
        if (IsNormalQuest(key))
        {
            for (int i = 0; i < record.normalQuestKeys.Count; i++)
            {
                if (record.normalQuestKeys[i].key == key)
                {
                    record.normalQuestKeys[i].progress = progress;
                    UpdateDatabase();
                    return;
                }
            }
        }
        else
        {
            for (int i = 0; i < record.mainQuestKeys.Count; i++)
            {
                if (record.mainQuestKeys[i].key == key)
                {
                    record.mainQuestKeys[i].progress = progress;
                    UpdateDatabase();
                    return;
                }
            }
        }
        Logger.LogError("알수 없는 키 이름. " + key);
    }

    /// <summary>
    /// The tick entry point. deltaTime is subtracted from cooldowns, and keys of newly added main
    /// quests are appended to newMainQuest. Normal quests are processed only after
    /// "Open_NormalQuest" is unlocked.
    /// </summary>
    public bool CheckQuest(float time, ref List<string> newMainQuest)
    {
        // Clearing the flag keeps the UpdateDatabase calls inside AddQuest from writing mid-tick.
        // The flag is set again at the end, but this method does not save by itself.
        isUpdated = false;
        bool mainQuestIsUpdated = CheckMainQuest(time, ref newMainQuest);
        bool normalQuestIsUpdated = false;
        if (IDatabase<UnlockDatabase>.inst.IsUnlockKey("Open_NormalQuest"))
        {
            normalQuestIsUpdated = CheckNormalQuest(time);
        }
        isUpdated = true;

        return mainQuestIsUpdated || normalQuestIsUpdated;
    }

    /// <summary>
    /// Removes cleared normal quests whose cooldown has expired, then refills the empty slots. A
    /// quest with coolTime 3 and a delta of 1 per tick is dropped on the third tick.
    /// </summary>
    private bool CheckNormalQuest(float deltaTime)
    {
        bool isUpdate = false;
        List<string> clearedQuestKeys = new List<string>();
        for (int index = 0; index < record.normalQuestKeys.Count; ++index)
        {
            if (record.normalQuestKeys[index].isClear)
            {
                record.normalQuestKeys[index].coolTime -= deltaTime;
                if(record.normalQuestKeys[index].coolTime <= 0)
                {
                    clearedQuestKeys.Add(record.normalQuestKeys[index].key);
                    // The post-decrement makes the loop revisit this index, which now holds the
                    // next element after RemoveAt.
                    record.normalQuestKeys.RemoveAt(index--);
                    isUpdate = true;
                }
            }
        }

        if (record.normalQuestKeys.Count < property.normalQuestCount)
        {
            var candidates = new List<string>(normalQuest.Keys);
            for (int index = 0; index < record.normalQuestKeys.Count; ++index)
            {
                candidates.Remove(record.normalQuestKeys[index].key);
            }
            // Quests that expired this tick are excluded, so the same quest is not offered again
            // in the tick that dropped it.
            for (int index = 0; index < clearedQuestKeys.Count; ++index)
            {
                candidates.Remove(clearedQuestKeys[index]);
            }

            // With normalQuestCount 3 and 1 quest in progress, up to 2 quests are added.
            int remained = property.normalQuestCount - record.normalQuestKeys.Count;
            
            for (int index = 0; index < remained; ++index)
            {
                if (candidates.Count == 0)
                    break;

                int candidatesIndex = UnityEngine.Random.Range(0, candidates.Count);
                var questInfo = normalQuest[candidates[candidatesIndex]];
                // A rejected candidate is removed and the counter is rolled back, so rejections do
                // not use up a slot. The loop ends when the slots are full or the candidates run
                // out.
                if(!IDatabase<UnlockDatabase>.inst.IsUnlockKeys(questInfo.unlockKeys))
                {
                    --index;
                    candidates.RemoveAt(candidatesIndex);
                    continue;
                }
                if (questInfo.repeat == 0 &&
                    IsFinishQuest(questInfo.key))
                {
                    --index;
                    candidates.RemoveAt(candidatesIndex);
                    continue;
                }

                AddQuest(candidates[candidatesIndex]);
                candidates.RemoveAt(candidatesIndex);
                isUpdate = true;
            }
        }

        return isUpdate;
    }

    /// <summary>
    /// True only if every key is in clearQuestKeys, so an empty list such as no precedingQuest
    /// returns true.
    /// </summary>
    public bool IsFinishQuest(params string[] questKey)
    {
        for (int index = 0; index < questKey.Length; ++index)
        {
            if (!record.clearQuestKeys.Contains(questKey[index]))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Handles cleared main quests. The cooldown counts down while positive. Once it reaches zero
    /// or below, each unfinished next quest is tried, and the cleared entry stays until its
    /// follow-ups are settled.
    /// </summary>
    private bool CheckMainQuest(float deltaTime, ref List<string> newQuest)
    {
        bool isUpdate = false;
        UnlockDatabase unlockDatabase = IDatabase<UnlockDatabase>.inst;
        
        for (int index = 0; index < record.mainQuestKeys.Count; ++index)
        {
            if (record.mainQuestKeys[index].isClear)
            {
                if(record.mainQuestKeys[index].coolTime > 0)
                {
                    record.mainQuestKeys[index].coolTime -= deltaTime;
                    isUpdate = true;
                }
                if(record.mainQuestKeys[index].coolTime <= 0)
                {
                    QuestInfo currentQuestInfo = mainQuest[record.mainQuestKeys[index].key];

                    for (int i = 0; i < currentQuestInfo.nextQuest.Length; i++)
                    {
                        if (IsFinishQuest(currentQuestInfo.nextQuest[i]))
                            continue;

                        // Next-quest keys are looked up in the main table, so they must be main
                        // quest keys.
                        QuestInfo info = mainQuest[currentQuestInfo.nextQuest[i]];

                        // A follow-up is added only if it is not already running, its unlock keys
                        // are satisfied and all its preceding quests are finished. A blocked
                        // follow-up is tried again on later ticks.
                        if (!IsActiveQuest(info.key) &&
                            unlockDatabase.IsUnlockKeys(info.unlockKeys) &&
                            IsFinishQuest(info.precedingQuest))
                        {
                            QuestData data = AddQuest(info.key);
                            newQuest.Add(data.key);

                            // A non-empty hardMode names a boss area whose cat cooldown is set to
                            // 0 when the quest starts.
                            if (!string.IsNullOrEmpty(info.hardMode))
                            {
                                IDatabase<BossDatabase>.inst.SetAreaCatCoolDownTime(info.hardMode, 0);
                            }

                            // Targets named "INTERIOR_HAVE_<key>" start at 1 if the interior is
                            // already bought. For example, "INTERIOR_HAVE_sofa" checks "sofa".
                            for (int j = 0; j < info.targets.Length; j++)
                            {
                                string targetKey = "INTERIOR_HAVE_";
                                if (info.targets[j].StartsWith(targetKey))
                                {
                                    string interiorKey = info.targets[j].Substring(targetKey.Length);
                                    data.progress[j] = IDatabase<UserDatabase>.inst.IsBoughtInterior(interiorKey) ? 1 : 0;
                                    isUpdate = true;
                                }
                            }
                        }
                    }

                    // The cleared entry is dropped only when all next quests are finished or all
                    // are active. A mix of the two keeps it, and an empty nextQuest drops it at
                    // once.
                    if (IsFinishQuest(currentQuestInfo.nextQuest) ||
                        IsActiveQuest(currentQuestInfo.nextQuest))
                    {
                        record.mainQuestKeys.RemoveAt(index--);
                    }

                    // Reports a change for every cleared quest past its cooldown, even if nothing
                    // new was added.
                    isUpdate = true;
                }
            }
        }
        return isUpdate;
    }
}
