using System;
using Protocol;
using UnityEngine;

/// <summary>
/// Base of the event panels of a shop item (limit, discount price, bonus, percent up). evtStyle is
/// the panel's event; the panel's mark shows while the store entry carries that event.
/// </summary>
public class BuyEventBaseUI : MonoBehaviour
{
	// Sell start dates before this line mean the entry has no sale period.
	private static readonly DateTime LimitLine = new DateTime(1989, 1, 1);

	public eMarketEventStyle evtStyle = eMarketEventStyle.None;
	public GameObject objEventMark;

	[HideInInspector]
	public bool isActive;

	public virtual void Init()
	{
		isActive = false;
		if (objEventMark != null)
		{
			objEventMark.SetActive(false);
		}
	}

	public virtual void SetEvent(stStoreInfo storeinfo)
	{
		SetEventMark(storeinfo);
	}

	protected virtual void SetEventMark(stStoreInfo storeinfo)
	{
		isActive = IsActiveEvent(storeinfo, evtStyle);
		if (objEventMark != null)
		{
			objEventMark.SetActive(isActive);
		}
	}

	/// <summary>
	/// The same tests as MarketBuyEventUI's marks: a sale period, a discount rate, bonus money.
	/// No store field carries the percent-up event.
	/// </summary>
	public bool IsActiveEvent(stStoreInfo storeinfo, eMarketEventStyle style)
	{
		switch (style)
		{
			case eMarketEventStyle.Limit:
				return storeinfo.sell_start_date >= LimitLine;
			case eMarketEventStyle.DisCount:
				return storeinfo.discount_rate > 0;
			case eMarketEventStyle.Bonus:
				return storeinfo.add_gold > 0 || storeinfo.add_jewel > 0;
			default:
				return false;
		}
	}
}
