/*
 * Lobby tab that levels up the equipped weapon by spending consumable items. Init reads the weapon
 * spec, builds a local list of eligible items, optionally auto-registers items, draws the slots
 * and wires the buttons. Slot clicks move item units between InvenItemList and UsingItemList,
 * recompute gold and exp totals, and redraw a preview of the weapon after that exp. The upgrade
 * button sends one server request per registered entry in sequence. It then starts a gauge
 * animation that Update drives from the old level and gauge to the previewed target, ending with
 * popups, a spec reload and the finish effect.
 */
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Sound;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;
using Assets.Scripts.Quest;

public class WeaponLevelUpTab : MonoBehaviour
{
	/// <summary>
	/// Widgets of one stat column; Option[0] shows the current weapon and Option[1] the preview
	/// with the registered exp added.
	/// </summary>
	[System.Serializable]
	public struct WeaponOption
	{
		public UILabel uiLevel;

		public UILabel uiDamage;

		public UILabel uiCritical;

		public UILabel weaponFireRate;

		public UILabel uiMagazine;

		public UILabel ReloadSpeed;

		public UISlider uiGage;
	}

	/// <summary>
	/// Widgets of one item slot, used both for the inventory row and for the registered-items row.
	/// </summary>
	[System.Serializable]
	public struct ItemSlotData
	{
		public GameObject objGroup;

		public UISprite uiImage;

		public UILabel uiCuCount;

		public UILabel uiMaxCount;

		public UIButton uiBtn;

		public GameObject objFx;
	}

	/// <summary>
	/// Local copy of an inventory item whose count changes as units move between the two lists,
	/// without writing back to the user's inventory data.
	/// </summary>
	[System.Serializable]
	public struct VirtualData
	{
		public long isn;

		public string itemcode;

		public int gold;

		public int exp;

		public string image;

		public int count;

		public int maxcount;

		public bool use;
	}

	public WeaponOption[] Option;

	public GameObject objArrow;

	public UILabel uiPercent;

	public ItemSlotData[] InventorySlotData;

	public ItemSlotData[] LevelUpSlotData;

	public UILabel uiGold;

	/// <summary>
	/// Identity of the weapon, filled by InitOption and sent as the master item with every upgrade
	/// request.
	/// </summary>
	private long isn;

	private string itemcode;

	/// <summary>
	/// Totals over UsingItemList of count times unit gold and count times unit exp, rebuilt after
	/// every change.
	/// </summary>
	private int iGold;

	private int iCuExp;

	public UIToggle uiAutoLevelToggle;

	private bool bAutoLevelUp;

	/// <summary>
	/// Exp still needed to reach the Gun1Grade max-level exp; registration stops adding once iCuExp
	/// reaches it.
	/// </summary>
	private int iLeftExp;

	private bool bMaxLevel;

	private bool bUpgrading;

	public UILabel uiText;

	/// <summary>
	/// Index in each list equals slot index in its row, which is the index the buttons pass back.
	/// </summary>
	private List<VirtualData> InvenItemList = new List<VirtualData>();

	private List<VirtualData> UsingItemList = new List<VirtualData>();

	private bool bEvolution;

	private bool bLimitTimeItem;

	private float fPrevGage;

	private int iPrevLevel;

	private float fTargetGage;

	private int iTargetLevel;

	private bool bActiveFx;

	/// <summary>
	/// fPrev and fTarget are level plus gauge fraction; fGage is the animated fraction inside the
	/// current level and iLevelStep the number of levels the animation has passed.
	/// </summary>
	private float fPrev;

	private float fTarget;

	private float fGage;

	private float fSpeed;

	private int iLevelStep;

	public GameObject objLevelUpFx;

	public GameObject objFinishFx;

	private UserSlotType GetWeaponSlotMaster()
	{
		return LobbyUI.instance.GetWeaponSlotMaster();
	}

	/// <summary>
	/// InitOption and MakeInvenItemList must run before AutoLevelUpSystem, because auto
	/// registration reads iLeftExp and InvenItemList.
	/// </summary>
	public void Init()
	{
		InitOption();
		MakeInvenItemList();
		InitInvenSlot();
		InitLevelSlot();
		AutoLevelUpSystem();
		Visualizing();
		LinkBtn();
	}

