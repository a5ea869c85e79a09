/// <summary>
/// Stat value kinds: NONE, Const or Percent.
/// </summary>
public enum EStateType
{
	NONE,
	Const,
	Percent
}
