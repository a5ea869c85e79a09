using UnityEngine;
using Assets.Scripts.InGame.Mode;
using Assets.Scripts.Utility;

/// <summary>
/// The demolition round's outcome for the local team, with the reason the round ended:
/// objReasons holds one object per DemolitionMode.eRoundResult value, in the enum's order.
/// </summary>
public class UIWnd_DemModeRoundResult : UIWndBase
{
	public GameObject objWin;
	public GameObject objLose;
	public GameObject[] objReasons;

	public override void Initialize()
	{
		base.Initialize();
		IsUsing = Util.IsDemolitionModePlay();
		SetVisible(false);
	}

	public void ShowRoundResult(bool bShow, bool bWin, DemolitionMode.eRoundResult result)
	{
		if (bShow)
		{
			objWin.SetActive(bWin);
			objLose.SetActive(!bWin);
			for (int i = 0; i < objReasons.Length; ++i)
				objReasons[i].SetActive(i == (int)result);
		}

		SetVisible(bShow);
	}
}
