/// <summary>
/// Quest cycles; Quest_CycleDays maps Weekly to weekly counting and any other value to daily
/// counting.
/// </summary>
public enum EQuestType
{
	None,
	Daily,
	Weekly,
}
