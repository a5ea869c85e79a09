using System;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using UnityEngine;

namespace Assets.Scripts.Factory.FactoryItems
{
	/// <summary>
	/// Destructible level object row: health and defence at level 0 and their growth per level, and
	/// the explosion shown when it breaks.
	/// </summary>
	[Serializable]
	public class dfInteractiveInfo : dfFactoryItemBase
	{
		public int health;
		public int healthPerLevel;
		public int defensivePower;
		public int defensivePowerPerLevel;
		public string explosionPrefabName = string.Empty;
		public string explosionDirName = string.Empty;

		/// <summary>
		/// Set by OnLoad.
		/// </summary>
		[NonSerialized]
		public GameObject ExplosionPrefab;

		public override void OnLoad()
		{
			if (ExplosionPrefab == null && !string.IsNullOrEmpty(explosionPrefabName) && !string.IsNullOrEmpty(explosionDirName))
				ExplosionPrefab = Core.Presenter.Get<ResourceManager>().Get(explosionDirName, explosionPrefabName, ResourceManager.ResourceCategory.Effects, typeof(GameObject)) as GameObject;
		}

		public void CollectBundleInfos(ref HashSet<string> infos)
		{
			if (!string.IsNullOrEmpty(explosionPrefabName) && !string.IsNullOrEmpty(explosionDirName))
				infos.Add(explosionDirName);
		}
	}
}
