using System.Collections;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;

/// <summary>
/// Asks before taking apart the weapon of the detail view (LobbyUI.iViewWeaponIsn): disassembling
/// tells the server, loads the inventory and user info again and refreshes the lobby.
/// </summary>
public class PopWeaponDisassemble : PopUpPage
{
	public UILabel uiWeaponName;

	private long _isn;
	private string _itemCode = string.Empty;

	public override void EnterPopUp()
	{
		base.EnterPopUp();
		_isn = LobbyUI.instance.iViewWeaponIsn;
		_itemCode = Core.Singleton.Get<GameRegistry>().User.GetWeaponItemCodeFromIsn(_isn);
		uiWeaponName.text = Core.Presenter.Get<SFManager>().GetWeaponSpec(_isn, 0).weaponName;
	}

	public void OnClick_Disassemble()
	{
		SFManager sf = Core.Presenter.Get<SFManager>();
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Stop);
		sf.StartCoroutine(Disassemble(sf));
	}

	public void OnClick_Cancel()
	{
		GlobalUI.instance.PopUpClose(EPopUpMenu.POP_WeaponDisassemble);
	}

	private IEnumerator Disassemble(SFManager sf)
	{
		bool success = false;
		yield return sf.StartCoroutine(sf.WeaponDisassembleOneRoutine(_isn, _itemCode, bSuccess => success = bSuccess));
		if (success)
		{
			yield return sf.StartCoroutine(sf.UpdateUserBatchProcess(bSuccess => { }));
		}
		GlobalUI.instance.AllClosePopup();
		if (!success)
		{
			GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(147));
		}
		LobbyUI.instance.MatchingUserInfo();
		LobbyUI.instance.UpdatePage();
	}
}
