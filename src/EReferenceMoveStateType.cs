/// <summary>
/// Reference move state kinds, with StepMove as zero.
/// </summary>
public enum EReferenceMoveStateType
{
	StepMove,
	MultyMove,
	Ambush
}
