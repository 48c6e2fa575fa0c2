using UnityEngine;

/// <summary>
/// Order does not follow ID ranges: Special (90000+) comes before Rare (20000–89999).
/// </summary>
public enum CatGrade
{ 
    Common,		//< 일반 (00000 ~ 09999)
    Uncommon,	//< 고급 (10000 ~ 19999)
    Special,	//< 한정 (90000 ~ 99999 특수)
    Rare,		//< 희귀 (20000 ~ 89999)
    Boss,		//< 보스 (99990)
    Cnt
}
