namespace Assets.Scripts.Quest
{
	/// <summary>
	/// Asks the daily or weekly counting missions of a manager to recount its cleared missions.
	/// </summary>
	public class Quest_CycleDaysData : Quest_Data
	{
		public EQuestType questType;
		public eMissionManager procType;

		public Quest_CycleDaysData(EQuestType _questType, eMissionManager _procType, eMissionLayer _layer = eMissionLayer.ALL)
			: base(_questType == EQuestType.Weekly ? ENewCondition.WeeklyCounting : ENewCondition.DailyCounting, 1, _layer)
		{
			questType = _questType;
			procType = _procType;
		}

		public override string Key
		{
			get { return strClear_Condition + "_" + procType; }
		}
	}
}
