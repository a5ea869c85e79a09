/*
 * Holds one event-quest table row as serializable fields and exposes them through the quest base
 * class's overrides. The base Awake reads QuestNameLanguageTable through these overrides and, when
 * a translation is found, stores it through the QuestName setter in strQuestName.
 */
using System;
using Assets.Scripts.Quest;

[Serializable]
public class dfQuestEvent : dfQuestFactoryItemBase
{
	public EQuestType	eQuestType		= EQuestType.None;
	public ECheckInterval	eCheckInterval		= ECheckInterval.None;
	
	public string	strQuestNameLanguageTable;
	public string	strQuestName;
	public ENewCondition	eNewClearCondition;
	public string	strClearValue;
	public int	iClearCount;

	public int	iMoveLocation;		// enum
	public string	strRewardItemCode;
	public int	iRewardItemNumber;
	public string	strQuestIcon;		// Resource

	public int	iEventNum;
	public int	iMissionNum;
	/// <summary>
	/// Start and end dates stay as raw strings; nothing here parses them.
	/// </summary>
	public string	strStartDate;
	public string	strEndDate;
	public ENewCondition	eCondition;
	
	public string	strPaidMission;

	public override EQuestType	QuestType	{ get { return eQuestType; } }			// 식별(Enum) ( 0 : 일일, 1 : 주간, 2 : 이벤트, 3 : 도전 )
	public override ECheckInterval	CheckInterval	{ get { return eCheckInterval; } }		// 체크(Enum) ( 0 : 누적체크, 1 : 로그인체크 )

	public override string QuestNameLanguageTable { get { return strQuestNameLanguageTable; } }		// 이름(String)	
	/// <summary>
	/// This setter is the path the base Awake uses to replace the raw name. AccrueType and
	/// NextQuestIndex aren't overridden, so they keep the base values AllAccrue and 0.
	/// </summary>
	public override string QuestName { get { return strQuestName; } set { strQuestName = value; } }	// 이름(String)
	public override ENewCondition ClearCondition { get { return eNewClearCondition; } }			// 달성기준(Enum)
	public override string ClearValue { get { return strClearValue; } }				// 기준 데이터 (ex: 애들 ID)
	public override int ClearCount { get { return iClearCount; } }					// 조건필요수량	(int)

	public override int MoveLocation { get { return iMoveLocation; } }				// 이동(Enum) ( 0 : 발주함(전투), 1 :  )
	public override string RewardItemCode { get { return strRewardItemCode; } }			// 보상항목
	public override int RewardItemNumber { get { return iRewardItemNumber; } }			// 보상아이템수량
}
