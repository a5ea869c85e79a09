/*
 * Serializable three-state update flag: No is 0, Yes is 1, Init is 2.
 */
using System;
using UnityEngine;
using Assets.Scripts.Utility;
using Assets.Scripts.Factory.FactoryItems;
using Assets.Scripts.InGame.Effect;
namespace Assets.Scripts.Effect
{
	[System.Serializable]
	public enum eUpdateType
	{
		No,
		Yes,
		Init,
	}
}
