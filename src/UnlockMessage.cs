public enum UnlockMessage
{
	/// <summary>
	/// None is explicitly 0, so it is the default for unset fields.
	/// </summary>
	None = 0,
	Alert,
	AlertCat,
	AlertArea,
	AlertMiniGame,
	AlertItem,
	AlertLock,
	String,
	/// <summary>
	/// Cnt is 8 and counts None, the six alerts and String.
	/// </summary>
	Cnt
}
