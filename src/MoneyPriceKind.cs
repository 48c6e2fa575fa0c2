/*
 * Fixes which currency each purchase costs: toys take coin, slot extensions and base camps jelly.
 */
using UnityEngine;

public static class MoneyPriceKind
{
	public const MoneyKind TOY_MONEY = MoneyKind.coin;

	public const MoneyKind SLOT_EXTENSION = MoneyKind.jelly;
	public const MoneyKind BASE_CAMP_MONEY = MoneyKind.jelly;
}
