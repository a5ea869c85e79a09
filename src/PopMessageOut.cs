/*
 * Shows a message or a parsed error code; ExitApp quits the application.
 */
using UnityEngine;

using Assets.Scripts.Cores;
using Assets.Scripts.Utility;

public class PopMessageOut : PopUpPage
{
    public static PopMessageOut instance = null;
    public UILabel uiMsg;

    void Awake()
    {
        if (instance == null) { instance = this; }

        bPopUpOpen = true;
    }

    public override void EnterPopUp(string type)
    {
        uiMsg.text = type;
    }

    public override void EnterPopUp(int errorCode)
    {
        // The int is cast to eErrorCode and turned into text by UIUtil.ParseErrCode.
        uiMsg.text = UIUtil.ParseErrCode((eErrorCode)errorCode);
    }

    public override void ClosePopUp()
    {
        base.ClosePopUp();
    }

    public void ExitApp()
    {
        Application.Quit();
    }
}
