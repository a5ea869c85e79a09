/// <summary>
/// View condition kinds, with None as the zero default.
/// </summary>
public enum EViewCondition
{
	None,
	level,
	UserLev,
	chapter,
	Coop,
}
