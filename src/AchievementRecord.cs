/*
 * Holds achievement progress as a string-keyed dictionary of level and goal pairs kept in obscured
 * ints. Create builds an empty dictionary for null or empty JSON and otherwise deserializes, and
 * ToJson writes the whole struct back.
 */
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public struct AchievementRecord {
    [Serializable]
    public class Data {
        public ObscuredInt  level;
        public ObscuredInt  goal;

        /// <summary>
        /// Declared explicitly so new Data() still works, because declaring the two-argument
        /// constructor removes the implicit parameterless one.
        /// </summary>
        public Data() {

        } //Data

        public Data(int level, int goal) {
            this.level = level;
            this.goal  = goal;

            // Each value gets a fresh crypto key after assignment while keeping the value it
            // holds.
            this.level.RandomizeCryptoKey();
            this.goal .RandomizeCryptoKey();
        } //Data
    } //Data

    public Dictionary<string, Data>        data;

    public static AchievementRecord Create(string json) {
        // A default AchievementRecord leaves data null, so a new save must come through this
        // branch to get a usable dictionary.
        if (string.IsNullOrEmpty(json)) {
            return new AchievementRecord {
                data = new Dictionary<string, Data>()
            };
        } else {
            return JJson.FromJson<AchievementRecord>(json);
        }
    } //Create

    public string ToJson() {
        return JJson.ToJson(this, true);
    } //ToJson  
} //AchievementRecord
