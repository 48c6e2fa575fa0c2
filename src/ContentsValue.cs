/// <summary>
/// Amounts of the contents that are shown as whole numbers rather than with a metric prefix.
/// </summary>
public static class ContentsValue
{
    /// <summary>
    /// The amount shown for cash and event currency prices: the price itself, as no rate applies.
    /// </summary>
    public static double CalculateCatAd(double value)
    {
        return value;
    }
}
