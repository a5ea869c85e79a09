/*
 * Tier table row pairing an eRankTier with its icon, points, ranking and reset values.
 */
using UnityEngine;

using Assets.Scripts.User;

public class dfTierInfo : dfFactoryItemBase
{
	public eRankTier	eTier;
	public string		strTierIcon;
	public int			iTierPT;
	public int			iRanking;
	public int			iResetPoint;
}
