using System;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;

/// <summary>
/// The item skills a player takes into a match: a list of the skill items (SkillItem rows) and the
/// master character's three equip slots. Clicking a row puts the skill into the first free slot or
/// takes it out again, and the slots are saved to the server at once.
/// </summary>
[Serializable]
public class Skill_Tab : ControlHelper
{
	public const int SlotCount = 3;

	public LobbyGrid skillGrid;
	public UISprite[] uiSlotImage;

	private readonly string[] _slots = new string[SlotCount];

	public override void Init()
	{
		EquipItemSkill skill = GetEquipSkill();
		for (int i = 0; i < SlotCount; ++i)
		{
			_slots[i] = skill != null ? skill.GetSkillCode(i) : string.Empty;
		}
	}

	public void RefreshUI()
	{
		if (skillGrid != null)
		{
			skillGrid.DeleteAllChild();
			skillGrid.transform.DetachChildren();
			foreach (dfItemInfo item in GetSkillItems())
			{
				SkillItem row = skillGrid.AddItem().GetComponent<SkillItem>();
				if (row != null)
				{
					row.SetItem(item, this);
				}
			}
			UIGrid grid = skillGrid.GetComponent<UIGrid>();
			if (grid != null)
			{
				grid.Reposition();
			}
		}
		for (int i = 0; uiSlotImage != null && i < uiSlotImage.Length && i < SlotCount; ++i)
		{
			dfItemInfo info = string.IsNullOrEmpty(_slots[i]) ? null : Core.Presenter.Get<GameFactory>().GetItemInfo(_slots[i]);
			uiSlotImage[i].gameObject.SetActive(info != null);
			if (info != null)
			{
				uiSlotImage[i].spriteName = info.itemimage;
			}
		}
	}

	public bool IsInEquipSlot(string itemCode)
	{
		return !string.IsNullOrEmpty(itemCode) && Array.IndexOf(_slots, itemCode) >= 0;
	}

	public bool IsEquipSlotFull()
	{
		return Array.FindIndex(_slots, string.IsNullOrEmpty) < 0;
	}

	/// <summary>
	/// False when an equipped skill other than the practice skill has none left in the inventory.
	/// </summary>
	public bool IsEquipSkillCanUse()
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		foreach (string code in _slots)
		{
			if (string.IsNullOrEmpty(code) || Util.IsPracticeSkill(code))
			{
				continue;
			}
			ItemInven inven = user.GetItemFromItemcode(code);
			if (inven == null || inven.use_cnt <= 0)
			{
				return false;
			}
		}
		return true;
	}

	public void ClickSkillBtn(string itemCode)
	{
		int slot = Array.IndexOf(_slots, itemCode);
		if (slot >= 0)
		{
			_slots[slot] = string.Empty;
		}
		else
		{
			slot = Array.FindIndex(_slots, string.IsNullOrEmpty);
			if (slot < 0)
			{
				return;
			}
			_slots[slot] = itemCode;
		}
		SaveSlots();
	}

	private void SaveSlots()
	{
		SFManager sf = Core.Presenter.Get<SFManager>();
		sf.StartCoroutine(sf.SaveSkillEquipInfo(0, _slots[0], _slots[1], _slots[2], bSuccess =>
		{
			if (!bSuccess)
			{
				Init();
			}
			RefreshUI();
		}));
	}

	private static EquipItemSkill GetEquipSkill()
	{
		LobbyPlayer master = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);
		return master != null ? master.EquipData.GetItemSkillData(0) : null;
	}

	// Skill items are the two grenades and the buff items (F/Z above 20000); the other F/Z items are
	// no skills (the dispatch slot, weapon fragments).
	private static List<dfItemInfo> GetSkillItems()
	{
		List<dfItemInfo> items = new List<dfItemInfo>();
		Core.Presenter.Get<GameFactory>().GetFactoryItems(ref items);
		return items.FindAll(item => item.itemcode == GLOBAL.ITEMCODE_GRENADE || item.itemcode == GLOBAL.ITEMCODE_GRENADE_S || Util.IsBuffItem(item.itemcode));
	}
}
