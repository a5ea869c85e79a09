using UnityEngine;

/// <summary>
/// The end-of-match banner: one of win, lose and draw.
/// </summary>
public class UIWnd_GameOver : UIWndBase
{
	public GameObject objWin;
	public GameObject objLose;
	public GameObject objDraw;

	public override void Initialize()
	{
		base.Initialize();
		SetVisible(false);
	}

	public void ShowGameOver(eResult result)
	{
		objWin.SetActive(result == eResult.Win);
		objLose.SetActive(result == eResult.Lose);
		objDraw.SetActive(result == eResult.Draw);
		SetVisible(true);
	}
}
