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
	/// <summary>
	/// Cnt is 7 and counts None as well as the six alerts.
	/// </summary>
	Cnt
}
