/*
 * Holds unlocked keys. For null or empty JSON it rebuilds the list from the unlock database,
 * keeping each key whose DataStore integer equals 1.
 */
using System.Collections.Generic;
using System;

[Serializable]
public struct UnlockRecord {
    public List<string>  unlockKeys;

	public static UnlockRecord Create(string json) {
		if (string.IsNullOrEmpty(json)) {
            var unlock = new UnlockRecord();

            unlock.unlockKeys = new List<string>();

            foreach(var key in IDatabase<UnlockDatabase>.inst.unlockInfo.Keys) {
                // A missing stored value reads as 0, so that key is left out.
                if(Meow.Network.DataStore.GetInt(key, 0) == 1) {
                    unlock.unlockKeys.Add(key);
                }
            }

			return unlock;
		} else {
			return JJson.FromJson<UnlockRecord>(json);
		}
	} //Create

	public string ToJson() {
		return JJson.ToJson(this, true);
	} //ToJson
} //UnlockRecord
