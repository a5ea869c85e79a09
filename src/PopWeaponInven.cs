/*
 * Lists the user's weapons in inventory grids next to the weapon slot picked in the lobby.
 * EnterPopUp and UpdatePopUp fill the slot views and call SetWeaponInventory, which rebuilds every
 * grid from the user's weapon data. When the lobby's weapon slot owner is not the master, only a
 * sub-slot is shown, and bInvenLockMode may restrict the tabs to the character's allowed weapon
 * type. While that lock is on, WeaponTabClick shows a message.
 */
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using System.Collections;
using Assets.Scripts.Cores;
using UnityEngine;

public class PopWeaponInven : PopUpPage
{
	/// <summary>
	/// Set by the first instance to wake; later instances leave it unchanged.
	/// </summary>
	public static PopWeaponInven instance;

	public WeaponSlotInfo[] weaponSlot;

	public UIToggle[] weaponInventoryToggle;

	/// <summary>
	/// Grid 0 lists every shown weapon; grid n+1 lists weapons whose EWeaponType has integer value
	/// n.
	/// </summary>
	public GameObject[] objWeaponInventoryGrid;

	[HideInInspector]
	public long uSelectedWeaponIsn;

	/// <summary>
	/// True while the tab choice is restricted; set in EnterPopUp and cleared by SetWeaponAllow
	/// when all types are allowed.
	/// </summary>
	private bool bInvenLockMode;

	private UserSlotType GetWeaponSlotMaster()
	{
		return LobbyUI.instance.GetWeaponSlotMaster();
	}

	private void Awake()
	{
		if (PopWeaponInven.instance == null)
		{
			PopWeaponInven.instance = this;
		}
		this.bPopUpOpen = true;
	}

	/// <summary>
	/// Selects the first tab, hides all slot views and fills them, then shows only the view at
	/// LobbyUI.instance.EWeaponSlot.
	/// </summary>
	public override void EnterPopUp()
	{
		Util.InitRadioBtnControl(this.weaponInventoryToggle, 0, false);
		for (int i = 0; i < this.weaponSlot.Length; i++)
		{
			this.weaponSlot[i].gameObject.SetActive(false);
		}
		// For a non-master owner only the current slot gets sub-slot data, and lock mode starts on
		// before SetWeaponAllow decides.
		if (this.GetWeaponSlotMaster() != UserSlotType.Master)
		{
			this.weaponSlot[(int)LobbyUI.instance.EWeaponSlot].SetSubWeaponSlotInfomation();
			this.bInvenLockMode = true;
			this.SetWeaponAllow();
		}
		else
		{
			for (int j = 0; j < this.weaponSlot.Length; j++)
			{
				this.weaponSlot[j].SetWeaponSlotInfomation();
			}
			this.bInvenLockMode = false;
		}
		this.weaponSlot[(int)LobbyUI.instance.EWeaponSlot].gameObject.SetActive(true);
		this.SetWeaponInventory();
	}

	/// <summary>
	/// Refreshes the views like EnterPopUp but leaves the tab selection and lock mode as they are.
	/// </summary>
	public void UpdatePopUp()
	{
		if (this.GetWeaponSlotMaster() != UserSlotType.Master)
		{
			this.weaponSlot[(int)LobbyUI.instance.EWeaponSlot].SetSubWeaponSlotInfomation();
		}
		else
		{
			for (int i = 0; i < this.weaponSlot.Length; i++)
			{
				this.weaponSlot[i].gameObject.SetActive(false);
				this.weaponSlot[i].SetWeaponSlotInfomation();
			}
		}
		this.weaponSlot[(int)LobbyUI.instance.EWeaponSlot].gameObject.SetActive(true);
		this.SetWeaponInventory();
	}

	public override void ClosePopUp()
	{
		base.ClosePopUp();
	}

