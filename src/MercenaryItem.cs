/*
 * Shows one mercenary character in a lobby list, keyed by its item serial number. SetItem fills
 * the entry's sprite and labels from the lobby player and factory tables, then marks it as
 * equipped if either mercenary slot holds it. The click handlers either pass the choice to the
 * character-change popup, or put the item in the first mercenary slot and save it.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using UnityEngine;
using Assets.Scripts.User;

public class MercenaryItem : MonoBehaviour
{
	/// <summary>
	/// Set by SetItem and read by UpdateItemEnable and both click handlers, so SetItem must run
	/// before any of them.
	/// </summary>
	private long itemIsn;
	public UISprite uiImage;
	public UILabel uiName;
	public UILabel uiDate;
	public UILabel uiLevel;
	public UILabel uiBP;
	public UILabel uiBtnText;
	public GameObject objBtnOff;
	public UIButton uiBtn;
	public GameObject objDisable;
	public GameObject objEquip;
	public GameObject objSelect;
	public UIToggle uiToggle;
	public UILabel uiDesc;

	private UserSlotType GetWeaponSlotMaster()
	{
		return LobbyUI.instance.GetWeaponSlotMaster();
	}

	public void SetItem(long isn)
	{
		itemIsn = isn;
		LobbyPlayer lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(isn);
		int factoryIndexFromItemCode = SFManager.GetFactoryIndexFromItemCode(lobbyPlayer.GetCharacterItemCode());
		dfCharacterInfo factoryItem = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(factoryIndexFromItemCode);
		if (factoryItem == null)
		{
			Debug.LogWarning("Characterinfo is null : SetItem() + factoryindex");
			return;
		}
		int playerEXP = lobbyPlayer.PlayerEXP;
		int levelFromExp = Core.Presenter.Get<SFManager>().GetLevelFromExp(EExpType.User, playerEXP);
		// The sprite name ends in the factory index, so index 12 gives C_Slot_12.
		uiImage.spriteName = "C_Slot_" + factoryIndexFromItemCode;
		uiName.text = factoryItem.strCharacterName;
		dfItemInfo factoryItem2 = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(factoryIndexFromItemCode);
		if (uiLevel != null)
		{
			uiLevel.text = levelFromExp.ToString();
		}
		if (uiDesc != null)
		{
			uiDesc.text = factoryItem2.strDescription;
		}
		if (uiBP != null)
		{
			// Defense points are always computed for the first mercenary slot, wherever the
			// character is equipped.
			uiBP.text = Core.Presenter.Get<SFManager>().GetCharacterDefPoint(lobbyPlayer, factoryIndexFromItemCode, UserSlotType.Mercenary1, 0).ToString();
		}
		// Both markers are cleared first, and the UpdateItemEnable calls below may turn the equip
		// marker back on.
		if (objEquip != null)
		{
			objEquip.SetActive(false);
		}
		if (objSelect != null)
		{
			objSelect.SetActive(false);
		}
		UpdateItemEnable(UserSlotType.Mercenary1);
		UpdateItemEnable(UserSlotType.Mercenary2);
	}

	public void UpdateItemEnable(UserSlotType type)
	{
		LobbyPlayer lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(type);
		if (lobbyPlayer == null)
		{
			return;
		}
		// Returns early when the slot is empty or holds another item; otherwise the entry is
		// locked and shown as equipped.
		if (!lobbyPlayer.IsEquip(itemIsn))
		{
			return;
		}
		if (uiBtn != null)
		{
			uiBtn.enabled = false;
		}
		if (uiToggle != null)
		{
			uiToggle.enabled = false;
		}
		if (objEquip != null)
		{
			objEquip.SetActive(true);
		}
	}

	public void SelectMercenaryBtnClick()
	{
		MainCharacterInven.instance.iSelectedMercenaryIsn = itemIsn;
		LobbyPlayer lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());
		if (lobbyPlayer != null)
		{
			GlobalUI.instance.PopUpClick(EPopUpMenu.POP_CharacterChange);
		}
	}

	public void ChangeMercenaryBtnClick()
	{
		// This popup stays open until the save callback closes it, whether or not the save
		// succeeds.
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Stop);
		Core.Singleton.Get<GameRegistry>().SetLobbyPlayerNewIsn(UserSlotType.Mercenary1, itemIsn);
		StartCoroutine(LobbyUI.instance.SaveEquipInfo(UserSlotType.Mercenary1,
		delegate (bool bSuccess)
		{
			LobbyUI.instance.UpdateLobbyCharacter();
			MainInven.instance.UpdatePage();
			GlobalUI.instance.PopUpClose();
			if (bSuccess)
			{
				GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7139));
			}
		}));
	}
}
