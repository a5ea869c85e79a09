/// <summary>
/// Weak-point groups; None is the only value defined.
/// </summary>
public enum EWeakGroup
{
	None
}
