using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;

/// <summary>
/// The match result: win or lose with the exp and gold rewarded (from the game-result answer),
/// and a ScoreInfoItem row per player by final ranking, filled when the window is shown.
/// </summary>
public class UIWnd_ResultWnd : UIWndBase
{
	public GameObject objWin;
	public GameObject objLose;
	public UILabel uiExp;
	public UILabel uiGold;
	public ScoreInfoItem[] uiRows;

	public override void Initialize()
	{
		base.Initialize();
		for (int i = 0; i < uiRows.Length; ++i)
			uiRows[i].Init();
		SetVisible(false);
	}

	public override void SetVisible(bool bShow)
	{
		base.SetVisible(bShow);
		if (bShow)
			RefreshRows();
	}

	public void UpdateResultPage(GameRewardData data)
	{
		objWin.SetActive(data.isWin);
		objLose.SetActive(!data.isWin);
		uiExp.text = data.exp.ToString();
		uiGold.text = data.gold.ToString();
	}

	void RefreshRows()
	{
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
