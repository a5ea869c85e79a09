namespace Assets.Scripts.Quest
{
	/// <summary>
	/// The report carries a total (e.g. the number of friends); the mission moves up by what the
	/// total exceeds its saved count.
	/// </summary>
	public class Quest_Check_GreaterCount : QuestBase
	{
		public Quest_Check_GreaterCount(ENewCondition _condition)
			: base(_condition)
		{
		}

		public override int CalculationCount(dfQuestFactoryItemBase info, MissionData data, Quest_Data nowData)
		{
			if (info == null || data == null || !IsPossibleValue(info, nowData))
			{
				return 0;
			}

			int more = nowData.addCount - (int)data.clear_count;
			return more > 0 ? more : 0;
		}
	}
}
