/// <summary>
/// Drone aim types; NONE is the only value defined.
/// </summary>
public enum EDroneAimType
{
	NONE
}
