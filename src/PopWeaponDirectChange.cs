/*
 * Shows a chosen weapon beside the two weapons the master lobby player has equipped, and lets the
 * user put the chosen weapon into slot A or slot B. EnterPopUp runs Init, which looks up the
 * weapon specs and fills the WeaponSlotData widget groups. The specs and item code that Init
 * stores are what the button handlers read later. Each handler checks weapon types and writes the
 * new equip data before saving. If the save reports failure, the handler puts the previous values
 * back.
 */
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using System;
using Assets.Scripts.Cores;
using UnityEngine;

public class PopWeaponDirectChange : PopUpPage
{
	private long weaponIsn;

	private string weaponCode;

	/// <summary>
	/// Widgets for the weapon being placed, filled by MatchingInfoSelectWeapon.
	/// </summary>
	public PopWeaponDirectChange.WeaponSlotData SelectWeaponSlot;

	/// <summary>
	/// Widgets for the equipped weapons: index 0 shows slot A and index 1 shows slot B, so the
	/// array needs at least two entries.
	/// </summary>
	public PopWeaponDirectChange.WeaponSlotData[] EquipWeaponSlot;

	/// <summary>
	/// Specs cached by Init. The button handlers compare their weapon types, so Init has to run
	/// before either button is used.
	/// </summary>
	private WeaponSpec weaponSelect;

	private WeaponSpec weaponSlotA;

	private WeaponSpec weaponSlotB;

	private UserSlotType GetWeaponSlotMaster()
	{
		return LobbyUI.instance.GetWeaponSlotMaster();
	}

	private void Awake()
	{
		this.bPopUpOpen = true;
	}

	public override void EnterPopUp()
	{
		this.Init();
	}

	public override void ClosePopUp()
	{
		base.ClosePopUp();
	}

