/*
 * Names and path pieces for sprite atlases: a guide name prefix, folder paths that end in a slash
 * so a name can be appended, the big and small cat atlas groups, and single atlas names.
 */
using UnityEngine;

public static class AtlasNames
{
	public const string GUIDE_PREFIX = "Guide_";

	public const string GUIDE_PATH = "Guide/";
	public const string EVENT_PATH = "Event/";

	public const string BIG_CAT_ATLAS_GROUP = "BigCatAtlasGroup";
	public const string SMALL_CAT_ATLAS_GROUP = "SmallCatAtlasGroup";

	/// <summary>
	/// Takes one argument, so string.Format with "X" gives "Language/XLanguageAtlas".
	/// </summary>
	public const string LANGUAGE_FORMAT = "Language/{0}LanguageAtlas";

	public const string UNLOCK_ICON = "UnlockIconAtlas";
	public const string TOTEM = "TotemAtlas";
	public const string SHOP_ICON = "ShopAtlas";
	public const string BUFF = "BuffIconAtlas";
	public const string INTERIOR_ICON = "InteriorIconAtlas";
	public const string TOY = "ToyAtlas";
	public const string ITEM_ICON = "ItemIconAtlas";
	public const string MONEY = "MoneyAtlas";
	public const string MASTERY = "MasteryAtlas";
	public const string MINIGAME = "MiniGameIconAtlas";
	public const string GLYPH = "GlyphAtlas";
}
