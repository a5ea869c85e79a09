using System;
using Assets.Scripts.Utility;
using Assets.Scripts.Quest;

/// <summary>
/// Quest row for daily, weekly and challenge tables; adds accrue type, next-quest chaining, VIP
/// level, view condition and playtime columns.
/// </summary>
[Serializable]
public class dfQuestInfo : dfQuestFactoryItemBase
{

	public EQuestType	eQuestType		= EQuestType.None;
	public ECheckInterval	eCheckInterval		= ECheckInterval.None;
	
	public string	strQuestNameLanguageTable;
	public string	strQuestName;
	public ENewCondition	eNewClearCondition;
	public string	strClearValue;
	public int	iClearCount;
	public eAccrueType	eAccrueType;

	public int	iMoveLocation;		// enum
	public string	strRewardItemCode;
	public int	iRewardItemNumber;
	public int	iNextQuestIndex;
	public int	iVIPLevel;
	public string	strClearCondition;
	public EViewCondition	eViewCondition;
	public int	iViewValue;
	public int	iPlaytime;

	public override EQuestType	QuestType	{ get { return eQuestType; } }					// 식별(Enum) ( 0 : 일일, 1 : 주간, 2 : 이벤트, 3 : 도전 )
	public override ECheckInterval	CheckInterval	{ get { return eCheckInterval; } }				// 체크(Enum) ( 0 : 누적체크, 1 : 로그인체크 )

	public override string QuestNameLanguageTable { get { return strQuestNameLanguageTable; } }				// 이름(String)	
	public override string QuestName { get { return strQuestName; } set { strQuestName = value; } }			// 이름(String)
	public override ENewCondition ClearCondition { get { return eNewClearCondition; } }					// 달성기준(Enum)
	public override string ClearValue { get { return strClearValue; } }						// 기준 데이터 (ex: 애들 ID)
	public override int ClearCount { get { return iClearCount; } }							// 조건필요수량	(int)
	/// <summary>
	/// Qualified with this because the field shares its name with the eAccrueType type.
	/// </summary>
	public override eAccrueType AccrueType { get { return this.eAccrueType; } }					// 누적방식(Enum)

	public override int MoveLocation { get { return iMoveLocation; } }						// 이동(Enum) ( 0 : 발주함(전투), 1 :  )
	public override string RewardItemCode { get { return strRewardItemCode; } }					// 보상항목
	public override int RewardItemNumber { get { return iRewardItemNumber; } }					// 보상아이템수량

	// 해루과 주간 퀘스트는 실제 사용하지 않는다.. 이벤트와 도전에서만 사용하고 있다..누적체크용 퀘스트..
	public override int NextQuestIndex { get { return iNextQuestIndex; } }						// 다음 도전퀘스트 ( 누적체크용 퀘스트, 도전 테이블의 ID 값과 같음 )


	/// <summary>
	/// base.Awake already runs this same lookup through the virtual QuestNameLanguageTable, so the
	/// name is resolved twice with the same result.
	/// </summary>
	public override void	Awake()
	{
		base.Awake();

		string stringQuestName = Util.GetStringLanguageTable(QuestNameLanguageTable);

		if (stringQuestName != string.Empty)
		{
			QuestName = stringQuestName;
		}
	}
}
