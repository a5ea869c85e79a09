using UnityEngine;

/// <summary>
/// The yes/no buttons of a question popup; the left (no) button closes it.
/// </summary>
public class Pop_TwoButton : MonoBehaviour
{
    public void OnClickButton_L()
    {
        PopUpEnum popup = GetComponentInParent<PopUpEnum>();
        if (popup != null && GlobalUI.instance != null)
        {
            GlobalUI.instance.PopUpClose(popup.pop);
        }
    }
}
