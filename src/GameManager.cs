using UnityEngine;

/// <summary>
/// The Game scene's state: what the player is doing now, the camp edit mode and the time played.
/// </summary>
public class GameManager : MonoBehaviour
{
	public enum GameState { None, Normal, Camp, Research, Area, MiniGame }
	public enum EditState { None, Edit }

	public static GameManager inst { get; private set; }

	public GameState gameState { get; set; }

	/// <summary>
	/// EditCampPointUI is the one that switches edit mode, so its value is the one read here.
	/// </summary>
	public EditState editState { get { return EditCampPointUI.inst.editState; } }

	/// <summary>
	/// Play time is counted by TimeManager into the user record, in ticks of 100 ns.
	/// </summary>
	public long playTicks { get { return IDatabase<UserDatabase>.inst.GetPlayTime(); } }
	public float playTime { get { return IDatabase<UserDatabase>.inst.record.totalPlaySecs; } }

	void Awake()
	{
		inst = this;
	}
}
