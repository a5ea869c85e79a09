/*
 * Three ways to compare a value with a clear value; Count is 3.
 */
using UnityEngine;
namespace Assets.Scripts.Quest
{
	public enum ECheckValueType
	{
		Equal_ClearValue,
		Over_ClearValue,
		Greater_ClearValue,
		Count
	}
}
