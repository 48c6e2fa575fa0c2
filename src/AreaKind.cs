using UnityEngine;

/// <summary>
/// Values are implicit, 0 to 3, so inserting a kind shifts every later one.
/// </summary>
public enum AreaKind
{
	BaseCamp,		//< 기지
	BossArea,		//< 보스 지역
	MiniGame,		//< 미니게임 지역
	EventArea		//< 이벤트 지역
}
