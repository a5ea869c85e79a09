/// <summary>
/// Actor impact kinds, either None or Metal.
/// </summary>
public enum EActorImpact
{
	None,
	Metal
}
