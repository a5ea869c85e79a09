using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;

/// <summary>
/// The in-match scoreboard: one ScoreInfoItem row per player of the battle room, by KDA
/// ranking (grouped by team in team play). Rows are refilled only while it is shown.
/// </summary>
public class UIWnd_ScoreBoardWnd : UIWndBase
{
	public ScoreInfoItem[] uiRows;

	public override void Initialize()
	{
		base.Initialize();
		for (int i = 0; i < uiRows.Length; ++i)
			uiRows[i].Init();
		SetVisible(false);
	}

	public void RefreshUI()
	{
		if (IsVisible() == false)
			return;

		BattleRoom battleRoom = Core.Singleton.Get<GameRegistry>().BattleRoom;
		List<Player> players = new List<Player>();
		if (battleRoom != null)
		{
			battleRoom.SortPlayerByKDA();
			IEnumerable<Player> ordered = battleRoom.Players.Where(player => player != null).OrderBy(player => player.GameResultRanking);
			if (Util.IsTeamPlay())
				ordered = ordered.OrderBy(player => player.TeamID);
			players = ordered.ToList();
		}

		for (int i = 0; i < uiRows.Length; ++i)
		{
			if (i < players.Count)
				uiRows[i].SetItem(players[i]);
			else
				uiRows[i].uiBasicInfo.mainGO.SetActive(false);
		}
	}
}
