using System;
using Assets.Scripts.Quest;

/// <summary>
/// Event mission row, keyed like EventMissionData.mission_Key (event * 100 + mission): the event
/// and mission numbers the server knows it by, its name (a language table index and the values it
/// fills in), what it counts and what it gives. The count that clears it comes from the server's
/// event list.
/// </summary>
[Serializable]
public class dfEventMissionInfo : dfQuestFactoryItemBase
{
	public int iEvent_No;
	public int iMission_No;
	public string strQuestNameLanguageTable = string.Empty;
	public ENewCondition eNewClearCondition;
	public string strClearValue = string.Empty;
	public int iClearCount;
	public string strRewardItemCode = string.Empty;
	public int iRewardItemNumber;

	public override string QuestNameLanguageTable { get { return strQuestNameLanguageTable; } }
	public override ENewCondition ClearCondition { get { return eNewClearCondition; } }
	public override string ClearValue { get { return strClearValue; } }
	public override int ClearCount { get { return iClearCount; } }
	public override string RewardItemCode { get { return strRewardItemCode; } }
	public override int RewardItemNumber { get { return iRewardItemNumber; } }
}
