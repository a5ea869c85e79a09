/// <summary>
/// Byte bit flags for a hit; Critical and WeakPoint together make 3.
/// </summary>
[System.Flags]
public enum EDamageFlag : byte
{
	None = 0,
	Critical = 1,
	WeakPoint = 2
}
