using UnityEngine;

/// <summary>
/// Event parameter names for analytics. The string values are what gets recorded, so renaming one
/// starts a new parameter that is separate from earlier data.
/// </summary>
public static class AnalyticsCustomParameters
{
    public const string PRODUCT_ID = "product_id"; //인앱 구매 아이템 이름
    public const string TOTAL_PLAY_HOURS = "total_play_hours"; //총 플레이 시간

    public const string ITEM_GET_PATH = "item_get_path"; //아이템 획득 경로
    public const string ITEM_USE_PATH = "item_use_path"; //아이템 사용 경로

    public const string QUEST_NAME = "quest_name"; //퀘스트 이름
    public const string ACHIEVEMENT_NAME = "achievement_name"; //업적 이름
    public const string MASTERY_NAME = "mastery_name"; //숙련도 이름

    public const string BASE_CAMP_NAME = "base_camp_name";
    public const string MOVE_IN_BASE_CAMP_NAME = "move_in_base_camp_name";
    public const string MOVE_OUT_BASE_CAMP_NAME = "move_out_base_camp_name";
    public const string FORTUNE_NAME = "fortune_name"; //포츈 이름

    public const string SLOT_COUNT = "slot_count";
    
	public const string CATNIP_STEP = "catnip_step";

    public const string CAT_GRADE = "cat_grade";
    public const string CAT_NAME = "cat_name";
    public const string CAT_LEVEL = "cat_level";
    public const string PLAYER_LEVEL = "player_level";

    public const string EQUIP_TOY = "equip_toy"; //장착 장난감
    public const string ACTIVE_SNACKS = "active_snacks"; //활성화된 간식들
    public const string ACTIVE_TOTEMS = "active_totems"; //장착 토템들

    public const string AUTO_RESEARCH = "auto_research";
}
