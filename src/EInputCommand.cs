public enum EInputCommand
{
	None,
	Move,
	AxisRotation,
	FastBackRotation,
	CoverToggle,
	Fire1,
	SkillUse,
	Interaction
}
