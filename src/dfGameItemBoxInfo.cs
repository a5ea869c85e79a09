/*
 * Describes a spawnable item box row whose prefab is cached on load and used by Create to build a
 * GameActor.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using UnityEngine;

/// <summary>
/// Item box a level spawns: its prefab, loaded like the other spawnable rows.
/// </summary>
[Serializable]
public class dfGameItemBoxInfo : dfFactoryItemBase, IActorSpawnInterface
{
	public string objPrefabName = string.Empty;
	public string objDirName = string.Empty;

	[NonSerialized]
	private GameObject _prefab;

	/// <summary>
	/// Loads the prefab once from the Effects category; it stays null if either name is empty.
	/// </summary>
	public override void OnLoad()
	{
		if (_prefab == null && !string.IsNullOrEmpty(objPrefabName) && !string.IsNullOrEmpty(objDirName))
			_prefab = Core.Presenter.Get<ResourceManager>().Get(objDirName, objPrefabName, ResourceManager.ResourceCategory.Effects, typeof(GameObject)) as GameObject;
	}

	/// <summary>
	/// Adds the directory name so its bundle gets collected; the set drops repeats.
	/// </summary>
	public void CollectBundleInfos(ref HashSet<string> infos)
	{
		if (!string.IsNullOrEmpty(objPrefabName) && !string.IsNullOrEmpty(objDirName))
			infos.Add(objDirName);
	}

	/// <summary>
	/// Relies on OnLoad having already cached _prefab.
	/// </summary>
	public GameActor Create(int actorID, int ownerID, uint netID, int Level, int starPoint, Vector3 position, Quaternion rotation)
	{
		return CreateActor(_prefab, actorID, ownerID, netID, Level, position, rotation);
	}

	public ActorInventoryInfo[] GetDefaultInventory()
	{
		return null;
	}
}
