/*
 * Chooses and shows a promotional badge for a market item. GetEventStyle looks only at styles
 * whose mark object is set, tries them in ascending enum order, and returns the first whose store
 * condition holds, so enum order acts as priority. SetEventMark then shows only the chosen mark
 * and fills in its label.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Network;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;
using Protocol;

[Serializable]
public class stMarketEventStyle
{
	public eMarketEventStyle evtStyle;

	public GameObject objMark;

	public UILabel uiText;

	public GameObject[] objActiveObjects;
}

[Serializable]
public class stBuyEventMarkController
{
	[SerializeField]
	public List<stMarketEventStyle> eventStyle = new List<stMarketEventStyle>();

	/// <summary>
	/// Items whose sell start is on or after this threshold count as limited-time items.
	/// </summary>
	private static DateTime limitLine = new DateTime(1989, 1, 1, 0, 0, 0, 0);

	public eMarketEventStyle GetEventStyle(stStoreInfo storeinfo)
	{
		List<eMarketEventStyle> list = new List<eMarketEventStyle>();
		for (int i = 0; i < eventStyle.Count; i++)
		{
			if (eventStyle[i].objMark != null)
			{
				list.Add(eventStyle[i].evtStyle);
			}
		}
		list.Sort((eMarketEventStyle a, eMarketEventStyle b) => a.CompareTo(b));
		for (int j = 0; j < list.Count; j++)
		{
			eMarketEventStyle eMarketEventStyle = list[j];
			switch (eMarketEventStyle)
			{
			case eMarketEventStyle.Limit:
				if (storeinfo.sell_start_date >= limitLine)
				{
					return eMarketEventStyle.Limit;
				}
				break;
			case eMarketEventStyle.DisCount:
				if (storeinfo.discount_rate > 0)
				{
					return eMarketEventStyle.DisCount;
				}
				break;
			case eMarketEventStyle.Bonus:
				if (storeinfo.add_gold > 0 || storeinfo.add_jewel > 0)
				{
					return eMarketEventStyle.Bonus;
				}
				break;
			}
		}
		return eMarketEventStyle.None;
	}

	public void SetEventMark(stStoreInfo storeinfo, eMarketEventStyle style)
	{
		string displayStr = null;
		if (style == eMarketEventStyle.Limit)
		{
			displayStr = MarketBuyEventUI.GetLimitDayCount(storeinfo) + "일";
		}
		else if (style == eMarketEventStyle.Bonus)
		{
			// The jewel bonus takes precedence: with add_jewel 0 and add_gold 500 the label reads
			// "+500". Styles other than Limit and Bonus leave the text null.
			displayStr = "+" + ((storeinfo.add_jewel != 0) ? storeinfo.add_jewel : ((storeinfo.add_gold != 0) ? storeinfo.add_gold : 0));
		}
		for (int i = 0; i < eventStyle.Count; i++)
		{
			// Every configured mark is switched on or off, so marks from an earlier item do not
			// stay visible when the same controller is reused.
			bool flag = eventStyle[i].evtStyle == style;
			if (eventStyle[i].objMark != null)
			{
				eventStyle[i].objMark.SetActive(flag);
			}
			if (flag && eventStyle[i].uiText != null)
			{
				eventStyle[i].uiText.text = displayStr;
			}
		}
	}
}
