namespace Assets.Scripts.Quest
{
	/// <summary>
	/// One counted action reported to the mission managers. Entries with the same Key are merged
	/// while an update is running.
	/// </summary>
	public class Quest_Data
	{
		public ENewCondition condition { get; protected set; }
		public int addCount;
		public eMissionLayer missionLayer;

		public Quest_Data(ENewCondition _condition, int _addCount, eMissionLayer _layer)
		{
			condition = _condition;
			addCount = _addCount;
			missionLayer = _layer;
		}

		public string strClear_Condition
		{
			get { return condition.ToString(); }
		}

		public virtual string Key
		{
			get { return strClear_Condition; }
		}

		public bool Equal(Quest_Data other)
		{
			return other != null && other.Key == Key;
		}
	}
}
