using System;
using System.Collections.Generic;

/// <summary>
/// One bonus the player enjoys now: an event hot time or a boost item, with its period and the
/// extra gold, experience and item drops it gives in percent. SetDesc writes the line the lobby
/// shows for it.
/// </summary>
public class stBuffData
{
	public EHotTimeType eType;
	public DateTime st_date;
	public DateTime end_date;
	public int goldBuff;
	public int expBuff;
	public int itemBuff;
	public string desc = string.Empty;

	public stBuffData(EHotTimeType type)
	{
		eType = type;
	}

	public stBuffData(EHotTimeType type, DateTime startDate, DateTime endDate, int gold, int exp, int item)
	{
		eType = type;
		st_date = startDate;
		end_date = endDate;
		goldBuff = gold;
		expBuff = exp;
		itemBuff = item;
		SetDesc();
	}

	public void SetDesc()
	{
		List<string> parts = new List<string>();
		if (goldBuff > 0)
			parts.Add("Gold +" + goldBuff + "%");
		if (expBuff > 0)
			parts.Add("EXP +" + expBuff + "%");
		if (itemBuff > 0)
			parts.Add("Items +" + itemBuff + "%");
		desc = string.Join(", ", parts);
	}
}
