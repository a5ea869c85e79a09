/*
 * Shows one of two cartridge objects by activating it and deactivating the other. Unassigned
 * objects are skipped.
 */
using UnityEngine;

public class SimpleCatridgeControl : MonoBehaviour
{
	public GameObject rightCatridge;
	public GameObject leftCatridge;

	public void SetDirection(bool bLeft)
	{
		if (bLeft)
		{
			if (rightCatridge != null)
				rightCatridge.SetActive(false);
			if (leftCatridge != null)
				leftCatridge.SetActive(true);
		}
		else
		{
			if (rightCatridge != null)
				rightCatridge.SetActive(true);
			if (leftCatridge != null)
				leftCatridge.SetActive(false);
		}
	}
}
