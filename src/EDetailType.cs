/// <summary>
/// The detail type a DetailType marks a scene object with.
/// </summary>
public enum EDetailType
{
	None,
}
