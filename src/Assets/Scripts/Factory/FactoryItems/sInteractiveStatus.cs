/*
 * Serializable value struct holding level, defensive power and health as integers.
 */
using System;
using UnityEngine;
using Assets.Scripts.Utility;
namespace Assets.Scripts.Factory.FactoryItems
{
	[System.Serializable]
	public struct sInteractiveStatus
	{
		public int level;
		public int defensivePower;//방어력
		public int health;
	}
}
