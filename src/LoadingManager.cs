using System.Collections;
using Meow.Network;
using UnityEngine;

/// <summary>
/// The first scene's object. It hosts the start: once the player is signed in and the string
/// table is read, it applies a pending restore, loads the databases, starts the server records
/// and goes to the opening on a first play or to the game otherwise. It stays for the whole run
/// and saves the records when the app is paused or quit.
/// </summary>
public class LoadingManager : MonoBehaviour
{
	const string BACKUP_SAVE_DATA = "Backup_SaveData";

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	IEnumerator Start()
	{
		yield return new WaitUntil(() => FirebaseManager.signedIn && StringTableManager.ready);

		RestoreSaveData();
		DatabaseManager.Load();
		RemoteRecordManager.inst.StartCoroutine(RemoteRecordManager.inst.Initialize());

		Opening.SceneManager.inst.Load(Opening.OpeningManager.isFirstPlay ? "Opening" : "Game");
	}

	/// <summary>
	/// A restore answered by the server is kept until the next start; its records then replace
	/// the stored ones before the databases read them.
	/// </summary>
	void RestoreSaveData()
	{
		string json = RemoteRecordManager.inst.GetSaveData();
		if (string.IsNullOrEmpty(json))
			return;

		RecordDictionary records = JJson.FromJson<RecordDictionary>(json);
		DataStore.SetUserRecord(records.userRecord);
		DataStore.SetGuideRecord(records.guideRecord);
		DataStore.SetQuestRecord(records.questRecord);
		DataStore.SetCampRecord(records.campRecord);
		DataStore.SetAreaRecord(records.areaRecord);
		DataStore.SetCatnipRecord(records.catnipRecord);
		DataStore.SetMasteryRecord(records.masteryRecord);
		DataStore.SetBossRecord(records.bossRecord);
		DataStore.SetAchievementRecord(records.achievementRecord);
		DataStore.SetUnlockRecord(records.unlockRecord);
		DataStore.SetString(BACKUP_SAVE_DATA, string.Empty);
		DataStore.Save();
	}

	void OnApplicationPause(bool pause)
	{
		if (pause)
			DatabaseManager.Save();
	}

	/// <summary>
	/// At quit, once every OnApplicationQuit has run (money bundles still on the ground are
	/// credited there), so that the save holds those credits.
	/// </summary>
	void OnDestroy()
	{
		DatabaseManager.Save();
	}
}
