/*
 * Kinds of catnip product; None is the default zero value.
 */
using UnityEngine;

public enum CatnipProductKind
{ 
	None,
	FlowerPot,
	Seed,
	Water,
	Fertilizer
}
