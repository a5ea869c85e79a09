using UnityEngine;

/// <summary>
/// The pause panel GameUI opens and closes; its buttons call back into GameUI.
/// </summary>
public class PauseState : MonoBehaviour
{
	public void EnterPause()
	{
		gameObject.SetActive(true);
	}

	public void ClosePopup()
	{
		gameObject.SetActive(false);
	}
}
