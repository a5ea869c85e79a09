/// <summary>
/// The common base of what an actor fires or holds: weapons and projectiles. It reaches the
/// match's vibration so that the local player's shots shake the device.
/// </summary>
public class WeaponBase : GameActor
{
	public SF_Vibration vibComp
	{
		get { return SF_Vibration.instance; }
	}
}
