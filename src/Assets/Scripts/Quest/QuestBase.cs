using System.Collections.Generic;

namespace Assets.Scripts.Quest
{
	/// <summary>
	/// Processor of one clear condition: how much a reported action adds to a mission, whether it
	/// applies to a mission at all, and which follow-up reports it causes.
	/// </summary>
	public class QuestBase
	{
		protected static readonly Quest_Data[] NoChain = new Quest_Data[0];

		public ENewCondition condition { get; private set; }

		public QuestBase(ENewCondition _condition)
		{
			condition = _condition;
		}

		/// <summary>
		/// Progress that nowData adds to the mission; info and data are null when no current
		/// mission uses the condition.
		/// </summary>
		public virtual int CalculationCount(dfQuestFactoryItemBase info, MissionData data, Quest_Data nowData)
		{
			if (info == null || data == null || !IsPossibleValue(info, nowData))
			{
				return 0;
			}

			return nowData.addCount;
		}

		public virtual Quest_Data[] NextChainCondition(dfQuestFactoryItemBase info, Quest_Data nowData)
		{
			return NoChain;
		}

		public virtual bool IsPossibleValue(dfQuestFactoryItemBase info, Quest_Data nowData)
		{
			return info != null && nowData != null && nowData.condition == condition;
		}

		/// <summary>
		/// True when the mission names no clear value, or when value is one of them (only the
		/// first one when firstOnly).
		/// </summary>
		protected static bool MatchClearValue(dfQuestFactoryItemBase info, int value, bool firstOnly)
		{
			List<int> values = info.iClearValue;
			if (values.Count == 0)
			{
				return true;
			}

			return firstOnly ? values[0] == value : values.Contains(value);
		}
	}
}
