namespace Assets.Scripts.Quest
{
	/// <summary>
	/// Compares the reported value with the mission's clear value: equal to one of them, at least
	/// the first one, or above it. ONCE looks at the first clear value only.
	/// </summary>
	public class Quest_CheckValue : QuestBase
	{
		private ECheckValueType _checkType;
		private eClearRange _range;

		public Quest_CheckValue(ECheckValueType checkType, eClearRange range, ENewCondition _condition)
			: base(_condition)
		{
			_checkType = checkType;
			_range = range;
		}

		public override bool IsPossibleValue(dfQuestFactoryItemBase info, Quest_Data nowData)
		{
			if (!base.IsPossibleValue(info, nowData))
			{
				return false;
			}

			Quest_CheckValueData data = nowData as Quest_CheckValueData;
			int value = data == null ? 0 : data.checkValue;

			if (_checkType == ECheckValueType.Equal_ClearValue)
			{
				return MatchClearValue(info, value, _range == eClearRange.ONCE);
			}

			if (info.iClearValue.Count == 0)
			{
				return true;
			}

			int clearValue = info.iClearValue[0];
			return _checkType == ECheckValueType.Over_ClearValue ? value >= clearValue : value > clearValue;
		}
	}
}
