/// <summary>
/// Active-condition kinds; None is the only value defined.
/// </summary>
public enum EActiveCondition
{
	None
}
