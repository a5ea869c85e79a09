/*
 * Set ability record: set number and name, a count, ability type with display name, and float
 * value.
 */
using UnityEngine;
namespace Assets.Scripts.User
{
	public struct sCARTRIDGE_SET_ABILITYDATA
	{
		public int SetNo;
		public string Set_Name;
		public int Count;
		public EAbilityType SetAbilityType;//세트효과
		public string SetAbililtyType_Name;
		public float SetValue;
	}
}
