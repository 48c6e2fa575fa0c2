/*
 * Screen names sent to analytics for the loading and opening screens.
 */
using UnityEngine;

public static class AnalyticsCustomScreens
{
    public const string LOADING = "loading";
    public const string OPENING = "opening";
}
