/// <summary>
/// The columns every quest table shares, whatever its row type.
/// </summary>
public interface IQuestFactoryInfo
{
	string QuestName { get; set; }
	string ClearValue { get; }
	int ClearCount { get; }
	string RewardItemCode { get; }
	int RewardItemNumber { get; }
	int NextQuestIndex { get; }
}
