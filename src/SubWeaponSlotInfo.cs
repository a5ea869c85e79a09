/*
 * Fills a weapon and skill info panel for the player in the slot that LobbyUI reports. It resolves
 * the lobby player, reads the SlotA weapon spec from SFManager and the character's first skill
 * from GameFactory, then sets the sprites, labels and button visibility. When no player is found,
 * SetEmpty blanks the panel instead. The stored weaponSpec is what the detail button sends later,
 * so a fill with a player must happen before that button is used.
 */
using UnityEngine;

using Assets.Scripts.Cores;
using Assets.Scripts.User;

public class SubWeaponSlotInfo : MonoBehaviour
{
	/// <summary>
	/// Spec from the latest fill that found a player; the detail button reads its isn.
	/// </summary>
	private WeaponSpec weaponSpec;

	public UISprite uiWeaponImage;
	public UISprite uiWeaponChapter;
	public UISprite uiWeaponClass;

	public UILabel uiWeaponName;
	public UILabel uiWeaponLevel;
	public UILabel uiWeaponDamage;

	public UISprite uiWeaponSkillImage;
	public UILabel uiSkillName;
	public UILabel uiSkillLevel;
	public UISprite uiSkillImage;
	public UILabel uiSkillDesc;

	public GameObject[] objWeaponGrade;
	
	public GameObject objUpgrade;
	public GameObject objEvolution;

	public GameObject objPartUp;
	public GameObject objChange;

	private UserSlotType GetWeaponSlotMaster()
	{
		return LobbyUI.instance.GetWeaponSlotMaster();
	}

	public void SetSubWeaponSlotInfomation()
	{
		// A None slot leaves the panel as it was, neither filled nor cleared.
		if(GetWeaponSlotMaster() == UserSlotType.None)
			return;

		LobbyPlayer player = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());
		if(player == null)
		{
			SetEmpty();
			return;
		}

		weaponSpec = Core.Presenter.Get<SFManager>().GetWeaponSpec(player.GetEquippedWeaponISN(EUIWeaponSlot.SlotA), 0);

		if(uiWeaponImage != null)
			uiWeaponImage.spriteName = weaponSpec.weaponImage + "_m";

		if(uiWeaponChapter != null)
			uiWeaponChapter.spriteName = "Chapter_" + weaponSpec.weaponChapter;

		if(uiWeaponClass != null)
			uiWeaponClass.spriteName = "GunClassICON_C_0" + weaponSpec.weaponGrade.ToString();

		if(uiWeaponName != null)
			uiWeaponName.text = weaponSpec.weaponName;

		if(uiWeaponLevel != null)
			uiWeaponLevel.text =  weaponSpec.weaponLevel;

		if(uiWeaponDamage != null)
			uiWeaponDamage.text = Core.Presenter.Get<SFManager>().GetUserTotalPoint(GetWeaponSlotMaster(), EPointType.Weapon, EUIWeaponSlot.SlotA).ToString();

		// When the loop ends, only the entry at weaponGrade is active, so the grade must be a
		// valid index into this array.
		if(objWeaponGrade.Length > 0)
		{
			for(int i = 0; i < objWeaponGrade.Length; i++)
			{
				objWeaponGrade[i].SetActive(false);
				objWeaponGrade[weaponSpec.weaponGrade].SetActive(true);
			}
		}

		if(uiWeaponSkillImage != null)
			uiWeaponSkillImage.spriteName = weaponSpec.skillIamge;

		{
			CharacterInven charInvenData = player.CharacterInvenData;

			// Converts the character's item code into the factory index of its character info.
			int factoryIndex = SFManager.GetFactoryIndexFromItemCode(charInvenData.itemcode);
			dfCharacterInfo charInfoItem = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(factoryIndex);

			// Only the first skill in the list is shown, and the skill sprite uses this index as
			// its name.
			int skillIndex = charInfoItem.SkillIndices[0];
			dfSkillInfo _skillInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSkillInfo>(skillIndex);

			// A missing skill blanks only the skill fields; the weapon fields stay filled.
			if(_skillInfo == null)
			{
				if(uiSkillName != null)
					uiSkillName.text = string.Empty;
				if(uiSkillImage != null)
					uiSkillImage.spriteName = string.Empty;
				if(uiSkillDesc != null)
					uiSkillDesc.text = string.Empty;
			}
			else
			{
				if(uiSkillName != null)
					uiSkillName.text = _skillInfo.strRepresentName;
				if(uiSkillImage != null)
					uiSkillImage.spriteName = skillIndex.ToString();
				if(uiSkillDesc != null)
					uiSkillDesc.text = _skillInfo.strDescription;
			}
		}

		// At max level the evolution button replaces the upgrade button.
		if(weaponSpec.maxLevel)
		{
			if(objEvolution != null)
				objEvolution.SetActive(true);
			
			if(objUpgrade != null)
				objUpgrade.SetActive(false);
		}
		else
		{
			if(objEvolution != null)
				objEvolution.SetActive(false);
			
			if(objUpgrade != null)
				objUpgrade.SetActive(true);
		}

		// These two buttons are shown for every filled panel, while SetEmpty hides them.
		objPartUp.SetActive(true);
		objChange.SetActive(true);
	}

	private void SetEmpty()
	{
		if(uiWeaponImage != null)
			uiWeaponImage.spriteName = string.Empty;
		
		if(uiWeaponChapter != null)
			uiWeaponChapter.spriteName = string.Empty;
		
		if(uiWeaponClass != null)
			uiWeaponClass.spriteName = string.Empty;
		
		if(uiWeaponName != null)
			uiWeaponName.text = string.Empty;
		
		if(uiWeaponLevel != null)
			uiWeaponLevel.text = string.Empty;
		
		if(uiWeaponDamage != null)
			uiWeaponDamage.text = string.Empty;
		
		if(objWeaponGrade.Length > 0)
		{
			for(int i = 0; i < objWeaponGrade.Length; i++)
			{
				objWeaponGrade[i].SetActive(false);
			}
			// An empty panel still shows the first grade marker.
			objWeaponGrade[0].SetActive(true);
		}
		
		if(uiWeaponSkillImage != null)
			uiWeaponSkillImage.spriteName = string.Empty;
		
		if(uiSkillName != null)
			uiSkillName.text = string.Empty;
		
		if(uiSkillImage != null)
			uiSkillImage.spriteName = string.Empty;
		
		if(uiSkillDesc != null)
			uiSkillDesc.text = string.Empty;

		objEvolution.SetActive(false);
		objUpgrade.SetActive(false);
		
		objPartUp.SetActive(false);
		objChange.SetActive(false);

	}

	public void WeaponDetailViewBtnClick()
	{
		// Sets the weapon isn and the view place and type values on LobbyUI before opening the
		// detail popup.
		LobbyUI.instance.iViewWeaponIsn = weaponSpec.isn;
		LobbyUI.instance.iPlaceView = 2;
		LobbyUI.instance.iPlaceType = 0;
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_WeaponDetailView);
	}
}
