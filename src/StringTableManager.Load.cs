using System.Collections;
using UnityEngine;

public sealed partial class StringTableManager
{
	/// <summary>
	/// Reads the table from Resources "StringTable/StringTable", a JSON of the form
	/// {"table": {key: {SystemLanguage: text}}} with lower-case keys, then fills UIStringKey.
	/// </summary>
	IEnumerator LoadStringTable()
	{
		var asset = Resources.Load<TextAsset>(STRING_TABLE_PATH + RECORD_NAME);
		collection = JJson.FromJson<StringTable>(asset.text).table;
		Init();
		ready = true;
		yield break;
	}
}
