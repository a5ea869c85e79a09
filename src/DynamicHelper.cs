using Assets.Scripts.Utility;
using UnityEngine;

/// <summary>
/// An actor's health bar on the HUD: it follows the actor's target bone (plus an offset) on screen
/// through the current camera and shows the nickname and the health gauge.
/// </summary>
public class DynamicHelper : MonoBehaviour
{
	public UILabel uiNickName;
	public UISprite uiGage;
	public Color myTeamColor = Color.green;
	public Color enemyColor = Color.red;

	private Transform _target;
	private Vector3 _offset;
	private Camera _camera;

	public void InitUI(string nickName, bool bMyTeam, Transform target, Vector3 offset)
	{
		_target = target;
		_offset = offset;
		if (uiNickName != null)
		{
			uiNickName.text = nickName;
			uiNickName.color = bMyTeam ? myTeamColor : enemyColor;
		}
		if (uiGage != null)
		{
			uiGage.color = bMyTeam ? myTeamColor : enemyColor;
			uiGage.fillAmount = 1f;
		}
	}

	/// <summary>
	/// bTarget is true while the actor was hit a moment ago; the gauge shows only then.
	/// </summary>
	public void UpdateUI(bool bTarget, float health, float maxHealth)
	{
		UpdateGage(health, maxHealth);
		if (uiGage != null)
		{
			uiGage.gameObject.SetActive(bTarget);
		}
	}

	public void UpdateGage(float health, float maxHealth)
	{
		if (uiGage != null)
		{
			uiGage.fillAmount = maxHealth > 0f ? Mathf.Clamp01(health / maxHealth) : 0f;
		}
	}

	public void SetCurrentCamera(Camera cam)
	{
		_camera = cam;
	}

	void LateUpdate()
	{
		Camera cam = _camera != null ? _camera : Camera.main;
		if (_target == null || cam == null)
		{
			return;
		}
		Vector3 screenPos = cam.WorldToScreenPoint(_target.position + _offset);
		// Behind the camera the projection mirrors, so the bar is moved off screen instead.
		transform.localPosition = screenPos.z > 0f ? UIUtil.ConvertPosToUI(screenPos) : new Vector3(0f, -10000f, 0f);
	}
}
