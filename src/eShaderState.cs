/// <summary>
/// Shader states; Clocking is an alias with the same value as Cloacking, 0.
/// </summary>
public enum eShaderState
{
	Cloacking,
	Immune,
	Debuff,
	BodyArmor,
	Penetrate,
	None,
	Clocking = Cloacking
}
