/*
 * String keys for tracked achievements: research by cat grade (plus all and boss), unlocking areas
 * and toys, buying interiors, mastery, cat registration and level totals, and catnip growth.
 * Stored or compared keys must match these values exactly.
 */
using UnityEngine;

public static class AchievementKeys
{
	public const string KEY_ALL_RESEARCH = "AllResearch";
	public const string KEY_COMMON_RESEARCH = "CommonResearch";
	public const string KEY_UNCOMMON_RESEARCH = "UncommonResearch";
	public const string KEY_RARE_RESEARCH = "RareResearch";
	public const string KEY_SPECIAL_RESEARCH = "SpecialResearch";
	public const string KEY_BOSS_RESEARCH = "BossResearch";

	public const string KEY_AREA_UNLOCK = "AreaUnlock";
	public const string KEY_TOY_UNLOCK = "ToyUnlock";
	public const string KEY_BUY_INTERIOR = "BuyInterior";

	public const string KEY_MASTERY = "Mastery";
	public const string KEY_CAT_REGIST_COUNT = "CatRegistCount";
	public const string KEY_CAT_TOTAL_LEVEL = "CatTotalLevel";

	
	public const string KEY_CATNIP_GROW = "CatnipGrow";

}
