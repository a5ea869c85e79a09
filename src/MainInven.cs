using Assets.Scripts.Cores;
using Assets.Scripts.User;
using UnityEngine;

/// <summary>
/// The inventory page (ELobbyPage.Inventory): the chosen character's profile and its two weapon
/// slots. Picking a slot makes it the lobby's weapon slot and opens the weapon page for it; the
/// character button opens the character page. SeletedWeaponIsn is the weapon picked in a weapon
/// list, the one the weapon detail view (LobbyUI.iViewWeaponIsn) compares with the equipped one.
/// </summary>
public class MainInven : LobbyPage
{
	public static MainInven instance;

	public ProfileSlotInfo profileSlot;
	public WeaponSlotInfo[] weaponSlot;

	public long SeletedWeaponIsn
	{
		get { return LobbyUI.instance.iViewWeaponIsn; }
		set { LobbyUI.instance.iViewWeaponIsn = value; }
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public override void EnterPage()
	{
		base.EnterPage();
		LobbyPlayer player = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(LobbyUI.instance.GetWeaponSlotMaster());
		SeletedWeaponIsn = player != null ? player.GetEquippedWeaponISN(LobbyUI.instance.EWeaponSlot) : 0;
		UpdatePage();
	}

	public override void UpdatePage()
	{
		if (profileSlot != null)
		{
			profileSlot.SetProfileSlotInformation(EUIProfileSlot.None);
		}
		for (int i = 0; weaponSlot != null && i < weaponSlot.Length; ++i)
		{
			weaponSlot[i].SetWeaponSlotInfomation();
		}
	}

	public void OnClick_WeaponSlot(int slot)
	{
		LobbyUI.instance.EWeaponSlot = (EUIWeaponSlot)slot;
		LobbyUI.instance.ChangeQueuePage(ELobbyPage.MainWeaponInven, 0);
	}

	public void OnClick_Character()
	{
		LobbyUI.instance.ChangeQueuePage(ELobbyPage.MainCharacterInven, 0);
	}
}
