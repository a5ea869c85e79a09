/*
 * Spawns cartridge objects from a pool. Awake builds a hidden pool manager seeded with
 * cartridgePrefab, and CreateCartridge takes an instance from it, copies a given transform's
 * position and rotation, and activates it.
 */
using System;
using UnityEngine;

public class CartridgeControl : MonoBehaviour
{
	public GameObject cartridgePrefab;

	/// <summary>
	/// Created in SetObjectPoolInfo, and only when cartridgePrefab is assigned by the time Awake
	/// runs.
	/// </summary>
	private ObjectPoolManager objPoolManagerCartridge;

	// Awake is called when the script instance is being loaded.
	void Awake()
	{
		SetObjectPoolInfo();
	}

	void SetObjectPoolInfo()
	{
		if (cartridgePrefab != null)
		{
			GameObject objPoolManager = new GameObject("Object Pool Manager");
			if (objPoolManager == null)
			{
				return;
			}

			objPoolManager.AddComponent<ObjectPoolManager>();
			objPoolManagerCartridge = objPoolManager.GetComponent<ObjectPoolManager>();
			objPoolManagerCartridge.SetPooledObject(cartridgePrefab);

			objPoolManager.hideFlags = HideFlags.HideInHierarchy;
		}
	}

	public void CreateCartridge(Transform tr)
	{
		if (tr == null)
		{
			return;
		}

		GameObject cartridgeObject = objPoolManagerCartridge.GetPooledObject();
		if (cartridgeObject != null)
		{
			cartridgeObject.transform.position = tr.position;
			cartridgeObject.transform.rotation = tr.rotation;
			cartridgeObject.SetActive(true);

			// Hidden from the hierarchy window, like the pool manager object.
			cartridgeObject.hideFlags = HideFlags.HideInHierarchy;
		}
	}
}
