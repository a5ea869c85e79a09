using UnityEngine;

/// <summary>
/// A factory row that can put an actor into the level.
/// </summary>
public interface IActorSpawnInterface
{
	GameActor Create(int actorID, int ownerID, uint netID, int Level, int starPoint, Vector3 position, Quaternion rotation);

	/// <summary>
	/// Items the spawned actor starts with, or null.
	/// </summary>
	ActorInventoryInfo[] GetDefaultInventory();
}
