/*
 * Gives fixed string names for buffs and items, so other code can share one value instead of
 * typing the text. BuffNames and the first part of ItemNames copy member names of BuffKind,
 * MoneyKind and SnackKind in static constructors, which run once before either class's fields are
 * first read. The rest of ItemNames are literal strings. Because the enum-based names come from
 * ToString, renaming an enum member changes the text these fields hold.
 */
using UnityEngine;

/// <summary>
/// Each of the ten fields holds the name of the BuffKind member it is called after, so Damage holds
/// "Damage". All ten are set together, once, the first time the class is used.
/// </summary>
public static class BuffNames
{
    static BuffNames()
    {
        Damage = BuffKind.Damage.ToString();
        NoHitDamage = BuffKind.NoHitDamage.ToString();
        HpDown = BuffKind.HpDown.ToString();
        ResearchTime = BuffKind.ResearchTime.ToString();
        AppearTime = BuffKind.AppearTime.ToString();
        ExpUp = BuffKind.ExpUp.ToString();
        CoinUp = BuffKind.CoinUp.ToString();
        FurUp = BuffKind.FurUp.ToString();
        RareCatProbability = BuffKind.RareCatProbability.ToString();
        AnimationUp = BuffKind.AnimationUp.ToString();

    }
    /// <summary>
    /// These are static readonly rather than const because an enum's ToString runs at run time and
    /// cannot form a compile-time constant. Once the static constructor has set a field, no code
    /// can change it.
    /// </summary>
    public static readonly string Damage;
    public static readonly string NoHitDamage;
    public static readonly string HpDown;
    public static readonly string ResearchTime;
    public static readonly string AppearTime;
    public static readonly string ExpUp;
    public static readonly string CoinUp;
    public static readonly string FurUp;
    public static readonly string RareCatProbability;
    public static readonly string AnimationUp;
}

public static class ItemNames
{
    static ItemNames()
    {
        // MoneyKind members are lower case, so these names are too: Coin holds "coin", not "Coin",
        // and an ordinal comparison with "Coin" would not match.
        Coin = MoneyKind.coin.ToString();
        Fur = MoneyKind.fur.ToString();
        Medal = MoneyKind.medal.ToString();
        Jelly = MoneyKind.jelly.ToString();
        Event1 = MoneyKind.event1.ToString();
        Event2 = MoneyKind.event2.ToString();
        Event3 = MoneyKind.event3.ToString();
        Event4 = MoneyKind.event4.ToString();
        // SnackKind member names already carry the Snack_ prefix, so Snack_Dmg holds "Snack_Dmg"
        // unchanged.
        Snack_Dmg = SnackKind.Snack_Dmg.ToString();
        Snack_Exp = SnackKind.Snack_Exp.ToString();
        Snack_NoHitDmg = SnackKind.Snack_NoHitDmg.ToString();
        Snack_ResearchTime = SnackKind.Snack_ResearchTime.ToString();
        Snack_Catnip = SnackKind.Snack_Catnip.ToString();
        Snack_Coin = SnackKind.Snack_Coin.ToString();
        // These are plain literals, but they are set in the static constructor with the enum
        // names, which makes them readonly fields instead of constants.
        Broom = "Broom";
        IncenseBurner = "IncenseBurner";
        CallBossCat = "CallBossCat";
    }
    public static readonly string Coin;
    public static readonly string Fur;
    public static readonly string Medal;
    public static readonly string Jelly;
    public static readonly string Event1;
    public static readonly string Event2;
    public static readonly string Event3;
    public static readonly string Event4;
    public static readonly string Snack_Dmg;
    public static readonly string Snack_Exp;
    public static readonly string Snack_NoHitDmg;
    public static readonly string Snack_ResearchTime;
    public static readonly string Snack_Catnip;
    public static readonly string Snack_Coin;
    public static readonly string Broom;
    public static readonly string IncenseBurner;
    public static readonly string CallBossCat;

    /// <summary>
    /// From here on the names are const: the compiler copies their text into each place that uses
    /// them, and none is tied to an enum, so nothing checks them against another list.
    /// </summary>
    public const string Box = "Box";
    public const string Fertilizer = "Fertilizer";
    public const string Totem_LevelUp = "Totem_LevelUp";
    public const string Totem_LevelDown = "Totem_LevelDown";
    public const string Totem_LevelDown2 = "Totem_LevelDown2";
    public const string Totem_AnimationTimeUp = "Totem_AnimationTimeUp";
    public const string Totem_AnimationTimeUp2 = "Totem_AnimationTimeUp2";
    public const string Totem_DamageUp = "Totem_DamageUp";
    public const string Totem_RareBuff = "Totem_RareBuff";
    public const string Totem_RareBuff2 = "Totem_RareBuff2";
    public const string Totem_UncommonUp = "Totem_UncommonUp";
    public const string Totem_Tabby_Orange = "Totem_Tabby_Orange";
    public const string Totem_Solid_Yellow = "Totem_Solid_Yellow";
    public const string Totem_Tiger_Yellow = "Totem_Tiger_Yellow";
    public const string Totem_Tabby_Green = "Totem_Tabby_Green";
    public const string Totem_Tiger_Blue = "Totem_Tiger_Blue";
    public const string Totem_Spot_Apricot = "Totem_Spot_Apricot";
    public const string Totem_Solid_White = "Totem_Solid_White";
    public const string Totem_Tabby_Wine = "Totem_Tabby_Wine";
    public const string Totem_Tabby_Cheese = "Totem_Tabby_Cheese";
    public const string Totem_Solid_Brown = "Totem_Solid_Brown";
}
