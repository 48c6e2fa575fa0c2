using UnityEngine;
using VelvoMex;

/// <summary>
/// The strings here are used as lookup keys, so changing a value means entries stored under the old
/// text are no longer found.
/// </summary>
public static class Define
{
    /// <summary>
    /// 기본 언어
    /// </summary>
    public const SystemLanguage DEFAULT_LANGUAGE = SystemLanguage.Korean;

    /// <summary>
    /// Lists the languages with localized text; it holds only Korean, the same as DEFAULT_LANGUAGE.
    /// </summary>
    public static readonly SystemLanguage[] localizedLanguageList = new SystemLanguage[]
    {
        SystemLanguage.Korean
    };

    /// <summary>
    /// 출석 보상
    /// </summary>
    public const string ATTEND_REWARD = "attend";

    /// <summary>
    /// 추가 출석 보상
    /// </summary>
    public const string ATTEND_BONUS_REWARD = "attend_bonus";

    /// <summary>
    /// 7 출석 보상 티켓
    /// </summary>
    public const string ATTEND2_TICKET = "attend_bonus_7";

    // 기록 불러오기 물어본적 있는지
    public const string LOAD_RECORD = "LoadRecord_P";

    public const string BACKUP_SAVE_DATA = "Backup_SaveData";

    // 구매 처리 여부
    public const string PROCESS_PURCHASE_KEY = "ProcessPurchase_P";

    // 첫 접속시 박스 지급 메시지 출력 여부
    public const string FIRST_OPEN_GUIDE_BOX = "FirstOpenGuideBox";

    // 튜토리얼 진행도
    public const string MAIN_TUTORIAL_KEY = "Main_Tutorial";




    /// <summary>
    /// 기본 고양이의 KEY
    /// </summary>
    public const string DEFAULT_CAT_KEY = "Common_Solid_Yellow";

    /// <summary>
    /// 특수 해적의 KEY
    /// </summary>
    public const string SPECIAL_PIRATE = "Special_Pirate";

    /// <summary>
    /// 보물 상자의 KEY
    /// </summary>
    public const string TREASURE_BOX = "TreasureBox";

    /// <summary>
    /// 악마 심연의 거울 KEY
    /// </summary>
    public const string DEVIL_BOTTLE = "Devil_Bottle";

    /// <summary>
    /// 악마 도깨비 왕 KEY
    /// </summary>
    public const string DEVIL_KING = "Devil_King";

    /// <summary>
    /// 악마 뜨개질 마녀 KEY
    /// </summary>
    public const string DEVIL_PUMPKIN = "Devil_Pumpkin";

    /// <summary>
    /// 악마 숯 마녀 KEY
    /// </summary>
    public const string DEVIL_SOT = "Devil_Sot";

    /// <summary>
    /// 악마 괴물 거미 KEY
    /// </summary>
    public const string DEVIL_SPIDERWEB = "Devil_SpiderWeb";

    /// <summary>
    /// 악마 해골 왕 KEY
    /// </summary>
    public const string DEVIL_SKELETON = "Devil_Skeleton";

    /// <summary>
    /// 기본 캠프
    /// </summary>
    public const string DEFAULT_CAMP_KEY = "BaseCamp";

    /// <summary>
    /// 집사 방
    /// </summary>
    public const string PALACE = "Palace";


    /// <summary>
    /// These keys are MiniGameKind member names, e.g. Catnip gives "Catnip", so renaming a member
    /// changes the key. They are static readonly because ToString cannot run in a const.
    /// </summary>
    public static readonly string CATNIP = MiniGameKind.Catnip.ToString();

    public static readonly string SAME_CAT = MiniGameKind.SameCat.ToString();
    public static readonly string SAME_BOX = MiniGameKind.SameBox.ToString();
    public static readonly string PUZZLE2048 = MiniGameKind.Puzzle2048.ToString();
}
