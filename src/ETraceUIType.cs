/// <summary>
/// The kinds of UI that follow an actor on screen: its health bar, a danger warning, a weak-point
/// mark and the target mark.
/// </summary>
public enum ETraceUIType
{
	HP,
	Warning,
	WeakPoint,
	ETraceUIType_Target
}
