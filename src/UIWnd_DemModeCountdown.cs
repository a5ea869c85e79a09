using UnityEngine;
using Assets.Scripts.Utility;

/// <summary>
/// The demolition mode's countdown in whole seconds; the mode feeds the time while it is shown.
/// </summary>
public class UIWnd_DemModeCountdown : UIWndBase
{
	public UILabel uiTime;

	public override void Initialize()
	{
		base.Initialize();
		IsUsing = Util.IsDemolitionModePlay();
		SetVisible(false);
	}

	public void SetTime(float time)
	{
		uiTime.text = Mathf.CeilToInt(Mathf.Max(time, 0f)).ToString();
	}
}
