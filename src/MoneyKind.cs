using UnityEngine;

public enum MoneyKind
{ 
	coin,	//< 코인
    fur,    //< 털
    medal,
    jelly,
	event1,
	event2,
	event3,
	event4,
    /// <summary>
    /// Cnt is 8, one past event4, and must stay last.
    /// </summary>
    Cnt     //< 갯수
}
