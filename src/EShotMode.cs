/// <summary>
/// Firing modes: single shot, burst or full auto.
/// </summary>
public enum EShotMode
{
	SingleShot,
	Burst,
	FullAuto
}
