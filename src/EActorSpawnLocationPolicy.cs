/// <summary>
/// Spawn location policies, with TargetTransform as the zero default.
/// </summary>
public enum EActorSpawnLocationPolicy
{
	TargetTransform,
	Random,
	Attach,
	Carry
}
