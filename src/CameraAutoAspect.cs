/*
 * When the screen is noticeably wider than the target aspect, narrows the camera viewport and
 * centres it horizontally, leaving side bars.
 */
using UnityEngine;

public class CameraAutoAspect : MonoBehaviour
{
	float fTargetAspectio;
	float fCurrentAspectio;

	public float fTargetWidthRatio = 16;
	public float fTargetHeightRatio = 9;
 
	void Start()
	{
		fTargetAspectio = fTargetWidthRatio / fTargetHeightRatio;
		fCurrentAspectio = (float)Screen.width / (float)Screen.height;

		float w;

		// A 2560x1080 screen (ratio 2.37) against 16:9 (1.78) gives f≈1.33, width w≈0.75 and
		// x≈0.125; at f of 1.1 or less the viewport stays full.
		float f = fCurrentAspectio / fTargetAspectio;

		Camera camera = this.GetComponent<Camera>();
		if (f > 1.1f)
		{
			if (camera.orthographic)
			{
				camera.orthographicSize = f;
			}

			w = 1f / f;
			Rect rect = camera.rect;
			rect.width = w;
			rect.height = 1f;
			rect.x = (1f - w) / 2f;
			rect.y = 0f;

			camera.rect = rect;
		}

	}

	void Update()
	{
		float w;
		float f = fCurrentAspectio / fTargetAspectio;
		 
		Camera camera = this.GetComponent<Camera>();
		// Reapplies the same viewport only while the camera's rect is full width, using the aspect
		// values from Start, and also sets a black background.
		if (camera.rect.width >= 1f)
		{
			if (f > 1.1f)
			{
				if (camera.orthographic)
				{
					camera.orthographicSize = f;
				}
				 
				w = 1f / f;
				 
				Rect rect = camera.rect;
				rect.width = w;
				rect.height = 1f;
				rect.x = (1f - w) / 2f;
				rect.y = 0f;
				camera.rect = rect;

				camera.backgroundColor = Color.black;
			}
			else
			{
				return;
			}
		}
	}
}
