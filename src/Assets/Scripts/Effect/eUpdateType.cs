using System;
using UnityEngine;
using MaskingInteractions;
using Assets.Scripts.World;
using Assets.Scripts.BSystem;
using Assets.Scripts.Utility;
using Assets.Scripts.Factory.FactoryItems;
using Assets.Scripts.Cores.Apps.Saves;
using Assets.Scripts.InGame.Effect;
namespace Assets.Scripts.Effect
{
	/// <summary>
	/// Unity serializes enums as integers, so renumbering changes saved values. No is 0 and is the
	/// default.
	/// </summary>
	[System.Serializable]
	public enum eUpdateType
	{
		No,
		Yes,
		Init,
	}
}
