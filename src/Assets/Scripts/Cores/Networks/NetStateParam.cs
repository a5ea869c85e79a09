using UnityEngine;

namespace Assets.Scripts.Cores.Networks
{
	/// <summary>
	/// The extra values of a move-state change sent to and received from other players.
	/// </summary>
	public class NetStateParam
	{
		public GameActor actorVar1;
		public Vector3 vecVar1;
		public Quaternion rotVar1;
		public float floatVar1;
	}
}
