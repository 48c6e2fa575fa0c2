using UnityEngine;

public enum MasteryKind
{
    FuelTank,       //< 연료
    SnackBonus,     //< 간식 보너스
    AutoHunt,       //< 자동 연구
    ResearchTime,   //< 연구시간
    SupportBonus,   //< 응원 보너스
	/// <summary>
	/// CatnipSnack comes before Critical, so Critical is 6 and Cnt is 7.
	/// </summary>
	CatnipSnack,
    Critical,//<크리티컬 배율
    Cnt
}
