/*
 * Attaches one public integer slot index to its GameObject.
 */
using UnityEngine;

public class SlotIndex : MonoBehaviour
{
	public int slotIndex;
}
