/*
 * Serializable pairing of a PhysicMaterial with an effect GameObject.
 */
using UnityEngine;
namespace Assets.Scripts.InGame.Effect
{
	[System.Serializable]
	public struct sHitEffectInfo
	{
		public PhysicMaterial physicMaterial;
		public GameObject materialEffect;
	}
}
