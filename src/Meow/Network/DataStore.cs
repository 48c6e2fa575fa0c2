/*
 * Static wrapper around ObscuredPrefs that stores primitives under caller keys and each record
 * type as JSON under its own fixed key. Record getters read the stored string and pass it to that
 * type's Create, and record setters store its ToJson. ObscuredPrefs is not called for double or
 * long here, so those values travel as strings through ToString and Parse. None of the setters
 * flush; Save does that.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System;

namespace Meow.Network
{
    public static class DataStore
    {
		/// <summary>
		/// These are the storage key names, and renaming one leaves data saved under the old name
		/// unread.
		/// </summary>
		const string LAST_SUPPORT_BOX = "LastSupportBoxTime";
		const string LAST_AD_TIME = "LastAdTime";
        const string GACHA_COOLDOWNTIME = "gachaCooldownTime";
		const string UNLOCK_RECORD = "UnlockRecord";
		const string AREA_RECORD = "AreaRecord";
        const string PALACE_RECORD = "PalaceRecord";
		const string CAMP_RECORD = "CampRecord";
		const string QUEST_RECORD = "QuestRecord";
        const string CATNIP_RECORD = "CatnipRecord";
		const string USER_RECORD = "UserRecord";
		const string MASTERY_RECORD = "MasteryRecord";
		const string GUIDE_RECORD = "GuideRecord";
        const string BOSS_RECORD = "BossRecord";
		const string ACHIEVEMENT_RECORD = "AchievementRecord";
		const string SETTING_RECORD = "SettingRecord";
		const string FIREBASE_DB_RECORD = "FirebaseDatabaseRecord";

        public static string GetString(string key, string defaultValue)
        {
            // defaultValue is returned when the key has never been set.
            return ObscuredPrefs.GetString(key, defaultValue);
        }

        public static double Getdouble(string key, double defaultValue)
        {
            // The default is turned into a string first, so a missing key parses back to the
            // default value.
            return double.Parse(ObscuredPrefs.GetString(key, defaultValue.ToString()));
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return ObscuredPrefs.GetFloat(key, defaultValue);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return ObscuredPrefs.GetInt(key, defaultValue);
        }

        public static long GetLong(string key, long defaultValue)
        {
            // Uses the same string round trip as Getdouble, and a stored string that is not a
            // whole number makes long.Parse throw.
            return long.Parse(ObscuredPrefs.GetString(key, defaultValue.ToString()));
        }

        public static void SetString(string key, string value)
        {
            ObscuredPrefs.SetString(key, value);
        }

        public static void Setdouble(string key, double value)
        {
            // Written with ToString so that Getdouble can parse it back.
            ObscuredPrefs.SetString(key, value.ToString());
        }

        public static void SetFloat(string key, float value)
        {
            ObscuredPrefs.SetFloat(key, value);
        }

        public static void SetInt(string key, int value)
        {
            ObscuredPrefs.SetInt(key, value);
        }

        public static void SetLong(string key, long value)
        {
            // Stored as text, which matches how GetLong reads it.
            ObscuredPrefs.SetString(key, value.ToString());
        }

        public static void Save()
        {
            // Flushes the pending writes from all the setters above to storage.
            ObscuredPrefs.Save();
        }

		public static DateTime GetNowTime()
		{
            // Returns UTC, so any time compared with it should be UTC as well.
            return DateTime.UtcNow;
		}

        public static AreaRecord GetAreaRecord()
        {
            return AreaRecord.Create(GetString(AREA_RECORD, string.Empty));
        }

        public static void SetAreaRecord(AreaRecord record)
        {
            // Replaces the whole stored area record with the JSON of the record given.
            SetString(AREA_RECORD, record.ToJson());
        }

		public static float GetNextSupportBoxTime()
		{
			return GetFloat(LAST_SUPPORT_BOX, -100000f);
		}

		public static void SetNextSupportBoxTime(float time)
		{
			SetFloat(LAST_SUPPORT_BOX, time);
		}

		public static DateTime GetNextAdTime(AdKind kind)
		{
			// Each AdKind gets its own key, made by appending the kind name to "LastAdTime". With
			// nothing stored the result is 0 ticks, which is DateTime.MinValue.
			return new DateTime(GetLong(LAST_AD_TIME + kind.ToString(), 0));
		}

		public static void SetNextAdTime(AdKind kind, DateTime time)
		{
			// Only Ticks are stored, so the DateTimeKind is lost and the value comes back as
			// Unspecified.
			SetLong(LAST_AD_TIME + kind.ToString(), time.Ticks);
		}

		public static AchievementRecord GetAchievementRecord()
		{
			return AchievementRecord.Create(GetString(ACHIEVEMENT_RECORD, string.Empty));
		}

		public static void SetAchievementRecord(AchievementRecord record)
		{
			SetString(ACHIEVEMENT_RECORD, record.ToJson());
		}

        public static CampRecord GetCampRecord()
        {
            return CampRecord.Create(GetString(CAMP_RECORD, string.Empty));
        }

        public static void SetCampRecord(CampRecord record)
        {
            SetString(CAMP_RECORD, record.ToJson());
        }

		public static UnlockRecord GetUnlockRecord()
		{
			return UnlockRecord.Create(GetString(UNLOCK_RECORD, string.Empty));
		}

		public static void SetUnlockRecord(UnlockRecord record)
		{
			SetString(UNLOCK_RECORD, record.ToJson());
		}

		public static QuestRecord GetQuestRecord()
		{
			return QuestRecord.Create(GetString(QUEST_RECORD, string.Empty));
		}

		public static void SetQuestRecord(QuestRecord value)
		{
			SetString(QUEST_RECORD, value.ToJson());
		}

		public static MasteryRecord GetMasteryRecord()
		{
			return MasteryRecord.Create(GetString(MASTERY_RECORD, string.Empty));
		}

		public static void SetMasteryRecord(MasteryRecord value)
		{
			SetString(MASTERY_RECORD, value.ToJson());
		}

		public static GuideRecord GetGuideRecord()
		{
			return GuideRecord.Create(GetString(GUIDE_RECORD, string.Empty));
		}

		public static void SetGuideRecord(GuideRecord value)
		{
			SetString(GUIDE_RECORD, value.ToJson());
		}

        public static BossRecord GetBossRecord()
        {
            return BossRecord.Create(GetString(BOSS_RECORD, string.Empty));
        }

        public static void SetBossRecord(BossRecord record)
        {
            SetString(BOSS_RECORD, record.ToJson());
        }

        public static CatnipRecord GetCatnipRecord()
        {
            return CatnipRecord.Create(GetString(CATNIP_RECORD, string.Empty));
        }

        public static void SetCatnipRecord(CatnipRecord record)
        {
            SetString(CATNIP_RECORD, record.ToJson());
        }

        public static UserRecord GetUserRecord()
        {
            return UserRecord.Create(GetString(USER_RECORD, string.Empty));
        }

        public static void SetUserRecord(UserRecord record)
        {
            SetString(USER_RECORD, record.ToJson());
        }

		public static FirebaseDatabaseRecord GetFirebaseDatabaseRecord(string bundleName)
		{
			// Keys are per bundle name. With nothing stored, the default record's JSON is parsed
			// instead.
			return FirebaseDatabaseRecord.Create(GetString(FIREBASE_DB_RECORD + bundleName, FirebaseDatabaseRecord.@default.ToJson()));
		}

		public static void SetFirebaseDatabaseRecord(string bundleName, FirebaseDatabaseRecord record)
		{
			SetString(FIREBASE_DB_RECORD + bundleName, record.ToJson());
		}
    }
}
