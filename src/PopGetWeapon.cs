/*
 * Popup that shows a newly obtained weapon, using the item code and star count the lobby stores.
 * Both EnterPopUp overloads fill the widgets after the base setup runs. ClosePopUp clears the
 * lobby's bIsFxInterrupt flag and then runs ActionFunc once.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using UnityEngine;

/// <summary>
/// Shows a weapon just obtained (LobbyUI.strNewItemcCode at iNewWeaponGunStar stars). Closing it
/// lets a paused reward effect go on and runs the opener's callback.
/// </summary>
public class PopGetWeapon : PopUpPage
{
	public UISprite uiWeaponImage;
	public UISprite uiWeaponClass;
	public UILabel uiWeaponName;
	public UISprite uiGrade;
	public GameObject[] objStar;

	public override void EnterPopUp()
	{
		base.EnterPopUp();
		Show();
	}

	public override void EnterPopUp(ProcessAction Func)
	{
		base.EnterPopUp(Func);
		Show();
	}

	public override void ClosePopUp()
	{
		base.ClosePopUp();
		LobbyUI.instance.bIsFxInterrupt = false;
		if (ActionFunc != null)
		{
			// The callback is cleared before it runs, so a close started from inside it cannot run
			// it a second time.
			ProcessAction action = ActionFunc;
			ActionFunc = null;
			action();
		}
	}

	public void OnClick_Close()
	{
		GlobalUI.instance.PopUpClose(EPopUpMenu.POP_GetWeapon);
	}

	private void Show()
	{
		string itemCode = LobbyUI.instance.strNewItemcCode;
		int gunStar = LobbyUI.instance.iNewWeaponGunStar;
		// The item code must have a factory entry, because info is used without a null check.
		dfItemInfo info = Core.Presenter.Get<GameFactory>().GetItemInfo(itemCode);
		uiWeaponImage.spriteName = info.spriteCode;
		uiWeaponClass.spriteName = UIUtil.GetWeaponTypeIconName(itemCode);
		uiWeaponName.text = info.strRepresentName;
		uiGrade.spriteName = UIUtil.GetWeaponGradeColorString(gunStar);
		for (int i = 0; i < objStar.Length; ++i)
		{
			// Stars are shown up to gunStar. For example, 3 with five star objects turns on the
			// first three and leaves the rest off.
			objStar[i].SetActive(i < gunStar);
		}
	}
}
