/*
 * Shows a count as a row of image-font digit sprites, or clears them and hides the board.
 */
using UnityEngine;
using Assets.Scripts.Utility;
using Assets.Scripts.Cores;

public class MsgBoard : MonoBehaviour 
{
	public UISprite[] uiCount;

	public void SetMsgBoard(bool active, int cnt)
	{
		SFManager sfManager = Core.Presenter.Get<SFManager>();

		if (active)
		{
			for (int i = 0; i < uiCount.Length; i++)
			{
				// Sprite i gets the Timer-size image-font name for UIUtil.DivideNumber(i, cnt).
				uiCount[i].spriteName = sfManager.GetImageFontString(UIUtil.DivideNumber(i, cnt), EImageFontSize.Timer);
			}
		}
		else
		{
			for (int i = 0; i < uiCount.Length; i++)
			{
				uiCount[i].spriteName = string.Empty;
			}
		}

		gameObject.SetActive(active);
	}
}
