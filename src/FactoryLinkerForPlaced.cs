using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Cores;
using UnityEngine;

/// <summary>
/// Sits on an actor placed in a level by hand and names the factory row that actor stands for, so
/// the loading collects the row's bundles and the level sets the actor up from it.
/// </summary>
public class FactoryLinkerForPlaced : MonoBehaviour
{
	public NetPackageUIDType netPackageID = new NetPackageUIDType();
	public int level = 1;

	private dfFactoryItemBase _GetFactoryItem()
	{
		GameFactory factory = Core.Presenter.Get<GameFactory>();
		return factory != null ? factory.GetNetPackageItem(netPackageID) : null;
	}

	/// <summary>
	/// Adds the row's bundles and queues the row for OnLoad.
	/// </summary>
	public void CollectBundleInfos(ref HashSet<string> infos, ref Queue<dfFactoryItemBase> scripts)
	{
		dfFactoryItemBase item = _GetFactoryItem();
		if (item == null)
			return;

		// Each row class declares its own CollectBundleInfos(ref HashSet<string>).
		MethodInfo collect = item.GetType().GetMethod("CollectBundleInfos", new[] { typeof(HashSet<string>).MakeByRefType() });
		if (collect != null)
		{
			object[] args = new object[] { infos };
			collect.Invoke(item, args);
			infos = (HashSet<string>)args[0];
		}

		scripts.Enqueue(item);
	}

	/// <summary>
	/// Gives the placed actor the row's index, level and status.
	/// </summary>
	public void Setup()
	{
		dfFactoryItemBase item = _GetFactoryItem();
		GameActor actor = GetComponent<GameActor>();
		if (item == null || actor == null)
			return;

		actor.iFactoryIndex = item.iFactoryIndex;
		actor.iLevel = level;
		actor.netpackageuid = new NetPackageUIDType(item.netPackageID);

		dfCharacterInfo characterInfo = item as dfCharacterInfo;
		if (characterInfo != null)
			actor.SetBaseStatus(characterInfo.GetStatus(level));
	}
}
