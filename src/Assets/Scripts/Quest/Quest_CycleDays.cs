/*
 * Daily or weekly counting quest whose progress is recomputed by scanning a mission manager, not
 * summed from events. The constructor picks WeeklyCounting for Weekly and DailyCounting for any
 * other type. IsPossibleValue admits only Quest_CycleDaysData of the same type. CalculationCount
 * then returns how many more matching missions are cleared than the mission already records.
 */
using System.Collections;
using Assets.Scripts.Cores;

namespace Assets.Scripts.Quest
{
	/// <summary>
	/// Daily/weekly counting missions: their progress is the number of cleared missions of that
	/// cycle in the same manager.
	/// </summary>
	public class Quest_CycleDays : QuestBase
	{
		private EQuestType _questType;

		public Quest_CycleDays(EQuestType questType)
			: base(questType == EQuestType.Weekly ? ENewCondition.WeeklyCounting : ENewCondition.DailyCounting)
		{
			_questType = questType;
		}

		public override bool IsPossibleValue(dfQuestFactoryItemBase info, Quest_Data nowData)
		{
			Quest_CycleDaysData data = nowData as Quest_CycleDaysData;
			return base.IsPossibleValue(info, nowData) && data != null && data.questType == _questType;
		}

		public override int CalculationCount(dfQuestFactoryItemBase info, MissionData data, Quest_Data nowData)
		{
			if (info == null || data == null || !IsPossibleValue(info, nowData) || MissionCore.instance == null)
			{
				return 0;
			}

			// The cast cannot fail here, because IsPossibleValue above already required a
			// Quest_CycleDaysData.
			Mission_BaseManager manager = MissionCore.instance.Get(((Quest_CycleDaysData)nowData).procType);
			IEnumerator missions = manager == null ? null : manager.GetEnumerator();
			if (missions == null)
			{
				return 0;
			}

			int cleared = 0;
			while (missions.MoveNext())
			{
				MissionData mission = missions.Current as MissionData;
				if (mission == null || !mission.clear_f)
				{
					continue;
				}

				dfQuestFactoryItemBase missionInfo = manager.GetMissionFactoryItem(mission.mission_Key);
				// Missions with this quest's own clear condition are skipped, so counting missions
				// never count each other.
				if (missionInfo != null && missionInfo.QuestType == _questType && missionInfo.ClearCondition != condition)
				{
					cleared++;
				}
			}

			// Example: 5 cleared daily missions against a clear_count of 3 give 2. A clear_count
			// at or above the scan result gives 0, never a negative step.
			int more = cleared - (int)data.clear_count;
			return more > 0 ? more : 0;
		}
	}
}
