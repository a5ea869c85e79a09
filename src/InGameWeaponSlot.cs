/*
 * Fills one weapon slot of the in-game UI: a name label, a gun icon and two digit-sprite rows for
 * remaining and total ammo, plus access to its select button.
 */
using UnityEngine;
using Assets.Scripts.Utility;
using Assets.Scripts.Cores;

public class InGameWeaponSlot : MonoBehaviour
{
	[System.Serializable]
	public struct WeaponSlot
	{
		public GameObject	objSlot;
		
		// 무기 이름
		public UILabel	uiWeaponName;
		
		// 무기 이미지
		public UISprite	uiWeaponImage;
		
		// 해당 무기 선택 버튼
		public UIButton uiWeaponBtn;

		// 남은 탄
		public UISprite[]	uiBulletRemain;
		
		// 전체 탄
		public UISprite[]	uiBulletFull;

	}

	public WeaponSlot SlotInfo;

	public void SetWeaponSlot(string weaponName, int weaponType, int weaponImage)
	{
		if (SlotInfo.uiWeaponName != null)
		{
			SlotInfo.uiWeaponName.text = weaponName;
		}
		if (SlotInfo.uiWeaponImage != null)
		{
			// The icon sprite name comes from UIUtil.GetGunIcon with the "_m" suffix.
			SlotInfo.uiWeaponImage.spriteName = UIUtil.GetGunIcon(weaponImage, "_m");
		}
	}

	public void SetUI_BulletRemain(int currentRemain, int fullAmmo)
	{
		// 0보다 작은 값은 0으로 맞춤
		currentRemain = Mathf.Max(currentRemain, 0);
		fullAmmo = Mathf.Max(fullAmmo, 0);

		// SFManager is fetched from Core.Presenter on each call and draws remaining ammo in the
		// Health font size.
		SFManager sfManager = Core.Presenter.Get<SFManager>();

		sfManager.SetImageFont(SlotInfo.uiBulletRemain, currentRemain, EImageFontSize.Health);
		sfManager.SetImageFont(SlotInfo.uiBulletFull, fullAmmo, EImageFontSize.BulletFull);
	}

	public UIButton WeaponBtn
	{
		get
		{
			return SlotInfo.uiWeaponBtn;
		}
	}
}
