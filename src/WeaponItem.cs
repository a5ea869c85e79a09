using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using UnityEngine;

/// <summary>
/// One weapon in a weapon list: an owned weapon (SetItem by isn) in the weapon inventories, or a
/// weapon of a selection table (SetItem by item and gun star) in PopWeaponSelect. Clicking an owned
/// weapon opens its detail view against the equipped one; clicking a table weapon selects it.
/// </summary>
public class WeaponItem : MonoBehaviour
{
	public UISprite uiWeaponClass;
	public UILabel uiWeaponName;
	public UISprite uiWeaponImage;
	public UILabel uiWeaponLevel;
	public UILabel uiWeaponDamage;
	public GameObject[] objWeaponGrade;
	public GameObject objInUse;
	public GameObject objSelect;

	private long _isn;
	private string _itemCode = string.Empty;
	private int _gunStar;
	private bool _fromTable;

	public void SetItem(long isn)
	{
		SFManager sf = Core.Presenter.Get<SFManager>();
		_isn = isn;
		_fromTable = false;
		WeaponSpec spec = sf.GetWeaponSpec(isn, 0);
		Show(spec, spec.weaponGunStar);
		uiWeaponDamage.text = ((int)sf.GetWeaponAttPoint(isn, 0)).ToString();
		objInUse.SetActive(Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(LobbyUI.instance.GetWeaponSlotMaster()).IsEquip(isn));
	}

	public void SetItem(dfItemInfo item, int gunstar)
	{
		_isn = 0;
		_fromTable = true;
		WeaponSpec spec = Core.Presenter.Get<SFManager>().GetWeaponSpec(item.itemcode);
		Show(spec, gunstar);
		uiWeaponDamage.text = string.Empty;
		objInUse.SetActive(false);
	}

	public void ActivateSelect()
	{
		objSelect.SetActive(true);
	}

	public void DeactivateSelect()
	{
		objSelect.SetActive(false);
	}

	public void OnClick_Weapon()
	{
		if (_fromTable)
		{
			PopWeaponSelect.instance.CheckWeaponList(_itemCode, _gunStar, gameObject);
			return;
		}
		if (PopWeaponInven.instance != null && PopWeaponInven.instance.IsShow())
		{
			PopWeaponInven.instance.uSelectedWeaponIsn = _isn;
		}
		MainInven.instance.SeletedWeaponIsn = _isn;
		LobbyUI.instance.iViewWeaponIsn = _isn;
		LobbyUI.instance.iPlaceView = 0;
		LobbyUI.instance.iPlaceType = 0;
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_WeaponDetailView);
	}

	private void Show(WeaponSpec spec, int gunStar)
	{
		_itemCode = spec.itemcode;
		_gunStar = gunStar;
		uiWeaponClass.spriteName = UIUtil.GetWeaponTypeIconName(spec.itemcode);
		uiWeaponName.text = spec.weaponName;
		uiWeaponImage.spriteName = spec.weaponImage + "_m";
		uiWeaponLevel.text = spec.weaponLevel;
		int grade = UIUtil.GetWeaponGradeColorIndex(gunStar);
		for (int i = 0; i < objWeaponGrade.Length; ++i)
		{
			objWeaponGrade[i].SetActive(i == grade);
		}
		objSelect.SetActive(false);
	}
}
