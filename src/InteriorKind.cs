using UnityEngine;

/// <summary>
/// Values are implicit, 0 to 3, so reordering changes what a stored number means.
/// </summary>
public enum InteriorKind
{
	Default,		//< 기본 가구, 단독 설치 및 묘묘 단독 탐색
	Cats,			//< 배치 고양이를 탐색, 고양이가 배치해도 묘묘 단독 탐색
	Particular,		//< 특수 가구, 단독 설치 및 지정된 묘묘들이 설치되면 해당 묘묘 탐색
	ParticularCats	//< 배치 고양이가 있고, 지정된 묘묘들이 설치되면 해당 묘묘 탐색
}
