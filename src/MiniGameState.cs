/*
 * Mini game lifecycle states; None is the default and Cnt counts them.
 */
using UnityEngine;

public enum MiniGameState
{ 
	None,
	Progress,
	End,
	Stop,
	Cnt
}
