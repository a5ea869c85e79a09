/*
 * Clear scope where ALL is 0 and ONCE is 1.
 */
using UnityEngine;
namespace Assets.Scripts.Quest
{
	public enum eClearRange
	{
		ALL = 0,
		ONCE,
	}
}
