using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;

/// <summary>
/// A pooled tracer of a hit-scan shot: it flies from the muzzle to the hit point at its speed and
/// goes back to its pool on arrival.
/// </summary>
public class Bullet : MonoBehaviour
{
	private string _poolKey;
	private Vector3 _destination;
	private float _speed;
	private bool _flying;

	public void Initialize(string poolKey)
	{
		_poolKey = poolKey;
	}

	public void SetBulletInfo(Vector3 from, Vector3 to, Quaternion rotation, float speed)
	{
		transform.position = from;
		transform.rotation = rotation;
		_destination = to;
		_speed = speed;
		_flying = true;
	}

	private void Update()
	{
		if (!_flying)
			return;

		transform.position = Vector3.MoveTowards(transform.position, _destination, _speed * Time.deltaTime);
		if (transform.position == _destination)
		{
			_flying = false;
			Core.Presenter.Get<ResourceManager>().Despawn(_poolKey, gameObject);
		}
	}
}
