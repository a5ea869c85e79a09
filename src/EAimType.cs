/// <summary>
/// Aim types by weapon, plus Reload and Interaction; Default is zero.
/// </summary>
public enum EAimType
{
	Default,
	Rifle,
	Sniper,
	Rocket,
	Reload,
	Interaction
}
