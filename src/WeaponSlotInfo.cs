/*
 * Fills one panel from the master lobby player's weapon in eWeaponSlot. The spec is looked up by
 * the equipped item's ISN, and sprites, labels and toggles are then set from it. Each widget that
 * is not assigned is skipped.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.User;

/// <summary>
/// The weapon inventory panel of one of the main character's weapon slots: the weapon equipped
/// there and its gun skill. The sub characters' single weapon is shown by the base panel.
/// </summary>
public class WeaponSlotInfo : SubWeaponSlotInfo
{
	/// <summary>
	/// Chooses which of the master's equipped weapons the panel reads.
	/// </summary>
	public EUIWeaponSlot eWeaponSlot = EUIWeaponSlot.SlotA;

	public void SetWeaponSlotInfomation()
	{
		LobbyPlayer player = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);
		if (player == null)
			return;

		WeaponSpec spec = Core.Presenter.Get<SFManager>().GetWeaponSpec(player.GetEquippedWeaponISN(eWeaponSlot), 0);

		if (uiWeaponImage != null)
			uiWeaponImage.spriteName = spec.weaponImage + "_m";
		if (uiWeaponChapter != null)
			uiWeaponChapter.spriteName = "Chapter_" + spec.weaponChapter;
		if (uiWeaponClass != null)
			uiWeaponClass.spriteName = "GunClassICON_C_0" + spec.weaponGrade.ToString();
		if (uiWeaponName != null)
			uiWeaponName.text = spec.weaponName;
		if (uiWeaponLevel != null)
			uiWeaponLevel.text = spec.weaponLevel;
		if (uiWeaponDamage != null)
			uiWeaponDamage.text = Core.Presenter.Get<SFManager>().GetUserTotalPoint(UserSlotType.Master, EPointType.Weapon, eWeaponSlot).ToString();

		// Only the element at the grade index turns on, so grade 2 lights element 2 and a grade
		// past the end lights none.
		for (int i = 0; i < objWeaponGrade.Length; i++)
			objWeaponGrade[i].SetActive(i == spec.weaponGrade);

		if (uiWeaponSkillImage != null)
			uiWeaponSkillImage.spriteName = spec.skillIamge;
		if (uiSkillImage != null)
			uiSkillImage.spriteName = spec.skillIamge;
		if (uiSkillName != null)
			uiSkillName.text = spec.skillName;
		if (uiSkillLevel != null)
			uiSkillLevel.text = spec.skillLevel;
		if (uiSkillDesc != null)
			uiSkillDesc.text = spec.skillDesc;

		// Exactly one of evolution and upgrade is shown, chosen by maxLevel.
		if (objEvolution != null)
			objEvolution.SetActive(spec.maxLevel);
		if (objUpgrade != null)
			objUpgrade.SetActive(!spec.maxLevel);
		if (objPartUp != null)
			objPartUp.SetActive(true);
		if (objChange != null)
			objChange.SetActive(true);
	}
}
