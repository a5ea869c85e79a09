/*
 * Serializable rank table row of plain data fields, with no behaviour of its own.
 */
using System;

[Serializable]
public class dfRankInfo : dfFactoryItemBase
{
	public int		rankIndex;
	public int		isubIndex;
	public string	strNextRepresentName;
	public int		resetRankIndex;
	public int		resetDecreaseELO;
	public int		topLeaguePercentage;
}