	/// <summary>
	/// Rebuilds item lists and slots, clearing registered exp and the animation level step; it does
	/// not reread the weapon spec, so isn, itemcode and iLeftExp keep their values.
	/// </summary>
	public void UpdateInfo()
	{
		iCuExp = 0;
		iLevelStep = 0;
		MakeInvenItemList();
		InitInvenSlot();
		InitLevelSlot();
		Visualizing();
	}

	/// <summary>
	/// Hides each particle object once its system has finished, then advances the gauge animation
	/// while bActiveFx is set.
	/// </summary>
	private void Update()
	{
		if (!objLevelUpFx.GetComponent<ParticleSystem>().IsAlive())
		{
			objLevelUpFx.SetActive(value: false);
		}
		if (!objFinishFx.GetComponent<ParticleSystem>().IsAlive())
		{
			objFinishFx.SetActive(value: false);
		}
		if (!bActiveFx)
		{
			return;
		}
		// The preview hides the current gauge when it crosses a level, so the animation turns it
		// back on.
		if (!Option[0].uiGage.gameObject.activeSelf)
		{
			Option[0].uiGage.gameObject.SetActive(value: true);
		}
		// Compares level plus gauge fraction with the target. Going from level 3 at 0.40 to level
		// 5 at 0.20 ends once the value reaches 5.2.
		if (iPrevLevel + iLevelStep + fGage >= fTarget)
		{
			// A level was gained: stores the pre-upgrade level on SFManager and flags LobbyUI to
			// show its level-up popup.
			if (iPrevLevel != iPrevLevel + iLevelStep)
			{
				SaveLocalLevel();
				if (LobbyUI.instance != null)
				{
					LobbyUI.instance.bAfterExcuteSettingLobbyPageAfterIngameActLevelUpPopUp = true;
					LobbyUI.instance.bAfterExcuteSettingLobbyPageAfterIngameActLevelUpPopUpUseValue = false;
				}
				GlobalUI.instance.PopUpClose();
			}
			else
			{
				// No level change: closes the blocking popup and checks event mission completion.
				GlobalUI.instance.PopUpClose();
				MissionManager.eventMission.CheckCompletePop();
			}
			// Stopping first and reloading the spec makes the panel show the server's result, not
			// the animated values.
			bActiveFx = false;
			InitOption();
			AutoLevelUpSystem();
			Visualizing();
			ActivateFX(finish: true);
			return;
		}
		LobbyPlayer lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());
		// Each frame adds fSpeed times deltaTime, e.g. fSpeed 0.9 over a 0.02 s frame adds 0.018.
		float num = fSpeed * Time.deltaTime;
		// Passing 1 wraps into the next level: fGage 0.99 plus 0.03 shows level plus one at 0.02.
		if (fGage + num > 1f)
		{
			iLevelStep++;
			fGage = fGage + num - 1f;
			Option[0].uiLevel.text = (iPrevLevel + iLevelStep).ToString();
			Option[0].uiGage.value = fGage;
		}
		else
		{
			fGage += num;
			Option[0].uiGage.value = fGage;
		}
		// Shows the stats of the level reached so far; the level label is written only by the wrap
		// branch.
		WeaponSpec weaponSpec = Core.Presenter.Get<SFManager>().GetWeaponSpecForExLevel(lobbyPlayer.GetEquippedWeaponISN(LobbyUI.instance.EWeaponSlot), iPrevLevel + iLevelStep, false);
		SetOptionForAnimate(weaponSpec, 0);
	}

	/// <summary>
	/// Binds each inventory button to RegistLevelUpItem and each registered slot to
	/// ReleaseLevelUpItem, passing the slot index.
	/// </summary>
	private void LinkBtn()
	{
		for (int i = 0; i < InventorySlotData.Length; i++)
		{
			InventorySlotData[i].uiBtn.gameObject.GetComponent<BtnPressState>().SetProcessing(RegistLevelUpItem, i);
		}
		for (int j = 0; j < LevelUpSlotData.Length; j++)
		{
			LevelUpSlotData[j].uiBtn.gameObject.GetComponent<BtnPressState>().SetProcessing(ReleaseLevelUpItem, j);
		}
	}

	/// <summary>
	/// Reads the spec with zero added exp, fills Option[0], blanks Option[1] and resets both
	/// totals.
	/// </summary>
	private void InitOption()
	{
		LobbyPlayer lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());
		WeaponSpec weaponSpec = Core.Presenter.Get<SFManager>().GetWeaponSpec(lobbyPlayer.GetEquippedWeaponISN(LobbyUI.instance.EWeaponSlot), 0);
		bMaxLevel = weaponSpec.maxLevel;
		bLimitTimeItem = weaponSpec.isLimitedTime;
		isn = weaponSpec.isn;
		itemcode = weaponSpec.itemcode;
		iGold = 0;
		iCuExp = 0;
		SetOption(weaponSpec, 0);
		SetOption(1);
		uiPercent.text = weaponSpec.weaponLevelGage.ToString();
		int weaponExpFromIsn = Core.Singleton.Get<GameRegistry>().User.GetWeaponExpFromIsn(isn);
		// E.g. max-level exp 10000 and weapon exp 7500 give iLeftExp 2500.
		iLeftExp = Core.Presenter.Get<SFManager>().GetMaxLevelExp(EExpType.Gun1Grade) - weaponExpFromIsn;
	}

	/// <summary>
	/// Keeps only items whose info has itemtype "T" and part_type "K", and drops any registration
	/// by clearing UsingItemList.
	/// </summary>
	private void MakeInvenItemList()
	{
		InvenItemList.Clear();
		UsingItemList.Clear();
		User user = Core.Singleton.Get<GameRegistry>().User;
		for (int i = 0; i < user.ItemInvenData.Count; i++)
		{
			dfItemInfo itemInfo = Core.Presenter.Get<GameFactory>().GetItemInfo(user.ItemInvenData[i].itemCode);
			if (!(itemInfo == null) && !(itemInfo.itemtype != "T") && !(itemInfo.part_type != "K"))
			{
				VirtualData item = default(VirtualData);
				item.itemcode = user.ItemInvenData[i].itemCode;
				item.isn = user.ItemInvenData[i].isn;
				item.exp = (int)itemInfo.addexp_s;
				item.gold = (int)itemInfo.addsp_s;
				item.image = itemInfo.itemimage;
				item.count = user.ItemInvenData[i].use_cnt;
				// count and maxcount both start at use_cnt; only count changes while items are
				// registered.
				item.maxcount = user.ItemInvenData[i].use_cnt;
				InvenItemList.Add(item);
			}
		}
	}

	private void InitInvenSlot()
	{
		for (int i = 0; i < InventorySlotData.Length; i++)
		{
			InventorySlotData[i].objGroup.SetActive(value: false);
			InventorySlotData[i].uiImage.spriteName = string.Empty;
			InventorySlotData[i].uiBtn.enabled = false;
		}
	}

	/// <summary>
	/// Besides blanking every slot and disabling its button, shows the arrow again.
	/// </summary>
	private void InitLevelSlot()
	{
		for (int i = 0; i < LevelUpSlotData.Length; i++)
		{
			LevelUpSlotData[i].objGroup.SetActive(value: false);
			LevelUpSlotData[i].uiImage.spriteName = string.Empty;
			LevelUpSlotData[i].uiBtn.enabled = false;
		}
		objArrow.SetActive(value: true);
	}

	/// <summary>
	/// Returns without drawing when there are more than five inventory entries. Otherwise it clears
	/// both rows, refreshes the preview from iCuExp, then fills one slot per list entry in order.
	/// </summary>
	private void Visualizing()
	{
		if (InvenItemList.Count > 5)
		{
			return;
		}
		InitInvenSlot();
		InitLevelSlot();
		RealTimeUpdate();
		for (int i = 0; i < InvenItemList.Count; i++)
		{
			InventorySlotData[i].objGroup.SetActive(value: true);
			InventorySlotData[i].uiImage.spriteName = InvenItemList[i].image;
			InventorySlotData[i].uiCuCount.text = InvenItemList[i].count.ToString();
			InventorySlotData[i].uiMaxCount.text = InvenItemList[i].maxcount.ToString();
			InventorySlotData[i].uiBtn.enabled = true;
		}
		for (int j = 0; j < UsingItemList.Count; j++)
		{
			LevelUpSlotData[j].objGroup.SetActive(value: true);
			LevelUpSlotData[j].uiImage.spriteName = UsingItemList[j].image;
			LevelUpSlotData[j].uiCuCount.text = UsingItemList[j].count.ToString();
			LevelUpSlotData[j].uiBtn.enabled = true;
		}
		uiGold.text = iGold.ToString();
		// bEvolution follows bMaxLevel and sends UpgradeWeaponBtnClick to the evolution check
		// instead of the upgrade.
		if (bMaxLevel)
		{
			uiText.text = Util.GetStringLanguageTable(254);
			bEvolution = true;
		}
		else
		{
			uiText.text = Util.GetStringLanguageTable(254);
			bEvolution = false;
		}
	}

	/// <summary>
	/// Puts the pre-upgrade level and gauge back on Option[0].
	/// </summary>
	private void AnimateUpdateInfo()
	{
		Option[0].uiLevel.text = iPrevLevel.ToString();
		Option[0].uiGage.value = fPrevGage;
	}

	/// <summary>
	/// Leaves the level label and gauge alone because Update animates them itself.
	/// </summary>
	private void SetOptionForAnimate(WeaponSpec spec, int num)
	{
		Option[num].uiDamage.text = spec.weaponDamage;
		Option[num].uiCritical.text = spec.weaponCritical;
		Option[num].weaponFireRate.text = spec.weaponFireRate;
		Option[num].uiMagazine.text = spec.weaponMagazine;
		Option[num].ReloadSpeed.text = spec.weaponReloadSpeed;
	}

	/// <summary>
	/// Besides filling a column, sets both previous and target level and gauge to this spec, so a
	/// later preview changes only the target. weaponLevelGage is a percent: 40 becomes 0.40.
	/// </summary>
	private void SetOption(WeaponSpec spec, int num)
	{
		Option[num].uiLevel.text = spec.weaponLevel;
		Option[num].uiDamage.text = spec.weaponDamage;
		Option[num].uiCritical.text = spec.weaponCritical;
		Option[num].weaponFireRate.text = spec.weaponFireRate;
		Option[num].uiMagazine.text = spec.weaponMagazine;
		Option[num].ReloadSpeed.text = spec.weaponReloadSpeed;
		Option[num].uiGage.value = (float)spec.weaponLevelGage * 0.01f;
		fPrevGage = (float)spec.weaponLevelGage * 0.01f;
		iPrevLevel = int.Parse(spec.weaponLevel);
		fTargetGage = (float)spec.weaponLevelGage * 0.01f;
		iTargetLevel = int.Parse(spec.weaponLevel);
	}

	/// <summary>
	/// Fills the preview column from the next-level fields of a spec queried with iCuExp added.
	/// </summary>
	private void SetOption(WeaponSpec spec, bool realtime)
	{
		Option[1].uiLevel.text = spec.weaponNextLevel;
		Option[1].uiDamage.text = spec.weaponNextDamage;
		Option[1].uiCritical.text = spec.weaponNextCritical;
		Option[1].weaponFireRate.text = spec.weaponNextFireRate;
		Option[1].uiMagazine.text = spec.weaponNextMagazine;
		Option[1].ReloadSpeed.text = spec.weaponNextReloadSpeed;
		Option[1].uiGage.value = (float)spec.weaponNextLevelGage * 0.01f;
		uiPercent.text = spec.weaponNextLevelGage.ToString();
		fTargetGage = (float)spec.weaponNextLevelGage * 0.01f;
		// When the preview level text contains MAX, the target level falls back to the spec's
		// current level.
		if (!spec.weaponNextLevel.Contains("MAX"))
		{
			iTargetLevel = int.Parse(spec.weaponNextLevel);
		}
		else
		{
			iTargetLevel = int.Parse(spec.weaponLevel);
		}
		// Hides the current gauge while the registered exp would cross at least one level.
		if (iPrevLevel < iTargetLevel)
		{
			Option[0].uiGage.gameObject.SetActive(value: false);
		}
		else
		{
			Option[0].uiGage.gameObject.SetActive(value: true);
		}
	}

	/// <summary>
	/// Blanks one column and zeroes its gauge.
	/// </summary>
	private void SetOption(int num)
	{
		Option[num].uiLevel.text = string.Empty;
		Option[num].uiDamage.text = string.Empty;
		Option[num].uiCritical.text = string.Empty;
		Option[num].weaponFireRate.text = string.Empty;
		Option[num].uiMagazine.text = string.Empty;
		Option[num].ReloadSpeed.text = string.Empty;
		Option[num].uiGage.value = 0f;
	}

	/// <summary>
	/// Ignores clicks on empty slots, on used-up items, at max level, or once registered exp covers
	/// iLeftExp. That check runs before adding, so the last unit may push iCuExp past iLeftExp.
	/// </summary>
	public void RegistLevelUpItem(int slotindex)
	{
		if (InvenItemList.Count < slotindex + 1)
		{
			return;
		}
		if (InvenItemList[slotindex].count == 0)
		{
			return;
		}
		if (bMaxLevel)
		{
			return;
		}
		if (iCuExp >= iLeftExp)
		{
			return;
		}
		// A unit of an already registered code merges into that entry; a new code needs a free
		// place among at most five entries.
		bool flag = true;
		int index = 0;
		for (int i = 0; i < UsingItemList.Count; i++)
		{
			if (InvenItemList[slotindex].itemcode == UsingItemList[i].itemcode)
			{
				VirtualData value = InvenItemList[slotindex];
				value.count--;
				InvenItemList[slotindex] = value;
				index = i;
				flag = false;
				break;
			}
		}
		if (!flag)
		{
			VirtualData value2 = UsingItemList[index];
			value2.count++;
			UsingItemList[index] = value2;
		}
		else
		{
			if (UsingItemList.Count == 5)
			{
				return;
			}
			VirtualData value3 = InvenItemList[slotindex];
			value3.count--;
			InvenItemList[slotindex] = value3;
			VirtualData item = InvenItemList[slotindex];
			item.count = 1;
			UsingItemList.Add(item);
		}
		// Totals are rebuilt from scratch: 3 units of exp 100 and gold 50 plus 1 unit of exp 500
		// and gold 200 give iCuExp 800 and iGold 350.
		iGold = 0;
		iCuExp = 0;
		for (int j = 0; j < UsingItemList.Count; j++)
		{
			iGold += UsingItemList[j].count * UsingItemList[j].gold;
			iCuExp += UsingItemList[j].count * UsingItemList[j].exp;
		}
		Visualizing();
	}

	/// <summary>
	/// Returns one unit to the first inventory entry with the same code and takes one from the
	/// registered entry.
	/// </summary>
	public void ReleaseLevelUpItem(int slotindex)
	{
		if (UsingItemList.Count < slotindex + 1)
		{
			return;
		}
		for (int i = 0; i < InvenItemList.Count; i++)
		{
			if (UsingItemList[slotindex].itemcode == InvenItemList[i].itemcode)
			{
				VirtualData value = InvenItemList[i];
				value.count++;
				InvenItemList[i] = value;
				break;
			}
		}
		if (UsingItemList[slotindex].count != 0)
		{
			VirtualData value2 = UsingItemList[slotindex];
			value2.count--;
			if (value2.count == 0)
			{
				// Removing the emptied entry shifts later entries down one slot, which Visualizing
				// then redraws.
				UsingItemList.Remove(UsingItemList[slotindex]);
			}
			else
			{
				UsingItemList[slotindex] = value2;
			}
		}
		iGold = 0;
		iCuExp = 0;
		for (int j = 0; j < UsingItemList.Count; j++)
		{
			iGold += UsingItemList[j].count * UsingItemList[j].gold;
			iCuExp += UsingItemList[j].count * UsingItemList[j].exp;
		}
		Visualizing();
	}

	/// <summary>
	/// Returns the whole registered count of one entry to the inventory and removes that entry.
	/// </summary>
	public void ReleaseLevelUpItemAll(int slotindex)
	{
		if (UsingItemList.Count < slotindex + 1)
		{
			return;
		}
		for (int i = 0; i < InvenItemList.Count; i++)
		{
			if (UsingItemList[slotindex].itemcode == InvenItemList[i].itemcode)
			{
				VirtualData value = InvenItemList[i];
				value.count += UsingItemList[slotindex].count;
				InvenItemList[i] = value;
				break;
			}
		}
		if (UsingItemList[slotindex].count != 0)
		{
			VirtualData value2 = UsingItemList[slotindex];
			value2.count = 0;
			if (value2.count == 0)
			{
				UsingItemList.Remove(UsingItemList[slotindex]);
			}
			else
			{
				UsingItemList[slotindex] = value2;
			}
		}
		iGold = 0;
		iCuExp = 0;
		for (int j = 0; j < UsingItemList.Count; j++)
		{
			iGold += UsingItemList[j].count * UsingItemList[j].gold;
			iCuExp += UsingItemList[j].count * UsingItemList[j].exp;
		}
		Visualizing();
	}

	/// <summary>
	/// Queries the spec as if iCuExp were already added and writes it into the preview column.
	/// </summary>
	private void RealTimeUpdate()
	{
		LobbyPlayer lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());
		WeaponSpec weaponSpec = Core.Presenter.Get<SFManager>().GetWeaponSpec(lobbyPlayer.GetEquippedWeaponISN(LobbyUI.instance.EWeaponSlot), iCuExp);
		SetOption(weaponSpec, realtime: true);
	}

	/// <summary>
	/// Resets the toggle to off, lifting optionCanBeNone around the change so the toggle may be
	/// unset, then reapplies the stored auto flag.
	/// </summary>
	private void AutoLevelUpSystem()
	{
		uiAutoLevelToggle.optionCanBeNone = true;
		uiAutoLevelToggle.value = false;
		uiAutoLevelToggle.optionCanBeNone = false;
		if (bAutoLevelUp)
		{
			uiAutoLevelToggle.value = true;
			AutoRegister();
		}
	}

	/// <summary>
	/// Ignored during the animation; both branches reload the weapon and items, dropping manual
	/// registrations.
	/// </summary>
	public void AutoLevelUpBtn()
	{
		if (!bActiveFx)
		{
			bAutoLevelUp = !bAutoLevelUp;
			if (bAutoLevelUp)
			{
				InitOption();
				MakeInvenItemList();
				AutoRegister();
			}
			else
			{
				InitOption();
				MakeInvenItemList();
			}
			Visualizing();
		}
	}

	/// <summary>
	/// Takes entries in order of rising unit exp, adding units while need remains. Need 250 with an
	/// entry of exp 100 and count 5 takes 3 units (250, 150, 50, then -50). Later entries then find
	/// no need and take none.
	/// </summary>
	private void AutoRegister()
	{
		int item = 0;
		int num = iLeftExp;
		List<int> list = new List<int>();
		while (true)
		{
			item = SelectIndex(list);
			if (item == 10)
			{
				break;
			}
			list.Add(item);
			int num2 = 0;
			for (int i = 0; i < InvenItemList[item].count; i++)
			{
				if (num > 0)
				{
					num -= InvenItemList[item].exp;
					num2 = i + 1;
					continue;
				}
				num2 = i;
				break;
			}
			if (num2 != 0)
			{
				AutoRegistLevelUpItem(item, num2);
			}
		}
	}

	/// <summary>
	/// Returns the index of the unchosen entry with the smallest unit exp, or 10 when every entry
	/// has been chosen.
	/// </summary>
	private int SelectIndex(List<int> index)
	{
		int result = 10;
		int num = 0;
		for (int i = 0; i < InvenItemList.Count; i++)
		{
			bool flag = false;
			for (int j = 0; j < index.Count; j++)
			{
				if (i == index[j])
				{
					flag = true;
				}
			}
			if (!flag)
			{
				int exp = InvenItemList[i].exp;
				// num 0 means no candidate yet, so the first unchosen entry always becomes one.
				if (num == 0 || num > exp)
				{
					num = InvenItemList[i].exp;
					result = i;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Same moves as RegistLevelUpItem but for cnt units and without redrawing; its callers call
	/// Visualizing afterwards.
	/// </summary>
	private void AutoRegistLevelUpItem(int slotindex, int cnt)
	{
		if (InvenItemList.Count < slotindex + 1)
		{
			return;
		}
		if (InvenItemList[slotindex].count == 0)
		{
			return;
		}
		if (bMaxLevel)
		{
			return;
		}
		if (iCuExp >= iLeftExp)
		{
			return;
		}
		bool flag = true;
		int index = 0;
		for (int i = 0; i < UsingItemList.Count; i++)
		{
			if (InvenItemList[slotindex].itemcode == UsingItemList[i].itemcode)
			{
				VirtualData value = InvenItemList[slotindex];
				value.count -= cnt;
				InvenItemList[slotindex] = value;
				index = i;
				flag = false;
				break;
			}
		}
		if (!flag)
		{
			VirtualData value2 = UsingItemList[index];
			value2.count += cnt;
			UsingItemList[index] = value2;
		}
		else
		{
			if (UsingItemList.Count == 5)
			{
				return;
			}
			VirtualData value3 = InvenItemList[slotindex];
			value3.count -= cnt;
			InvenItemList[slotindex] = value3;
			VirtualData item = InvenItemList[slotindex];
			item.count = cnt;
			UsingItemList.Add(item);
		}
		iGold = 0;
		iCuExp = 0;
		for (int j = 0; j < UsingItemList.Count; j++)
		{
			iGold += UsingItemList[j].count * UsingItemList[j].gold;
			iCuExp += UsingItemList[j].count * UsingItemList[j].exp;
		}
	}

	/// <summary>
	/// Ignored during the animation. Limited-time weapons only get a message, and max-level weapons
	/// go to the evolution check.
	/// </summary>
	public void UpgradeWeaponBtnClick()
	{
		if (bActiveFx)
		{
			return;
		}
		if (bLimitTimeItem)
		{
			GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7161));
		}
		else if (bEvolution)
		{
			if (LobbyUI.instance.WeaponEvolutionCheck(GetWeaponSlotMaster(), LobbyUI.instance.EWeaponSlot))
			{
				GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7089));
			}
		}
		else
		{
			if (bUpgrading || !CanUpgrade())
			{
				return;
			}
			// The upgrade goes ahead only when CheckUserCash(1, iGold) returns "1".
			if (UIUtil.CheckUserCash(1, iGold) != "1")
			{
				GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(123));
				return;
			}
			bUpgrading = true;
			// Blocks input with a popup; when the requests end, success or not, PlayFx starts the
			// animation whose end closes it.
			GlobalUI.instance.PopUpClick(EPopUpMenu.POP_AlphaStop);
			StartCoroutine(UpgradeWeapons(delegate(bool bSuccess)
			{
				PlayFx();
			}));
		}
	}

	/// <summary>
	/// Sends one request per registered entry, waiting for each, with gold equal to unit gold times
	/// count. The first failure clears bUpgrading, reports false and skips the rest. On success it
	/// rereads the level, reports mission progress, refreshes the lobby and reports true.
	/// </summary>
	private System.Collections.IEnumerator UpgradeWeapons(System.Action<bool> onComplete)
	{
		UpgradeInfoData data = new UpgradeInfoData();
		SFManager sfManager = Core.Presenter.Get<SFManager>();
		bool isSuccess = false;
		LobbyPlayer lPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());
		int upgradecnt = 0;
		for (int i = 0; i < UsingItemList.Count; i++)
		{
			data = new UpgradeInfoData
			{
				strMasterItemCode = itemcode,
				uMasterIsn = isn,
				strSubItemCode = UsingItemList[i].itemcode,
				uSubIsn = UsingItemList[i].isn,
				iSubCount = UsingItemList[i].count,
				iSpendGold = UsingItemList[i].gold * UsingItemList[i].count
			};
			yield return StartCoroutine(sfManager.UpgradeWeapon(data, delegate(bool bSuccess)
			{
				isSuccess = bSuccess;
			}));
			if (!isSuccess)
			{
				bUpgrading = false;
				onComplete(obj: false);
				yield break;
			}
			upgradecnt += UsingItemList[i].count;
		}
		lPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());
		WeaponSpec newweaponSpec = sfManager.GetWeaponSpec(lPlayer.GetEquippedWeaponISN(LobbyUI.instance.EWeaponSlot), 0);
		int nowlevel = int.Parse(newweaponSpec.weaponLevel);
		// Mercenary slots also save event mission progress for a mercenary weapon upgrade.
		if (GetWeaponSlotMaster() == UserSlotType.Mercenary1 || GetWeaponSlotMaster() == UserSlotType.Mercenary2)
		{
			MissionManager.eventMission.SaveNowParam(eEQParam.Upgrade, ENewCondition.Mercenary_Weapon_Upgrade, 0, 1);
		}
		MissionCore.instance.UpdateQuestInfo(new Quest_UpgradeData(ENewCondition.Weapone_Upgrade, 1, eMissionLayer.ALL), new Quest_CheckValueData(ENewCondition.WeaponMaxLevel, 1, nowlevel, eMissionLayer.ALL));
		LobbyUI.instance.MatchingUserInfo();
		LobbyUI.instance.UpdatePage();
		bUpgrading = false;
		onComplete(obj: true);
	}

	/// <summary>
	/// Shows a message and refuses when nothing is registered.
	/// </summary>
	private bool CanUpgrade()
	{
		if (UsingItemList.Count == 0)
		{
			GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(154));
			return false;
		}
		return true;
	}

	/// <summary>
	/// Uses the target the preview computed before the requests. Level 3 at 0.40 to level 5 at 0.20
	/// gives fPrev 3.4, fTarget 5.2 and fSpeed 0.9, so the gauge takes about two seconds.
	/// </summary>
	private void PlayFx()
	{
		ActivateFX(finish: false);
		fPrev = (float)iPrevLevel + fPrevGage;
		fTarget = (float)iTargetLevel + fTargetGage;
		fGage = fPrevGage;
		fSpeed = (fTarget - fPrev) / 2f;
		(Core.ScenePresenter as LobbyScene).UISound.Play("UI_LevelUp_Gauge", UISound.Trigger.Custom);
		bActiveFx = true;
	}

	/// <summary>
	/// Turns the particle object on, or restarts its system if it is already active; the finish
	/// path also stops the gauge sound.
	/// </summary>
	private void ActivateFX(bool finish)
	{
		if (finish)
		{
			if (!objFinishFx.activeSelf)
			{
				objFinishFx.SetActive(value: true);
			}
			else
			{
				objFinishFx.GetComponent<ParticleSystem>().Play();
			}
			(Core.ScenePresenter as LobbyScene).UISound.Stop("UI_LevelUp_Gauge");
		}
		else if (!objLevelUpFx.activeSelf)
		{
			objLevelUpFx.SetActive(value: true);
		}
		else
		{
			objLevelUpFx.GetComponent<ParticleSystem>().Play();
		}
		// Plays the enchant sound only while no level has been passed, at the start or at a finish
		// without a level gain.
		if (iLevelStep == 0)
		{
			(Core.ScenePresenter as LobbyScene).UISound.Play("Enchant", UISound.Trigger.Custom);
		}
	}

	public void FxReset()
	{
		objLevelUpFx.SetActive(value: false);
		objFinishFx.SetActive(value: false);
	}

	/// <summary>
	/// Records the pre-upgrade level on SFManager when a level was gained.
	/// </summary>
	private void SaveLocalLevel()
	{
		Core.Presenter.Get<SFManager>().iWeaponPrevLevel = iPrevLevel;
	}
}
