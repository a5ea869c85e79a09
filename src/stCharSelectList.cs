using System.Collections.Generic;

/// <summary>
/// The characters (by isn) a character list shows, and what a click on one does.
/// </summary>
public class stCharSelectList
{
	public int clickType;
	public List<long> isnlist;

	public stCharSelectList(int _clickType, List<long> _isnlist)
	{
		clickType = _clickType;
		isnlist = _isnlist;
	}
}
