using System;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using UnityEngine;

/// <summary>
/// Projectile row: the prefab a weapon or skill fires and the projectile's own status.
/// </summary>
[Serializable]
public class dfProjectileInfo : dfFactoryItemBase
{
	public string objPrefabName = string.Empty;
	public string objDirName = string.Empty;
	public Status BaseStatus = new Status();

	/// <summary>
	/// Set by OnLoad; null until then.
	/// </summary>
	[NonSerialized]
	public GameObject ProjectilePrefab;

	public override void OnLoad()
	{
		if (ProjectilePrefab == null && !string.IsNullOrEmpty(objPrefabName) && !string.IsNullOrEmpty(objDirName))
			ProjectilePrefab = Core.Presenter.Get<ResourceManager>().Get(objDirName, objPrefabName, ResourceManager.ResourceCategory.Skills, typeof(GameObject)) as GameObject;
	}

	public void CollectBundleInfos(ref HashSet<string> infos)
	{
		if (!string.IsNullOrEmpty(objPrefabName) && !string.IsNullOrEmpty(objDirName))
			infos.Add(objDirName);
	}
}
