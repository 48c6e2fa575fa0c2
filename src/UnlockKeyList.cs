/// <summary>
/// Values differ from the constant names in case and underscores; for example, APPEAR_BOSS is
/// "AppearBoss" and UI_SUPPORT_BOX is "UI_SupportBox". Any stored or data-driven key must match the
/// value, not the constant name. Changing a value makes existing keys saved under the old string
/// stop matching.
/// </summary>
public static class UnlockKeyList
{
	/// <summary>
	/// 보스출현 가능
	/// </summary>
	public const string APPEAR_BOSS = "AppearBoss";

	/// <summary>
	/// 모험치기 가능
	/// </summary>
	public const string OPEN_NORMAL_QUEST = "Open_NormalQuest";

	/// <summary>
	/// 연구7 달성
	/// </summary>
	public const string AUTO_RESEARCH = "Auto_Research";

	/// <summary>
	/// 맵 언락
	/// </summary>
	public const string UI_MAP = "UI_Map";

	/// <summary>
	/// 실내장식 언락
	/// </summary>
	public const string UI_INTERIOR = "UI_Interior";

	/// <summary>
	/// 캣닙 언락
	/// </summary>
	public const string UI_CATNIP = "UI_Catnip";

	/// <summary>
	/// 장난감 언락
	/// </summary>
	public const string UI_TOY = "UI_Toy";

	/// <summary>
	/// 고양이정보 언락
	/// </summary>
	public const string UI_INFO = "UI_Info";

	/// <summary>
	/// 간식 언락
	/// </summary>
	public const string UI_SNACK = "UI_Snack";

	/// <summary>
	/// 서포트상자 언락
	/// </summary>
	public const string UI_SUPPORT_BOX = "UI_SupportBox";

	/// <summary>
	/// 잠금고양이 언락
	/// </summary>
	public const string UI_LOCK = "UI_Lock";

	/// <summary>
	/// 업적 언락
	/// </summary>
	public const string UI_ACHIEVEMENT = "UI_Achievement";

	/// <summary>
	/// 아이템 언락
	/// </summary>
	public const string UI_ITEM = "UI_Item";

	/// <summary>
	/// 숙련도 언락
	/// </summary>
	public const string UI_MASTERY = "UI_Mastery";

	/// <summary>
	/// 소리뽑기 언락
	/// </summary>
	public const string UI_GACHA = "UI_Gacha";
}
