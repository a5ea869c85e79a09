/*
 * Counts toward the quest only when an event reports a finished mission of another factory entry
 * whose quest type matches the type given at construction. The finished mission's factory entry is
 * looked up through the manager that MissionCore keeps for the event's procType.
 */
using Assets.Scripts.Cores;

namespace Assets.Scripts.Quest
{
	/// <summary>
	/// Counts rewarded missions of one cycle (e.g. daily missions completed).
	/// </summary>
	public class Quest_AccrueMissionType : QuestBase
	{
		private EQuestType _questType;

		public Quest_AccrueMissionType(EQuestType questType, ENewCondition _condition)
			: base(_condition)
		{
			_questType = questType;
		}

		public override bool IsPossibleValue(dfQuestFactoryItemBase info, Quest_Data nowData)
		{
			Quest_AccrueCountMissionData data = nowData as Quest_AccrueCountMissionData;
			// A mission key equal to this quest's own factory index is rejected, so a mission
			// never counts its own completion.
			if (!base.IsPossibleValue(info, nowData) || data == null || data.missionKey == info.iFactoryIndex)
			{
				return false;
			}

			// A missing core, manager or factory item gives false rather than an exception.
			Mission_BaseManager manager = MissionCore.instance == null ? null : MissionCore.instance.Get(data.procType);
			dfQuestFactoryItemBase done = manager == null ? null : manager.GetMissionFactoryItem(data.missionKey);
			return done != null && done.QuestType == _questType;
		}
	}
}
