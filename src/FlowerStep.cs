/*
 * Growth steps run from Empty (0) to SnackReady (4); values from 100 up name snack and other
 * results.
 */
using UnityEngine;

public enum FlowerStep
{
	Empty = 0,
	Seed = 1,
	Sprout = 2,
	Bud = 3,
	SnackReady = 4,
	Snack = 100,
	Snack_Dmg = 101,
	Snack_Coin = 102,
	Snack_Exp = 103,
	Snack_NoHitDmg = 104,
	Snack_ResearchTime = 105,
	Snack_Catnip = 106,
	fur = 107,
	Fertilizer = 108,
}
