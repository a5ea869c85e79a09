/// <summary>
/// Actor action states, with None as the zero default.
/// </summary>
public enum EActionState
{
	None,
	Idle,
	Fire,
	Reload,
	ChangeWeapon,
	Interaction
}
