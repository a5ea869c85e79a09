/*
 * Holds a character's inventory actors and cycles through its weapons. ApplyActorInventory runs
 * only on the master copy: it spawns one actor per info entry at the character's pose, fills
 * weapon bone names and slot, sends Equip and adds inventory actors to the list. Switching weapons
 * takes two calls: CanChangeWeapon or SetNextWeapon stores a pending weapon, then ChangeWeapon
 * sets the previous weapon to Equip and the pending one to Use, and clears it.
 */
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Scenes;
using UnityEngine;

public class InventoryManager : MonoBehaviour
{
	public List<InventoryActor> Inventories = new List<InventoryActor>();

	public GameCharacter OwnerCharacter;

	/// <summary>
	/// Pending weapon for the next ChangeWeapon; null means no change is queued.
	/// </summary>
	private Weapon NextWeapon;

	public Weapon weaponToChange
	{
		get
		{
			return NextWeapon;
		}
	}

	private void Awake()
	{
		OwnerCharacter = this.GetComponent<GameCharacter>();
	}

	public void ApplyActorInventory(ActorInventoryInfo[] InvInfoArray)
	{
		if (InvInfoArray == null || OwnerCharacter == null || !OwnerCharacter.IsMaster())
		{
			return;
		}
		GameInfo currentGameinfo = GameEngine.instance.currentGameinfo;
		if (currentGameinfo == null)
		{
			return;
		}
		InGameScene inGameScene = Core.ScenePresenter as InGameScene;
		Vector3 position = base.gameObject.transform.position;
		Quaternion rotation = base.gameObject.transform.rotation;
		for (int i = 0; i < InvInfoArray.Length; i++)
		{
			ActorInventoryInfo actorInventoryInfo = InvInfoArray[i];
			if (actorInventoryInfo == null)
			{
				continue;
			}
			if (actorInventoryInfo.factoryItemBase == null)
			{
				// Entries without a factory item are resolved here, but only weapons get one from
				// SetupFactoryItem.
				actorInventoryInfo.SetupFactoryItem();
			}
			// Each spawned actor gets a new ID from the local player's seat info; the team is -1
			// when the owner has no team info.
			int actorID = Core.Singleton.Get<GameRegistry>().MyPlayer.SeatInfo.MakeUniqueID();
			int team = (OwnerCharacter.teamInfo != null) ? OwnerCharacter.teamInfo.iTeamID : (-1);
			GameActor gameActor = inGameScene.SpawnActor(actorID, OwnerCharacter.iActorID, OwnerCharacter.uNetId, team, actorInventoryInfo.level, 0, actorInventoryInfo.factoryItemBase.netPackageID, position, rotation);
			if (gameActor != null)
			{
				gameActor.netpackageuid = new NetPackageUIDType(actorInventoryInfo.factoryItemBase.netPackageID);
				if (actorInventoryInfo.eInvenType == EUserInventoryType.Weapon && gameActor.IsSameOrSubClass(typeof(Weapon)))
				{
					Weapon weapon = (Weapon)(object)gameActor;
					// An empty bone name keeps the weapon's own value.
					if (actorInventoryInfo.strBoneName_OnArm != string.Empty)
					{
						weapon.strBoneName_OnArm = actorInventoryInfo.strBoneName_OnArm;
					}
					if (actorInventoryInfo.strBoneName_OnSheath != string.Empty)
					{
						weapon.strBoneName_OnSheath = actorInventoryInfo.strBoneName_OnSheath;
					}
					// The slot from the info is used only when the spawned weapon has none.
					if (weapon.eWeaponSlot == EWeaponSlot.None)
					{
						weapon.eWeaponSlot = actorInventoryInfo.eWeaponSlot;
					}
				}
				// SendMessage passes the equip state to any component on the actor that has an
				// Equip method.
				gameActor.SendMessage("Equip", (object)actorInventoryInfo.eEquipState);
				AddToInventory(gameActor);
			}
		}
	}

	public void AddToInventory(GameActor inven)
	{
		// Actors that do not derive from InventoryActor are spawned but not listed.
		if (!(inven == null) && inven.IsSameOrSubClass(typeof(InventoryActor)))
		{
			AddToInventory((InventoryActor)(object)inven);
		}
	}

	public void AddToInventory(InventoryActor invComp)
	{
		// Duplicates are ignored, so each actor appears once.
		if (!(invComp == null) && !Inventories.Contains(invComp))
		{
			Inventories.Add(invComp);
		}
	}

	public bool ChangeWeapon(Weapon previousWeapon)
	{
		if (NextWeapon == null)
		{
			return false;
		}
		if (previousWeapon != null)
		{
			previousWeapon.Equip(EEquipState.Equip);
		}
		NextWeapon.Equip(EEquipState.Use);
		NextWeapon = null;
		// Gun skill buffs are stopped only for the local player's human character.
		if (OwnerCharacter != null && OwnerCharacter.IsMyPlayerActor())
		{
			CharacterHuman characterHuman = OwnerCharacter as CharacterHuman;
			if (characterHuman != null && characterHuman.skillManager != null)
			{
				characterHuman.skillManager.StopAllGunSkillBuff();
			}
		}
		return true;
	}

	public bool CanChangeWeapon(Weapon currentWeapon)
	{
		Weapon weapon = null;
		// With a weapon already pending, the search continues from it, so repeated calls step
		// forward. Example: with A, B, C and current A, calls give B, then C, then wrap to A.
		weapon = ((!(NextWeapon != null)) ? FindNextWeapon(currentWeapon) : FindNextWeapon(NextWeapon));
		if (weapon != null)
		{
			NextWeapon = weapon;
		}
		return weapon != null;
	}

	public void SetNextWeapon(Weapon wp)
	{
		// Only weapons already in Inventories can be queued.
		if (!(wp == null) && Inventories.Contains(wp))
		{
			NextWeapon = wp;
		}
	}

	/// <summary>
	/// Returns the first weapon after currentWeapon in list order. If there is none, or
	/// currentWeapon is not listed, it returns the first weapon in the list, which may be
	/// currentWeapon itself; it returns null only when the list has no weapon.
	/// </summary>
	public Weapon FindNextWeapon(Weapon currentWeapon)
	{
		bool flag = false;
		Weapon result = null;
		for (int i = 0; i < Inventories.Count; i++)
		{
			if (Inventories[i] == currentWeapon)
			{
				flag = true;
			}
			else if (flag && Inventories[i].IsSameOrSubClass(typeof(Weapon)))
			{
				result = (Weapon)(object)Inventories[i];
				break;
			}
		}
		if (result == null)
		{
			for (int j = 0; j < Inventories.Count; j++)
			{
				if (Inventories[j].IsSameOrSubClass(typeof(Weapon)))
				{
					result = (Weapon)(object)Inventories[j];
					break;
				}
			}
		}
		return result;
	}

	public int GetInventoryIndex(Weapon currentWeapon)
	{
		for (int i = 0; i < Inventories.Count; i++)
		{
			if (Inventories[i] == currentWeapon)
			{
				return i;
			}
		}
		// A missing weapon returns 0, the same as the index of the first entry.
		return 0;
	}
}
