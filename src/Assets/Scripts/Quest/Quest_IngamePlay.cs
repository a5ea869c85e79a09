namespace Assets.Scripts.Quest
{
	/// <summary>
	/// Counts matches entered; a mission's clear values, when given, name the game types it counts.
	/// </summary>
	public class Quest_IngamePlay : QuestBase
	{
		public Quest_IngamePlay(ENewCondition _condition)
			: base(_condition)
		{
		}

		public override bool IsPossibleValue(dfQuestFactoryItemBase info, Quest_Data nowData)
		{
			if (!base.IsPossibleValue(info, nowData))
			{
				return false;
			}

			Quest_CheckValueData data = nowData as Quest_CheckValueData;
			return data == null || MatchClearValue(info, data.checkValue, false);
		}
	}
}
