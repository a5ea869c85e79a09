using System;

/// <summary>
/// One row of a GameFactory table, an engine asset like the other data the game loads (callers
/// test a row with `if (row)`). GameFactory fills the columns from the shipped data, sets
/// netPackageID, then calls SecureInit and Awake; OnLoad runs later, when a scene needs the row's
/// prefabs.
/// </summary>
[Serializable]
public class dfFactoryItemBase : UnityEngine.Object
{
	public int iFactoryIndex;
	public string strRepresentName = string.Empty;
	public string strDescription = string.Empty;

	[NonSerialized]
	public NetPackageUIDType netPackageID = new NetPackageUIDType();

	/// <summary>
	/// Runs once after the row is read.
	/// </summary>
	public virtual void Awake()
	{
	}

	/// <summary>
	/// Copies plain columns into their obscured twins after the row is read.
	/// </summary>
	public virtual void SecureInit()
	{
	}

	/// <summary>
	/// Loads the row's prefabs; the bundles they live in must be loaded first.
	/// </summary>
	public virtual void OnLoad()
	{
	}

	/// <summary>
	/// A copy of the row's prefab as the actor it carries, with its ids set; null (and no copy
	/// left) when there is no prefab or it has no GameActor.
	/// </summary>
	protected GameActor CreateActor(UnityEngine.GameObject prefab, int actorID, int ownerID, uint netID, int level, UnityEngine.Vector3 position, UnityEngine.Quaternion rotation)
	{
		if (prefab == null)
			return null;

		UnityEngine.GameObject obj = UnityEngine.Object.Instantiate(prefab, position, rotation) as UnityEngine.GameObject;
		GameActor actor = obj != null ? obj.GetComponent<GameActor>() : null;
		if (actor == null)
		{
			if (obj != null)
				UnityEngine.Object.Destroy(obj);
			return null;
		}

		actor.iActorID = actorID;
		actor.iOwnerActorID = ownerID;
		actor.uNetId = netID;
		actor.iFactoryIndex = iFactoryIndex;
		actor.iLevel = level;
		return actor;
	}
}
