/*
 * On Awake, swaps the skybox material's shader for the one Shader.Find returns under the same
 * name, keeping the old shader if none is found.
 */
using UnityEngine;

public class SkyBoxSetting : MonoBehaviour
{
	public Material skyBox;

	private void Awake()
	{
		string name = skyBox.shader.name;
		Shader shader = Shader.Find(name);
		if (shader != null)
		{
			skyBox.shader = shader;
		}
	}
}
