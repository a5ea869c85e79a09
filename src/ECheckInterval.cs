/// <summary>
/// Check-interval kinds; None is the only value defined.
/// </summary>
public enum ECheckInterval
{
	None,
}
