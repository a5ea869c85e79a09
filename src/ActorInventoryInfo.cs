/*
 * Serializable description of one item an actor is given: inventory type, factory index, level,
 * equip state, bone names and weapon slot. SetupFactoryItem fills factoryItemBase from the game
 * factory.
 */
using System;
using Assets.Scripts.Cores;
using UnityEngine;

[Serializable]
public class ActorInventoryInfo
{
	public EUserInventoryType eInvenType = EUserInventoryType.None;

	public EEquipState eEquipState;

	public int iInvenFactoryIndex = -1;

	public PartForm partFrom;

	public int level = 1;

	public dfFactoryItemBase factoryItemBase;

	[HideInInspector]
	public int exp;

	public string strBoneName_OnArm;

	public string strBoneName_OnSheath;

	public EWeaponSlot eWeaponSlot = EWeaponSlot.None;

	public void CleanUp()
	{
		eInvenType = EUserInventoryType.None;
		iInvenFactoryIndex = -1;
	}

	/// <summary>
	/// Copies type, equip state, index, factory item, level and bone names; partFrom, exp and
	/// eWeaponSlot keep this instance's values.
	/// </summary>
	public void Clone(ActorInventoryInfo src)
	{
		eInvenType = src.eInvenType;
		eEquipState = src.eEquipState;
		iInvenFactoryIndex = src.iInvenFactoryIndex;
		factoryItemBase = src.factoryItemBase;
		level = src.level;
		strBoneName_OnArm = src.strBoneName_OnArm;
		strBoneName_OnSheath = src.strBoneName_OnSheath;
	}

	public void SetupFactoryItem()
	{
		switch (eInvenType)
		{
		case EUserInventoryType.Weapon:
			// Only weapons are looked up; for Item and other types factoryItemBase is left as it
			// was.
			factoryItemBase = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfWeaponInfo>(iInvenFactoryIndex);
			break;
		case EUserInventoryType.Item:
			break;
		}
	}
}
