/// <summary>
/// Which profile a ProfileSlotInfo shows; None shows the character the lobby has chosen.
/// </summary>
public enum EUIProfileSlot
{
	None,
}
