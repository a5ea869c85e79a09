using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of copies of one prefab, kept under this object. GetPooledObject hands out a copy that
/// is not in use (inactive), making a new one when all are out; a copy goes back by deactivating.
/// </summary>
public class ObjectPoolManager : MonoBehaviour
{
	public int initialCount = 8;

	private GameObject _prefab;
	private readonly List<GameObject> _pool = new List<GameObject>();

	public void SetPooledObject(GameObject prefab)
	{
		_prefab = prefab;
		for (int i = 0; i < initialCount; i++)
			_pool.Add(CreateCopy());
	}

	public GameObject GetPooledObject()
	{
		if (_prefab == null)
			return null;

		foreach (GameObject pooled in _pool)
		{
			if (pooled != null && !pooled.activeSelf)
				return pooled;
		}

		GameObject copy = CreateCopy();
		_pool.Add(copy);
		return copy;
	}

	private GameObject CreateCopy()
	{
		GameObject copy = Instantiate(_prefab, transform);
		copy.SetActive(false);
		return copy;
	}
}
