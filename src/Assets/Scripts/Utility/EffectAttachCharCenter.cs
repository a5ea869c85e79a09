using UnityEngine;

namespace Assets.Scripts.Utility
{
	/// <summary>
	/// Keeps an effect on the ground under its actor's centre, facing the way the actor faces.
	/// </summary>
	public class EffectAttachCharCenter : MonoBehaviour
	{
		public GameActor ownerActor;

		private void LateUpdate()
		{
			if (ownerActor == null)
				return;
			transform.position = ownerActor.GroundLocation(ownerActor.collisionCenter, 0.0f);
			transform.rotation = Quaternion.LookRotation(new Vector3(ownerActor.forward.x, 0.0f, ownerActor.forward.z).normalized);
		}
	}
}
