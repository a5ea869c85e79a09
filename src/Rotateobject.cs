/*
 * Spins the object about its local Y axis at speed degrees per second.
 */
using UnityEngine;

public class Rotateobject : MonoBehaviour
{
	public float speed;

	private void Update()
	{
		base.transform.Rotate(new Vector3(0f, speed * Time.deltaTime, 0f));
	}
}
