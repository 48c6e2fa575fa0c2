/*
 * Sets a static cheat flag and pushes the detection type to a "cheat" Firebase node; its
 * GameObject persists across scene loads.
 */
using UnityEngine;

public class CheatDetectProcessor : MonoBehaviour
{
	void Awake()
	{
		GameObject.DontDestroyOnLoad(this.gameObject);
	}

	public static bool cheatDetected { get; private set; }
	
	public void OnCheatDetected(int typeNumber)
	{
		cheatDetected = true;

		// Codes other than 0 and 1 leave type empty but are still reported.
		string type = string.Empty;
		switch (typeNumber)
		{
			case 0:
				type = "speed";
				break;
			case 1:
				type = "time";
				break;
			default:
				break;
		}

		FirebaseManager.GetRequestReference("cheat").Push().SetValueAsync(type);
		Logger.LogError("Detect Cheat~!! : " + type);
	}

	// Update is called once per frame
	void Update () {
		
	}
}
