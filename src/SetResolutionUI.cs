/*
 * Sets a sprite's height once on Awake from the screen aspect ratio.
 */
using UnityEngine;

public class SetResolutionUI : MonoBehaviour
{
	public UISprite sprite;
	public float fConstWidth;

	void Awake()
	{
		float defaultRatio = 16.0f / 9.0f;
		float currentRatio = (float)Screen.width / (float)Screen.height;
		float tmpCalc = currentRatio / defaultRatio;

		if(tmpCalc > 1.1f)
		{
			sprite.height = 720;
		}
		else
		{
			// fConstWidth is truncated to int; a 1280x1024 screen with 1280 gives 1024.
			int tmpHeight = (Screen.height * (int)fConstWidth) / Screen.width;
			sprite.height = tmpHeight;
		}
	}
}
