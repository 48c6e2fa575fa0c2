using UnityEngine;

/// <summary>
/// Names are lowercase, and parsing a name is case-sensitive by default.
/// </summary>
public enum GoodsType
{
	consume,		//< 일회용 아이템
	toggle			//< 토글 아이템
}
