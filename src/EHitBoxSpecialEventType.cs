/// <summary>
/// Hit box special events, either None or DamageReflect.
/// </summary>
public enum EHitBoxSpecialEventType
{
	None,
	DamageReflect
}
