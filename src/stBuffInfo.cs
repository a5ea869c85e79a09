using System.Collections.Generic;

/// <summary>
/// The bonuses the player enjoys now, from event hot times and boost items.
/// </summary>
public class stBuffInfo
{
	public List<stBuffData> buffList;

	public stBuffInfo(List<stBuffData> buffs)
	{
		buffList = buffs;
	}
}
