/*
 * Serializable slot roles; SlotCount is 5, with DisableSlot and None after it.
 */
using System;
namespace Assets.Scripts.User
{
	[System.Serializable]
	public enum UserSlotType
	{
		Master,
		Mercenary1,
		Friend,
		Mercenary2,
		AI_Player,
		SlotCount,
		DisableSlot,
		None
	}
}
