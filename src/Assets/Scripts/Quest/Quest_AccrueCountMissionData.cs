namespace Assets.Scripts.Quest
{
	/// <summary>
	/// Reports that the mission missionKey of the manager procType was completed.
	/// </summary>
	public class Quest_AccrueCountMissionData : Quest_Data
	{
		public eMissionManager procType;
		public int missionKey;

		public Quest_AccrueCountMissionData(eMissionManager _procType, ENewCondition _condition, int _missionKey, int _addCount, eMissionLayer _layer = eMissionLayer.ALL)
			: base(_condition, _addCount, _layer)
		{
			procType = _procType;
			missionKey = _missionKey;
		}

		public override string Key
		{
			get { return strClear_Condition + "_" + procType + "_" + missionKey; }
		}
	}
}
