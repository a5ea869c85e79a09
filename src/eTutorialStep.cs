/// <summary>
/// Tutorial progress values; both completed names equal 99999, so they compare equal.
/// </summary>
public enum eTutorialStep
{
	NewUser = 0,
	NicknameCreated = 10000,
	IngameTutorial_Completed = 99999,
	AllTutorial_Completed = 99999
}
