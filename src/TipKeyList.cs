/// <summary>
/// Each value equals its constant's name and is used as a message key. Renaming a value breaks
/// lookup of text stored under the old key, while renaming only the constant breaks callers at
/// compile time. Where a summary lists fields such as "imslp : {0},랭크 : {1}", these are format
/// arguments filled by position, so the count and order must stay in step with the message text.
/// Tip_SupportBox takes three arguments and Tip_CatnipFertilizer takes the remaining count as {0}.
/// Keys whose summary lists no fields, such as Tip_BossResearch2 or Tip_CatnipFertilizer2, take no
/// arguments.
/// </summary>
public static class TipKeyList
{
    /// <summary>
    /// 자동연구를 활성화되었습니다.
    /// </summary>
    /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_AutoResearch = "Tip_AutoResearch";

    /// <summary>
    /// 자동연구를 활성화하지 못했습니다.
    /// imslp :{0}
    /// 
    /// </summary>
    ///  /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_AutoResearchFail = "Tip_AutoResearchFail";

    /// <summary>
    /// 해당 소품으로는 더 이상 연구를 진행할수 없습니다.
    /// imslp :{0}
    /// </summary>
    ///  /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_ResearchFail = "Tip_ResearchFail";

    /// <summary>
    /// 보스의 소리를 연구했다.
    /// imslp : {0},랭크 : {1}
    /// </summary>
    ///  /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_BossResearch = "Tip_BossResearch";
    /// <summary>
    /// 보스의 소리를 연구했다.
    /// </summary>
    ///  /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_BossResearch2 = "Tip_BossResearch2";

    /// <summary>
    /// 캣닙에 물을 주었다
    /// imslp : {0}
    /// </summary>
    ///  /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_CatnipWater = "Tip_CatnipWater";

    /// <summary>
    /// 캣닙에 일괄 기본 비료를 주었다 n개 남음
    /// num:{0}
    /// </summary>
    ///  /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_CatnipFertilizer = "Tip_CatnipFertilizer";

    /// <summary>
    /// 캣닙이 없어 기본 비료를 모두 사용했다
    /// </summary>
    ///  /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_CatnipFertilizer2 = "Tip_CatnipFertilizer2";
    /// <summary>
    /// 실내 장식물을 전부 배치 했습니다
    /// </summary>
    ///  /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_InteriorFull = "Tip_InteriorFull";
    /// <summary>
    /// 실내 장식물을 전부 제거 했습니다
    /// </summary>
    ///  /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_InteriorClear = "Tip_InteriorClear";
    /// <summary>
    /// 서포트 박스 보상 획득
    /// imslp : {0}, 타입 : {1}, value : {2}
    /// </summary>
    ///  /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_SupportBox = "Tip_SupportBox";
    /// <summary>
    /// 소리모으기를 완료했습니다.
    /// </summary>
    ///  /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_QuestClear = "Tip_QuestClear";
    /// <summary>
    /// 현재 등급 범위 내에서 자동으로 마음에 드는 소리를 찾아줌.
    /// </summary>
    ///  /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_AutoResearchGrade = "Tip_AutoResearchGrade";
    /// <summary>
    /// 젤리가 부족합니다
    /// </summary>
    ///  /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_Notenoughjelly = "Tip_Notenoughjelly";
    /// <summary>
    /// 편식 등급이 감소했습니다
    /// </summary>
    ///  /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_RankDown = "Tip_RankDown";
    /// <summary>
    /// 안테나가 오염되어 초기화 시켰습니다.
    /// </summary>
    ///  /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_Broom = "Tip_Broom";
    /// <summary>
    /// 7번째 칸에 새로운 고양이가 접근했습니다. 
    /// </summary>
    ///  /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_SpecialCat = "Tip_SpecialCat";
    /// <summary>
    /// 4번의 연구를 진행했습니다.퀘스트 갱신
    /// </summary>
    ///  /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_NewQuest = "Tip_NewQuest";
    /// <summary>
    /// 연구원이 협업하여 연구원의 레벨이 상승했습니다.
    /// </summary>
    ///  /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_AcademyLvUp = "Tip_AcademyLvUp";
    /// <summary>
    /// 주변이 밝아졌습니다.
    /// </summary>
    ///  /// <see cref="GameData.TIduck.GameData"/>
    public const string Tip_AreaOpen = "Tip_AreaOpen";
}
