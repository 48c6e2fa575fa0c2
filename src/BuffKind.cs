using UnityEngine;

public enum BuffKind
{
	Damage,				//<! 공격력
	NoHitDamage,		//<! 미터치 보상
	HpDown,				//<! 체력 다운 수치
	ResearchTime,		//<! 탐사시간
	AppearTime,			//<! 출현시간
	ExpUp,				//<! 경험치 업
	CoinUp,				//<! 코인 업
	FurUp,				//<! 털 업
	RareCatProbability,	//<! 희귀묘 확률
	AnimationUp,		//<! 특수 동작 확률
	/// <summary>
	/// Cnt counts the ten buff kinds above, so it is 10.
	/// </summary>
	Cnt
}
