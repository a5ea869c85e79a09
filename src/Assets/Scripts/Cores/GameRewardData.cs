using System.Collections.Generic;

namespace Assets.Scripts.Cores
{
	/// <summary>
	/// The end of a match as the result screen shows it: the winning team, each player's line and
	/// the gold, experience and items the web server granted.
	/// </summary>
	public class GameRewardData
	{
		public byte winTeamID;
		public bool isWin;
		public byte userCount;
		public sGameResult[] gameResult = new sGameResult[0];
		public int gold;
		public int exp;
		public List<ItemInven> rewardItems = new List<ItemInven>();
	}
}
