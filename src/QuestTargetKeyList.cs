/// <summary>
/// Target keys that quest progress is checked against. Keys ending in an underscore read as
/// prefixes with a name or number appended, as the note on MISSION_ shows, and the matching _ALL
/// keys name the whole group. Three keys are composite format strings: CAT_AREANAME_RESEARCH_ALL
/// takes one argument, so string.Format with "X" gives "CAT_X_RESEARCH_ALL", while
/// CAT_AREANAME_RESEARCH_ and INTERIOR_CAT_INTERIORNAME_CATNAME take two. MASTERY_LEVEL_UP holds
/// the shorter value "MASTERY_LVUP", so searching by name and by value gives different results. The
/// rest, such as REPORT, FUEL_USE and PICTURE, are used as they stand.
/// </summary>
public static class QuestTargetKeyList
{
	public const string REPORT						= "REPORT";
    public const string SNACK_USE_AND_RESEARCH       = "SNACK_USE_AND_RESEARCH";
    public const string RANDOMBOX_					= "RANDOMBOX_";
	public const string RANDOMBOX_ALL				= "RANDOMBOX_ALL";
	public const string INTERIOR_HAVE_				= "INTERIOR_HAVE_";
	public const string INTERIOR_BUY_				= "INTERIOR_BUY_";
	public const string INTERIOR_BUY_ALL			= "INTERIOR_BUY_ALL";
	public const string INTERIOR_PLACE_				= "INTERIOR_PLACE_";
	public const string INTERIOR_PLACE_ALL			= "INTERIOR_PLACE_ALL";
	public const string SUPPORTBOX_OPEN				= "SUPPORTBOX_OPEN";
    public const string TOY_BUY                     = "TOY_BUY";
	public const string MOVE_						= "MOVE_";
	public const string BOSS_RESEARCH_				= "BOSS_RESEARCH_";
	public const string BOSS_RESEARCH_ALL			= "BOSS_RESEARCH_ALL";
	public const string CAT_RESEARCH_				= "CAT_RESEARCH_";
	public const string CAT_RESEARCH_ALL			= "CAT_RESEARCH_ALL";
	public const string SNACK_USE_					= "SNACK_USE_";
	public const string SNACK_USE_ALL				= "SNACK_USE_ALL";
	public const string ITEM_USE_					= "ITEM_USE_";
	public const string ITEM_USE_ALL				= "ITEM_USE_ALL";
	public const string USE_TOTEM					= "USE_TOTEM";
	public const string CAT_RESEARCH_GRADE_			= "CAT_RESEARCH_GRADE_";
	public const string CAT_AREANAME_RESEARCH_ALL	= "CAT_{0}_RESEARCH_ALL";
	public const string CAT_AREANAME_RESEARCH_		= "CAT_{0}_RESEARCH_{1}";
	public const string CATNIP_PLACE_				= "CATNIP_PLACE_";
	public const string CATNIP_HARVEST				= "CATNIP_HARVEST";
	public const string AUTO_RESEARCH_				= "AUTO_RESEARCH_";	
	public const string AUTO_RESEARCH_ALL			= "AUTO_RESEARCH_ALL";	
	public const string CAT_ANIMATION				= "CAT_ANIMATION";
	public const string INTERIOR_CAT_INTERIORNAME_CATNAME = "INTERIOR_CAT_{0}_{1}";
	public const string MINIGAME_PLAY_				= "MINIGAME_PLAY_";
	public const string MINIGAME_PLAY_ALL			= "MINIGAME_PLAY_ALL";
	public const string MINIGAME_SCORE_				= "MINIGAME_SCORE_";
	public const string FUEL_USE					= "FUEL_USE";
	public const string INTERIOR_COUNT				= "INTERIOR_COUNT";
	public const string MASTERY_LEVEL_UP			= "MASTERY_LVUP";
	public const string PICTURE						= "PICTURE";
	public const string MISSION_					= "MISSION_"; // +캣닙숙련도 레벨
	public const string TOBECONTINUE				= "TOBECONTINUE"; // 아직 진행 못한 메인 퀘스트를 체크해서 완료시킴
}
