/// <summary>
/// Match outcome: None is -1, Win 0, Lose 1, Draw 2, and Count 3.
/// </summary>
public enum eResult
{
	None = -1,
	Win,
	Lose,
	Draw,
	Count
}
