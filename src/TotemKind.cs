/// <summary>
/// Values run 0 to 5 in declaration order, so reordering changes any stored integer.
/// </summary>
public enum TotemKind
{
	/// <summary>
	/// 특정 종류의 소리 - minor grade
	/// </summary>
	Particular,
	/// <summary>
	/// 게임의 능력치 - minor grade
	/// </summary>
	Ability,

	/// <summary>
	/// 게임의 능력치 - minor grade
	/// </summary>
	RareAbility,

	/// <summary>
	/// 애니메이션이 일정시간이 지나면 실행된다
	/// </summary>
	AnimationTimeUp,
	/// <summary>
	/// 특정 등급 소리 - minor grade
	/// </summary>
	AppearCatGrade,
	/// <summary>
	/// 특정 종류의 소리 - minor grade
	/// </summary>
	AppearCat,
	/// <summary>
	/// Cnt equals the number of kinds (6). New kinds go above it.
	/// </summary>
	Cnt
}
