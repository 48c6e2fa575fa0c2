/// <summary>
/// RangeInt takes a start and a length, so the floccus range covers 0..999 and the item viewer
/// range covers 1001..3000, ending at 3001.
/// </summary>
public static class GameProperty
{
    /// <summary>
    /// 버튼 활성화 딜레이
    /// </summary>
    public const float BUTTON_ACTIVE_DELAY  = 1f;

    /// <summary>
    /// FLOCCUS 구역
    /// </summary>
    public static readonly RangeInt FLOCCUS_SORTING_ORDER_RANGE     = new RangeInt(0, 1000);

    /// <summary>
    /// 아이템 얻기 구역
    /// </summary>
    public static readonly RangeInt GET_ITEM_VIEWER_ORDER_RANGE    = new RangeInt(1001, 2000);

    /// <summary>
    /// 값이 "참"일 때 색상
    /// </summary>
    public static readonly UnityEngine.Color TRUE_COLOR             = new UnityEngine.Color(0.28f, 0.07f, 0.08f);

    /// <summary>
    /// 값이 "참"일 때 색상
    /// </summary>
    public static readonly UnityEngine.Color TRUE_COLOR_WHITE = UnityEngine.Color.white;

    /// <summary>
    /// 값이 "거짓"일 때 색상
    /// </summary>
    public static readonly UnityEngine.Color FALSE_COLOR            = new UnityEngine.Color(1f, 0.1f, 0.1f);
}
