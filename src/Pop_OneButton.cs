using UnityEngine;

/// <summary>
/// The single button of a message popup: pressing it closes the popup it sits on. The system
/// popups (UI_BeforeLoadBundle.SystemPopup) are such popups.
/// </summary>
public class Pop_OneButton : MonoBehaviour
{
    public void OnClickButton()
    {
        ClosePopup();
    }

    public virtual void ClosePopup()
    {
        PopUpEnum popup = GetComponentInParent<PopUpEnum>();
        if (popup != null && GlobalUI.instance != null)
        {
            GlobalUI.instance.PopUpClose(popup.pop);
        }
    }
}
