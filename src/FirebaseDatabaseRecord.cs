/*
 * Records a received database location: whether one was received, its URL and a version. Create
 * falls back to @default for null or empty JSON.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[Serializable]
public struct FirebaseDatabaseRecord {
    public ObscuredBool     onceReceived;
    public string           url;
    public ObscuredInt      version;

    public static FirebaseDatabaseRecord @default {
        // Builds a new value on each get, so changing a returned record never alters later
        // defaults.
        get {
            return new FirebaseDatabaseRecord {
                onceReceived = false,
                url          = string.Empty,
                version      = 0
            };
        }
    } //default
    
    public static FirebaseDatabaseRecord Create(string json) {
        if (string.IsNullOrEmpty(json)) {
            return @default;
        } else {
            return JJson.FromJson<FirebaseDatabaseRecord>(json);
        }
    } //Create

	public string ToJson() {
		return JJson.ToJson(this, true);
	} //ToJson
} //FirebaseDatabaseRecord