	/// <summary>
	/// Clears cached item inventory, reloads it through SFManager.GetInvenInfo and closes the page
	/// in the callback whether or not the load succeeded.
	/// </summary>
	private IEnumerator Closing()
	{
		Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_ItemInven);
		yield return base.StartCoroutine(Core.Presenter.Get<SFManager>().GetInvenInfo(new SFManager.OnWebNetworkComplete(delegate(bool bSuccess)
		{
			base.ClosePopUp();
		})));
		yield break;
	}

	/// <summary>
	/// Reads the owner character's weaponAllow from its factory data. ALL lifts the lock, while AR,
	/// AS and AK select tabs 1, 2 and 3 and keep the lock; a null player or any other value changes
	/// nothing.
	/// </summary>
	private void SetWeaponAllow()
	{
		LobbyPlayer lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(this.GetWeaponSlotMaster());
		if (lobbyPlayer == null)
		{
			return;
		}
		int factoryIndexFromItemCode = SFManager.GetFactoryIndexFromItemCode(lobbyPlayer.CharacterInvenData.itemcode);
		dfCharacterInfo factoryItem = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(factoryIndexFromItemCode);
		switch (factoryItem.weaponAllow)
		{
		case WeaponEnumType.ALL:
			this.bInvenLockMode = false;
			break;
		case WeaponEnumType.AR:
			Util.InitRadioBtnControl(this.weaponInventoryToggle, 1, true);
			break;
		case WeaponEnumType.AS:
			Util.InitRadioBtnControl(this.weaponInventoryToggle, 2, true);
			break;
		case WeaponEnumType.AK:
			Util.InitRadioBtnControl(this.weaponInventoryToggle, 3, true);
			break;
		}
	}

	/// <summary>
	/// Empties every grid, then adds each weapon that the lobby player has not equipped and that
	/// has not expired.
	/// </summary>
	private void SetWeaponInventory()
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		LobbyPlayer lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(this.GetWeaponSlotMaster());
		for (int i = 0; i < this.objWeaponInventoryGrid.Length; i++)
		{
			this.objWeaponInventoryGrid[i].GetComponent<LobbyGrid>().DeleteAllChild();
			UIGrid component = this.objWeaponInventoryGrid[i].GetComponent<UIGrid>();
			component.transform.DetachChildren();
		}
		for (int j = 0; j < user.WeaponInvenData.Count; j++)
		{
			// Expiring items are skipped once user.nowTime reaches their enddate; items without
			// expiry are always considered.
			bool flag = Util.IsExpiryItem(user.WeaponInvenData[j].itemcode);
			if (flag)
			{
				if (user.nowTime >= user.WeaponInvenData[j].enddate)
				{
					continue;
				}
			}
			if (!lobbyPlayer.IsEquip(user.WeaponInvenData[j].isn))
			{
				EWeaponType eweaponType = SFManager.ParseWeaponType(SFManager.GetItemtypeFromItemCode(user.WeaponInvenData[j].itemcode));
				this.objWeaponInventoryGrid[0].GetComponent<LobbyGrid>().AddWeaponItem(user.WeaponInvenData[j].isn);
				// Each weapon is added twice, to the all-weapons grid and to its type grid; for
				// example, type value 0 goes to grid 1.
				this.objWeaponInventoryGrid[(int)eweaponType + 1].GetComponent<LobbyGrid>().AddWeaponItem(user.WeaponInvenData[j].isn);
			}
		}
		// After adding, each grid re-lays out its children and its parent's scroll view returns to
		// its start position.
		for (int k = 0; k < this.objWeaponInventoryGrid.Length; k++)
		{
			this.objWeaponInventoryGrid[k].GetComponent<UIGrid>().Reposition();
			this.objWeaponInventoryGrid[k].GetComponent<UIGrid>().transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
		}
	}

	/// <summary>
	/// Does nothing unless lock mode is on, in which case it shows message 152.
	/// </summary>
	public void WeaponTabClick()
	{
		if (!this.bInvenLockMode)
		{
			return;
		}
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(152));
	}
}
