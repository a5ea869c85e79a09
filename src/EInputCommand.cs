/// <summary>
/// The commands a controller gives its character; the value is the index into GameInput.Inputs.
/// </summary>
public enum EInputCommand
{
	None = -1,
	Move = 0,
	Fire1 = 1,
	AxisRotation = 2,
	FastBackRotation = 3,
	ChangeWeapon = 4,
	CoverToggle = 5,
	Interaction = 6,
	SkillUse = 11
}
