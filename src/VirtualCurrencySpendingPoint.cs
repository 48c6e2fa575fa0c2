/// <summary>
/// Where a virtual currency was spent, logged to analytics as "item_use_path"; the spending twin
/// of ItemGetPath.
/// </summary>
public sealed class VirtualCurrencySpendingPoint
{
    /// <summary>
    /// The constructor is private, so the static fields below are the only instances there are;
    /// callers choose one rather than passing free text.
    /// </summary>
    private VirtualCurrencySpendingPoint(string path)
    {
        this.path = path;
    }

    private readonly string path;

    public static readonly VirtualCurrencySpendingPoint shop = new VirtualCurrencySpendingPoint("shop");
    public static readonly VirtualCurrencySpendingPoint totemSlot = new VirtualCurrencySpendingPoint("totem_slot");
    public static readonly VirtualCurrencySpendingPoint toy = new VirtualCurrencySpendingPoint("toy");
    public static readonly VirtualCurrencySpendingPoint eventItem = new VirtualCurrencySpendingPoint("event_item");
    public static readonly VirtualCurrencySpendingPoint fortune = new VirtualCurrencySpendingPoint("fortune");
    public static readonly VirtualCurrencySpendingPoint interior = new VirtualCurrencySpendingPoint("interior");
    public static readonly VirtualCurrencySpendingPoint mastery = new VirtualCurrencySpendingPoint("mastery");

    /// <summary>
    /// This lets a point go wherever a string is expected; for example, totemSlot gives
    /// "totem_slot". A null point throws a NullReferenceException here rather than converting to
    /// null.
    /// </summary>
    public static implicit operator string(VirtualCurrencySpendingPoint point) => point.path;
}
