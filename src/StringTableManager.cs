/*
 * Holds localized strings keyed by lower-case id and then by language, loaded by a coroutine
 * started in Awake. Lookups fall back to Korean when a language is missing. Escaped \n sequences
 * are turned into real line breaks. Init creates the UI key helper that RefreshLanguage reuses, so
 * Init must run before any language refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using VelvoMex;

public sealed partial class StringTableManager : MonoBehaviour
{
	private const string STRING_TABLE_PATH = "StringTable/";
	private const string RECORD_NAME = "StringTable";

	public static StringTableManager inst { get; private set; }
	Dictionary<string, Dictionary<SystemLanguage, string>> collection = new Dictionary<string, Dictionary<SystemLanguage, string>>();
	UIStringKey stringKey;

	public static bool ready { get; private set; }

	void Awake()
	{
		inst = this;
		StartCoroutine(LoadStringTable());
	}

	public void Init()
	{
		stringKey = new UIStringKey();
		stringKey.RefreshText();
	}

	[System.Serializable]
	public struct StringTable
	{
		public Dictionary<string, Dictionary<SystemLanguage, string>> table;
	}

	public bool ContainsKey(string key)
	{
		return collection.ContainsKey(key);
	}

	public string GetCurrentLanguageString(string id)
	{
		return GetString(id, GameOption.currLanguage);
	}

	public string GetString(string id, SystemLanguage language)
	{
		// Ids are lower-cased before lookup, so table keys must be stored in lower case. A missing
		// key logs an error and returns the id unchanged.
		string key = id.ToLowerInvariant();

		if (!ContainsKey(key))
		{
			Logger.LogError("키를 못찾음: " + id);
			return id;
		}

		var entry = collection[key];

		return entry.ContainsKey(language) ? entry[language].Replace("\\n", "\n") : entry[SystemLanguage.Korean].Replace("\\n", "\n");
	}

	public void RefreshLanguage()
	{
		stringKey.RefreshText();
	}
}
