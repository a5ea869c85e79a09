using System.Collections.Generic;
using Protocol;
using UnityEngine;

/// <summary>
/// The event panels of one shop item or supply slot: it hands the store entry to each panel and
/// shows the mark of the item's top event.
/// </summary>
public class BuyEventController : MonoBehaviour
{
	// Below every style, so a pair of supplies takes the style of the entry that has one.
	private const eMarketEventStyle NoEvent = (eMarketEventStyle)(-1);

	public BuyEventBaseUI[] events = new BuyEventBaseUI[0];
	public List<stMarketEventStyle> eventStyle = new List<stMarketEventStyle>();

	public void Init()
	{
		foreach (BuyEventBaseUI evt in events)
		{
			evt.Init();
		}
		SetEventMark(NoEvent);
	}

	public void SetEvents(stStoreInfo storeinfo)
	{
		gameObject.SetActive(storeinfo != null);
		if (storeinfo == null)
		{
			return;
		}
		foreach (BuyEventBaseUI evt in events)
		{
			evt.SetEvent(storeinfo);
		}
		SetEventMark(GetTopEventStyle());
	}

	/// <summary>
	/// The highest counted style (Limit to PctUp) among the panels whose event is on.
	/// </summary>
	public eMarketEventStyle GetTopEventStyle()
	{
		eMarketEventStyle top = NoEvent;
		foreach (BuyEventBaseUI evt in events)
		{
			if (evt.isActive && evt.evtStyle < eMarketEventStyle.Count && evt.evtStyle > top)
			{
				top = evt.evtStyle;
			}
		}
		return top;
	}

	public void SetEventMark(eMarketEventStyle style)
	{
		foreach (stMarketEventStyle mark in eventStyle)
		{
			bool show = mark.evtStyle == style;
			if (mark.objMark != null)
			{
				mark.objMark.SetActive(show);
			}
			foreach (GameObject obj in mark.objActiveObjects ?? new GameObject[0])
			{
				obj.SetActive(show);
			}
		}
	}
}