	/// <summary>
	/// Reads the weapon to place from LobbyUI.iViewWeaponIsn and the current equipment from the
	/// master lobby player's a_isn and b_isn, passing 0 as the second argument to GetWeaponSpec
	/// each time.
	/// </summary>
	private void Init()
	{
		LobbyPlayer lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);
		this.weaponIsn = LobbyUI.instance.iViewWeaponIsn;
		this.weaponSelect = Core.Presenter.Get<SFManager>().GetWeaponSpec(this.weaponIsn, 0);
		this.MatchingInfoSelectWeapon(this.weaponSelect);
		this.weaponCode = this.weaponSelect.itemcode;
		this.weaponSlotA = Core.Presenter.Get<SFManager>().GetWeaponSpec((long)lobbyPlayer.EquipData.a_isn, 0);
		this.MatchingInfoEquipWeapon(this.weaponSlotA, 0);
		this.weaponSlotB = Core.Presenter.Get<SFManager>().GetWeaponSpec((long)lobbyPlayer.EquipData.b_isn, 0);
		this.MatchingInfoEquipWeapon(this.weaponSlotB, 1);
	}

	/// <summary>
	/// Copies one spec into the selected-weapon widgets. uiClass, uiClassName, uiExpGage and
	/// uiExpTxt are checked for null and may be left unassigned, while the other widgets are used
	/// without a check.
	/// </summary>
	private void MatchingInfoSelectWeapon(WeaponSpec spec)
	{
		this.SelectWeaponSlot.uiName.text = spec.weaponName;
		this.SelectWeaponSlot.uiLevel.text = spec.weaponLevel;
		// The sprite name is the spec's image name with "_m" appended.
		this.SelectWeaponSlot.uiWeaponImage.spriteName = spec.weaponImage + "_m";
		if (this.SelectWeaponSlot.uiClass != null)
		{
			this.SelectWeaponSlot.uiClass.spriteName = UIUtil.GetWeaponTypeIconName(spec.itemcode);
		}
		if (this.SelectWeaponSlot.uiClassName != null)
		{
			this.SelectWeaponSlot.uiClassName.text = UIUtil.GetWeaponTypeToString(spec.itemcode);
		}
		this.SelectWeaponSlot.uiSkillImage.spriteName = spec.skillIamge;
		if (this.SelectWeaponSlot.uiExpGage != null)
		{
			this.SelectWeaponSlot.uiExpGage.gameObject.SetActive(true);
		}
		if (this.SelectWeaponSlot.uiExpTxt != null)
		{
			this.SelectWeaponSlot.uiExpTxt.gameObject.SetActive(true);
		}
		// The stored experience is turned into a percentage through the Gun1Grade table; for a
		// result of 45 the gauge gets 0.45 and the label reads "45%".
		int exp = Convert.ToInt32(spec.weaponExp);
		exp = Core.Presenter.Get<SFManager>().GetExpPercentFromExp(EExpType.Gun1Grade, exp);
		if (this.SelectWeaponSlot.uiExpGage != null)
		{
			this.SelectWeaponSlot.uiExpGage.value = (float)exp * 0.01f;
		}
		if (this.SelectWeaponSlot.uiExpTxt != null)
		{
			this.SelectWeaponSlot.uiExpTxt.text = exp.ToString() + "%";
		}
		// The remaining-time label is always hidden here.
		this.SelectWeaponSlot.uiRemainTime.gameObject.SetActive(false);
	}

	/// <summary>
	/// Same filling as MatchingInfoSelectWeapon, but for EquipWeaponSlot[index].
	/// </summary>
	private void MatchingInfoEquipWeapon(WeaponSpec spec, int index)
	{
		this.EquipWeaponSlot[index].uiName.text = spec.weaponName;
		this.EquipWeaponSlot[index].uiLevel.text = spec.weaponLevel;
		this.EquipWeaponSlot[index].uiWeaponImage.spriteName = spec.weaponImage + "_m";
		if (this.EquipWeaponSlot[index].uiClass != null)
		{
			this.EquipWeaponSlot[index].uiClass.spriteName = UIUtil.GetWeaponTypeIconName(spec.itemcode);
		}
		if (this.EquipWeaponSlot[index].uiClassName != null)
		{
			this.EquipWeaponSlot[index].uiClassName.text = UIUtil.GetWeaponTypeToString(spec.itemcode);
		}
		this.EquipWeaponSlot[index].uiSkillImage.spriteName = spec.skillIamge;
		if (this.EquipWeaponSlot[index].uiExpGage != null)
		{
			this.EquipWeaponSlot[index].uiExpGage.gameObject.SetActive(true);
		}
		if (this.EquipWeaponSlot[index].uiExpTxt != null)
		{
			this.EquipWeaponSlot[index].uiExpTxt.gameObject.SetActive(true);
		}
		int exp = Convert.ToInt32(spec.weaponExp);
		exp = Core.Presenter.Get<SFManager>().GetExpPercentFromExp(EExpType.Gun1Grade, exp);
		if (this.EquipWeaponSlot[index].uiExpGage != null)
		{
			this.EquipWeaponSlot[index].uiExpGage.value = (float)exp * 0.01f;
		}
		if (this.EquipWeaponSlot[index].uiExpTxt != null)
		{
			this.EquipWeaponSlot[index].uiExpTxt.text = exp.ToString() + "%";
		}
		this.EquipWeaponSlot[index].uiRemainTime.gameObject.SetActive(false);
	}

	/// <summary>
	/// Places the selected weapon in slot A, and refuses with message 7076 when the selected weapon
	/// has the same type as the weapon in slot B.
	/// </summary>
	public void ChangeWeaponSlotABtnClick()
	{
		if (!this.CanChangeWeaponType(this.weaponSelect, this.weaponSlotB))
		{
			GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7076));
			return;
		}
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_AlphaStop);
		// Equip data is changed before the save is sent, and the old slot A values are kept so the
		// callback can put them back.
		LobbyPlayer lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);
		var prevItemcodeA = lobbyPlayer.EquipData.a_itemcode;
		var prevIsnA = lobbyPlayer.EquipData.a_isn;
		lobbyPlayer.EquipData.a_itemcode = this.weaponCode;
		lobbyPlayer.EquipData.a_isn = this.weaponIsn;
		// The callback closes two pop-ups, the blocking overlay and this page. On success it shows
		// the result message; otherwise it restores the previous slot A equip data.
		base.StartCoroutine(LobbyUI.instance.SaveEquipInfo(UserSlotType.Master, delegate(bool bSuccess)
		{
			GlobalUI.instance.PopUpClose();
			GlobalUI.instance.PopUpClose();
			if (!bSuccess)
			{
				lobbyPlayer.EquipData.a_itemcode = prevItemcodeA;
				lobbyPlayer.EquipData.a_isn = prevIsnA;
				LobbyUI.instance.GetLobbyCharacter.AttachWeapon(lobbyPlayer.EquipData.a_itemcode);
				return;
			}
			GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(151));
		}));
		// The lobby character shows the new slot A weapon at once, before the save result arrives;
		// on failure the callback re-attaches the previous one.
		LobbyUI.instance.GetLobbyCharacter.AttachWeapon(lobbyPlayer.EquipData.a_itemcode);
	}

	/// <summary>
	/// Mirror of ChangeWeaponSlotABtnClick for slot B, checked against slot A's type; on failure
	/// the callback restores the previous slot B equip data.
	/// </summary>
	public void ChangeWeaponSlotBBtnClick()
	{
		if (!this.CanChangeWeaponType(this.weaponSelect, this.weaponSlotA))
		{
			GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7076));
			return;
		}
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_AlphaStop);
		LobbyPlayer lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);
		var prevItemcodeB = lobbyPlayer.EquipData.b_itemcode;
		var prevIsnB = lobbyPlayer.EquipData.b_isn;
		lobbyPlayer.EquipData.b_itemcode = this.weaponCode;
		lobbyPlayer.EquipData.b_isn = this.weaponIsn;
		// The callback closes the overlay and this page, then shows message 151 on success.
		base.StartCoroutine(LobbyUI.instance.SaveEquipInfo(UserSlotType.Master, delegate(bool bSuccess)
		{
			GlobalUI.instance.PopUpClose();
			GlobalUI.instance.PopUpClose();
			if (!bSuccess)
			{
				lobbyPlayer.EquipData.b_itemcode = prevItemcodeB;
				lobbyPlayer.EquipData.b_isn = prevIsnB;
				return;
			}
			GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(151));
		}));
	}

	/// <summary>
	/// True only when the selected weapon's eType differs from compareSpec's, so the changed slot
	/// and the other slot hold different weapon types.
	/// </summary>
	private bool CanChangeWeaponType(WeaponSpec selectSpec, WeaponSpec compareSpec)
	{
		return this.weaponSelect.weaponInfo.Status.eType != compareSpec.weaponInfo.Status.eType;
	}

	/// <summary>
	/// Serializable so each group of widgets can be assigned in the Unity inspector.
	/// </summary>
	[Serializable]
	public class WeaponSlotData
	{
		public UISprite uiClass;

		public UILabel uiClassName;

		public UILabel uiName;

		public UISprite uiWeaponImage;

		public UILabel uiLevel;

		public UISprite uiSkillImage;

		public UISlider uiExpGage;

		public UILabel uiExpTxt;

		public UILabel uiRemainTime;
	}
}
