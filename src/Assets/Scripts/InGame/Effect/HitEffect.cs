using UnityEngine;

namespace Assets.Scripts.InGame.Effect
{
	/// <summary>
	/// The level's table of impact effects: one effect prefab per physic material that a shot can hit.
	/// </summary>
	public class HitEffect : MonoBehaviour
	{
		public sHitEffectInfo[] materialEffects = new sHitEffectInfo[0];
	}
}
