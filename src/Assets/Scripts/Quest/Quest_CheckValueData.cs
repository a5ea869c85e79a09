namespace Assets.Scripts.Quest
{
	/// <summary>
	/// A count that applies only to missions whose clear value matches checkValue (a game type,
	/// a level, an item number...).
	/// </summary>
	public class Quest_CheckValueData : Quest_Data
	{
		public int checkValue;

		public Quest_CheckValueData(ENewCondition _condition, int _addCount, int _checkValue = 0, eMissionLayer _layer = eMissionLayer.ALL)
			: base(_condition, _addCount, _layer)
		{
			checkValue = _checkValue;
		}

		public override string Key
		{
			get { return strClear_Condition + "_" + checkValue; }
		}
	}
}
