using System;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using UnityEngine;

/// <summary>
/// Character row: prefab, name, the weapon family it may carry, its skills, its experience table
/// and its status per level (lvStatus[level - 1], the last entry beyond the table, Status when
/// there is no table).
/// </summary>
[Serializable]
public class dfCharacterInfo : dfFactoryItemBase, IActorSpawnInterface
{
	public string strCharacterName;
	public string strItemCode;
	public string objPrefabName = string.Empty;
	public string objDirName = string.Empty;

	public WeaponEnumType weaponAllow = WeaponEnumType.ALL;
	public EExpType eExpType = EExpType.None;
	public int[] SkillIndices = new int[] { };

	public Status Status = new Status();
	public Status[] lvStatus = new Status[] { };

	public ActorInventoryInfo[] DefaultInventory;

	[NonSerialized]
	private GameObject _prefab;

	protected virtual ResourceManager.ResourceCategory Category
	{
		get { return ResourceManager.ResourceCategory.Characters; }
	}

	public Status GetStatus(int level)
	{
		if (lvStatus == null || lvStatus.Length == 0 || level < 1)
			return Status;

		return lvStatus[Mathf.Min(level, lvStatus.Length) - 1];
	}

	public override void SecureInit()
	{
		Status.SecureInit();
		foreach (Status status in lvStatus)
			status.SecureInit();
	}

	public override void OnLoad()
	{
		if (_prefab == null && !string.IsNullOrEmpty(objPrefabName) && !string.IsNullOrEmpty(objDirName))
			_prefab = Core.Presenter.Get<ResourceManager>().Get(objDirName, objPrefabName, Category, typeof(GameObject)) as GameObject;
	}

	public void CollectBundleInfos(ref HashSet<string> infos)
	{
		if (!string.IsNullOrEmpty(objPrefabName) && !string.IsNullOrEmpty(objDirName))
			infos.Add(objDirName);
	}

	/// <summary>
	/// Null when OnLoad found no prefab or the prefab has no GameActor.
	/// </summary>
	public GameActor Create(int actorID, int ownerID, uint netID, int Level, int starPoint, Vector3 position, Quaternion rotation)
	{
		GameActor actor = CreateActor(_prefab, actorID, ownerID, netID, Level, position, rotation);
		if (actor != null)
			actor.SetBaseStatus(GetStatus(Level));
		return actor;
	}

	public ActorInventoryInfo[] GetDefaultInventory()
	{
		return DefaultInventory;
	}
}
