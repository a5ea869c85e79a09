using System;
using Assets.Scripts.Quest;

/// <summary>
/// Weapon-record mission row, keyed like GunMissionData.mission_Key (related_index * 100 +
/// mission_num): the record row it belongs to, its mission number there, what it counts (the clear
/// value names the record row) and how many clear it.
/// </summary>
[Serializable]
public class dfGunRecordMissionInfo : dfQuestFactoryItemBase
{
	public int related_index;
	public int mission_num;
	public ENewCondition eNewClearCondition;
	public string strClearValue = string.Empty;
	public int iClearCount;

	public override ENewCondition ClearCondition { get { return eNewClearCondition; } }
	public override string ClearValue { get { return strClearValue; } }
	public override int ClearCount { get { return iClearCount; } }
}
