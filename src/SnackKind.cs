using UnityEngine;

/// <summary>
/// Same names as FlowerStep's Snack_ members but numbered from 0, so Snack_Dmg is 0 here and 101
/// there.
/// </summary>
public enum SnackKind
{
	Snack_Dmg,				//< 공격력 2배
	Snack_Coin,				//< 코인 2배
	Snack_Exp,				//< 경험치 2배
	Snack_NoHitDmg,			//< 무타격 보상 2배
	Snack_ResearchTime,		//< 탐사시간 2배
	Snack_Catnip,           //< 캣닙
	Cnt
}
