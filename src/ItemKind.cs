using UnityEngine;

public enum ItemKind
{
	Money,		//< 화폐(코인, 털)
	Interior,	//< 구매 인테리어
	Snack,		//< 간식
	Item,		//< 아이템
	Totem,		//< 토템
	/// <summary>
	/// Cnt equals the five kinds above and must stay last.
	/// </summary>
	Cnt
}
