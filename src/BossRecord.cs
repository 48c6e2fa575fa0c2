/*
 * Stores owned boss levels and boss summon cooldown ticks, each in a string-keyed dictionary of
 * obscured values; Create starts both empty for null or empty JSON and otherwise deserializes.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System;


[Serializable]
public struct BossRecord {
    //소유중인보스 고양이
    public Dictionary<string, ObscuredInt>        bossLevel;
    //보스 고양이 소환 시간
    public Dictionary<string, ObscuredLong>       coolDownTicks;

    public static BossRecord Create(string json) {
		// A default struct leaves both dictionaries null, so a fresh record has to be built here.
		if (string.IsNullOrEmpty(json)) {
			var achievement = new BossRecord();

            achievement.bossLevel       = new Dictionary<string, ObscuredInt>();
			achievement.coolDownTicks   = new Dictionary<string, ObscuredLong>();

			return achievement;
		} else {
			return JJson.FromJson<BossRecord>(json);
		}
	} //Create

	public string ToJson() {
		return JJson.ToJson(this, true);
	} //ToJson

    
} //BossRecord
