using UnityEngine;

public class ActionButton : MonoBehaviour
{
	[HideInInspector]
	public bool	bPress;

	[HideInInspector]
	public int	iPressID = -1;

	void OnPress(bool isPressed)
	{
		// Read on press and release, so release removes the same finger ID that the press
		// registered.
		iPressID = UICamera.currentTouchID;

		if (isPressed)
		{
			bPress = true;
			if (iPressID != -1)
			{
				GameUI.instance.AddFingerID(iPressID);
			}
		}
		else
		{
			bPress = false;
			GameUI.instance.RemoveFingerID(iPressID);
			//==============================================
			// ID를 UI 상에서 SET 하고
			// 플레이어 이동을 막았다가 다시 풀어주면 버튼 누름이 풀리지 않아서 추가				 
			//==============================================			
			iPressID = -1;
		}
	}

}
