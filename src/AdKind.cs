/*
 * Ad reward kinds; Cnt is a trailing count, not an ad kind.
 */
using UnityEngine;

public enum AdKind
{ 
	SupportBox,
	Fuel,
    Jelly,
    Fortune,
	Cnt
}
