/*
 * Holds mastery levels keyed by MasteryKind as obscured ints; Create with null or empty JSON
 * returns an empty dictionary, and any other input is deserialized.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[Serializable]
public struct MasteryRecord {  
    //숙련도
    public Dictionary<MasteryKind, ObscuredInt>     levels;

    public static MasteryRecord Create(string json = null) {
		if (string.IsNullOrEmpty(json)) {
			var mastery = new MasteryRecord();

            mastery.levels          = new Dictionary<MasteryKind, ObscuredInt>();
			
			return mastery;
		} else {
			return JJson.FromJson<MasteryRecord>(json);
		}
	} //Create

	public string ToJson() {
		return JJson.ToJson(this, true);
	} //ToJson
} //MasteryRecord
