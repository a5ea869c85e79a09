/*
 * Serializable dispatch table row of map display data, time cost, experience and extra-reward
 * values, with no behaviour.
 */
using System;

[Serializable]
public class dfSendTroopInfo : dfFactoryItemBase
{
	public string	strMapName;
	public int		iMapNameLanguageTable;
	public int		iDescriptionLanguageTable;
	public string	strMapImage;
	public int		iTimeCost;
	public int		iCharacterExp;
	public int		iGunExp;
	public int		iAddReward;
	public int		iAddReward_count;
}
