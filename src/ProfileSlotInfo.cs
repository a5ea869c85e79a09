/*
 * Fills the profile panel from the lobby player of the slot that LobbyUI.GetWeaponSlotMaster
 * returns: the character's icon, name, level worked out from its experience, and the weapon,
 * character and total points SFManager sums for that slot. With no lobby player for the slot, the
 * panel hides itself.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;

/// <summary>
/// The profile panel of the character inventory (MainCharacterInven): the character of the slot
/// the lobby has chosen, its level and its attack and defence points.
/// </summary>
public class ProfileSlotInfo : MonoBehaviour
{
	public UISprite uiCharIcon;
	public UILabel uiCharName;
	public UILabel uiCharLevel;
	public UILabel uiWeaponPoint;
	public UILabel uiCharacterPoint;
	public UILabel uiTotalPoint;

	public void SetProfileSlotInformation(EUIProfileSlot slot)
	{
		UserSlotType owner = LobbyUI.instance.GetWeaponSlotMaster();
		LobbyPlayer player = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(owner);
		// Hiding the panel keeps labels from an earlier call out of view.
		if (player == null)
		{
			gameObject.SetActive(false);
			return;
		}
		// A previous call without a player may have hidden the panel.
		gameObject.SetActive(true);
		SFManager sf = Core.Presenter.Get<SFManager>();
		CharacterInven character = player.CharacterInvenData;
		dfItemInfo info = Core.Presenter.Get<GameFactory>().GetItemInfo(character.itemcode);
		uiCharIcon.spriteName = UIUtil.GetCharIcon(character.itemcode);
		uiCharName.text = info != null ? info.strRepresentName : string.Empty;
		uiCharLevel.text = sf.GetLevelFromExp(EExpType.Character1, character.exp).ToString();
		uiWeaponPoint.text = sf.GetUserTotalPoint(owner, EPointType.Weapon).ToString();
		uiCharacterPoint.text = sf.GetUserTotalPoint(owner, EPointType.Character).ToString();
		uiTotalPoint.text = sf.GetUserTotalPoint(owner, EPointType.All).ToString();
	}
}
