/*
 * Mini game kinds with set values 0 to 3; None becomes 4 and Cnt 5.
 */
using UnityEngine;

public enum MiniGameKind
{
	SameCat	= 0,
	SameBox	= 1,
	Puzzle2048 = 2,
	Catnip = 3,
	None,
	Cnt,
}
