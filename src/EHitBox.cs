/// <summary>
/// Hit box regions; Head is zero, so an unset field reads as Head.
/// </summary>
public enum EHitBox
{
	Head,
	Body,
	Arm,
	Leg,
	NonHumanoid,
	None
}
