/*
 * Shows a short message that closes itself after three seconds or on a tap, and then runs any
 * action registered with it.
 */
using UnityEngine;

using Assets.Scripts.Utility;

public class PopMessage : PopUpPage
{
    public static PopMessage instance = null;
    public UILabel uiMsg;
    private const float AUTO_DESTROY_TIME = 3.0f;
    public float fAutoDestroyTime = AUTO_DESTROY_TIME;

    void Awake()
    {
        if (instance == null) { instance = this; }

        bPopUpOpen = true;
    }

    public override void EnterPopUp()
    {
        EnterPopUp(string.Empty);
    }
    public override void EnterPopUp(string type)
    {
        fAutoDestroyTime = AUTO_DESTROY_TIME;
        // NN in the text becomes a line break, so "AANNBB" shows on two lines.
        uiMsg.text = type.Replace("NN", "\n");
    }

    public override void EnterPopUp(ProcessAction Func, string type)
    {
        // The base stores the action; the string overload then sets the text and restarts the
        // timer.
        base.EnterPopUp(Func, type);

        EnterPopUp(type);
    }
    
    public override void EnterPopUp(int errCode)
    {
        fAutoDestroyTime = AUTO_DESTROY_TIME;
        uiMsg.text = UIUtil.ParseErrCode((eErrorCode)errCode);
    }
    
    public override void ClosePopUp()
    {
        base.ClosePopUp();
        if (ActionFunc != null)
        {
            // The action is cleared after it runs, so it fires only once.
            ActionFunc();
            ActionFunc = null;
        }
    }

    void Update()
    {
        fAutoDestroyTime -= Time.deltaTime;

        if (fAutoDestroyTime < 0)
        {
            ClosePopUp();
        }
        else if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
        {
            // A tap while more than 2.9 seconds remain does nothing.
            if (fAutoDestroyTime < (AUTO_DESTROY_TIME - 0.1f))
            {
                ClosePopUp();
            }
        }
    }
}
