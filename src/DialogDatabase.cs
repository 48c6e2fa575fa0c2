/*
 * Holds two lists of string table keys and returns a localized line chosen at random from either
 * one. CheckDatabase resolves every key once.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class DialogDatabase : IDatabase<DialogDatabase>
{
	#region Serialized Field
	[SerializeField]
	private DialogInfo KingLoading;
	[SerializeField]
	private DialogInfo KingCommon;
	#endregion

	#region Property
	public DialogInfo kingLoading
	{
		get { return KingLoading; }
	}
	public DialogInfo kingCommon
	{
		get { return KingCommon; }
	}
	#endregion

	#region Struct
	[Serializable]
	public struct DialogInfo
	{
		public string[] kr;
	}
	#endregion

	#region IDatabase Method
	public override void Initialize()
	{ }
	public override void ResetDatabase()
	{ }
	public override void UpdateDatabase()
	{ }
	public override void CheckDatabase()
	{
		// Runs each key of both lists through the string table and discards the results.
		for (int i = 0; i < kingLoading.kr.Length; i++)
		{
			StringTableManager.inst.GetCurrentLanguageString(kingLoading.kr[i]);
		}
		for (int i = 0; i < kingCommon.kr.Length; i++)
		{
			StringTableManager.inst.GetCurrentLanguageString(kingCommon.kr[i]);
		}
	}
	#endregion

	public string RandomLoadingText()
	{
		// The integer overload of Random.Range excludes its upper bound, so the index runs from 0
		// to Length - 1. An empty list gives index 0, and indexing it throws.
		return StringTableManager.inst.GetCurrentLanguageString(KingLoading.kr[UnityEngine.Random.Range(0, KingLoading.kr.Length)]);
	}
	public string RandomCommonText()
	{
		return StringTableManager.inst.GetCurrentLanguageString(KingCommon.kr[UnityEngine.Random.Range(0, KingCommon.kr.Length)]);
	}
}
