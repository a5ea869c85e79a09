/*
 * Base for quest table rows. Every quest property defaults to None, empty or zero (AccrueType
 * defaults to AllAccrue), so subclasses override only the columns they carry. ClearValues and
 * iClearValue rebuild their lists from the comma-separated ClearValue on each read, and Awake
 * swaps the quest name for its language-table text after the base Awake.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Utility;
using Assets.Scripts.Quest;

[Serializable]
public class dfQuestFactoryItemBase : dfFactoryItemBase, IQuestFactoryInfo
{
	public virtual EQuestType	QuestType	{ get { return EQuestType.None; } }
	public virtual ECheckInterval	CheckInterval	{ get { return ECheckInterval.None; } }

	public virtual string		QuestNameLanguageTable	{ get { return string.Empty; } }
	public virtual string		QuestName		{ get; set; }
	public virtual ENewCondition	ClearCondition		{ get { return ENewCondition.None; } }
	public virtual string		ClearValue		{ get { return string.Empty; } }
	public virtual int		ClearCount		{ get { return 0; } }
	public virtual eAccrueType	AccrueType		{ get { return eAccrueType.AllAccrue; } }

	public virtual int		MoveLocation		{ get { return 0; } }
	public virtual string		RewardItemCode		{ get { return string.Empty; } }
	public virtual int		RewardItemNumber	{ get { return 0; } }

	// 해루과 주간 퀘스트는 실제 사용하지 않는다.. 이벤트와 도전에서만 사용하고 있다..누적체크용 퀘스트..
	public virtual int		NextQuestIndex		{ get { return 0; } }

	public List<String> ClearValues
	{
		get
		{
            // Spaces are removed before splitting, so "3, 5,7" gives "3","5","7"; an empty
            // ClearValue gives a single empty string.
            string[] words = ClearValue.Replace(" ", string.Empty).Split(',');
            return new List<string>(words);
        }
	}

	public List<int> iClearValue
	{
		get
		{

			List<string> strList = ClearValues;
			List<int> iList = new List<int>();
	    		for (int nTemp = 0; nTemp < strList.Count; ++nTemp)
			{
				try
				{
					// Entries that fail to parse are skipped, so "3,a,7" gives 3 and 7, and an
					// empty ClearValue gives an empty list.
					iList.Add(Int32.Parse(strList[nTemp]));
				}
				catch
				{
				}
			}
			return iList;
		}
	}

	public override void	Awake()
	{
		base.Awake();

		string stringQuestName = Util.GetStringLanguageTable(QuestNameLanguageTable);

		// Only a non-empty lookup replaces the name, so a missing translation keeps the serialized
		// one.
		if (stringQuestName != string.Empty)
		{
			QuestName = stringQuestName;
		}
	}
}
