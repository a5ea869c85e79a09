/*
 * Shows a confirm-or-cancel message. Its text comes either directly as a string or from a numeric
 * message type that selects the language-table text and button labels. OkBtnClick closes the popup
 * and runs the registered action once. ClosePopUp closes without running the action and, for types
 * 7, 8 and 9, notifies the lobby or global UI.
 */
using UnityEngine;

using Assets.Scripts.Cores;
using Assets.Scripts.Utility;

public class PopMessageStep : PopUpPage
{
    public UILabel uiText;

    public UILabel uiText_BB;

    public UILabel uiCancelText;
    public UILabel uiOKText;

    public BoxCollider cancleButtonCollider;
    public BoxCollider closeButtonCollider;

    /// <summary>
    /// Holds the type passed to the int overload. ClosePopUp reads it to choose a follow-up and
    /// then resets it to 0.
    /// </summary>
    int msgtype = 0;

    void Awake()
    {
        bPopUpOpen = true;
    }

    public override void EnterPopUp(ProcessAction Func, int msgType)
    {
        base.EnterPopUp(Func, msgType);

        uiCancelText.text = Util.GetStringLanguageTable(350); // 취소
        uiOKText.text = Util.GetStringLanguageTable(323); // 확인

        // The numeric path always uses the plain label; only the string path can switch to the BB
        // label.
        uiText.gameObject.SetActive(true);
        uiText_BB.gameObject.SetActive(false);

        SetText(msgType);

        // The colliders are re-enabled on each numeric opening; null references are skipped.
        if (cancleButtonCollider != null)
            cancleButtonCollider.enabled = true;
        if (closeButtonCollider != null)
            closeButtonCollider.enabled = true;
    }

    public override void EnterPopUp(ProcessAction Func, string msg)
    {
        base.EnterPopUp(Func, msg);

        uiCancelText.text = Util.GetStringLanguageTable(350); // 취소
        uiOKText.text = Util.GetStringLanguageTable(323); // 확인

        SetText(msg);
    }


    public override void ClosePopUp()
    {
        base.ClosePopUp();

        if (0 != msgtype)
        {
            if (7 == msgtype)
            {
                // Type 7 calls LobbyUI's ProcecssShowPopups after closing. Types 8 and 9 call
                // GlobalUI.PopUpClose.
                LobbyUI.instance.ProcecssShowPopups();
            }
            else if (8 == msgtype || 9 == msgtype)
            {
                GlobalUI.instance.PopUpClose();
            }
        }

        msgtype = 0;
    }

    public void ClosePopUpForClick()
    {
        ClosePopUp();
    }

    public void SetText(string msg)
    {
        msg = msg.Replace("NN", "\n");

        // Text containing the [-] tag goes to uiText_BB and other text goes to uiText, so only one
        // label is active.
        bool hasBBcode = msg.Contains("[-]");

        uiText.gameObject.SetActive(!hasBBcode);
        uiText_BB.gameObject.SetActive(hasBBcode);

        if (hasBBcode)
            uiText_BB.text = msg;
        else
            uiText.text = msg;
    }

    void SetText(int msgType)
    {
        msgtype = msgType;

        string ModeText = string.Empty;
        uiCancelText.text = Util.GetStringLanguageTable(350); // 취소
        uiOKText.text = Util.GetStringLanguageTable(323); // 확인

        // Types 2 and 7, and any unlisted type such as 3, leave the message empty. Types 7, 8 and
        // 9 also change the OK label.
        switch (msgType)
        {
            case 1:
                ModeText = Util.GetStringLanguageTable(7079);
                break;
            case 2:
                ModeText = string.Empty;
                break;
            case 4:
                ModeText = Util.GetStringLanguageTable(7080);
                break;
            case 5:
                ModeText = Util.GetStringLanguageTable(7081);
                break;
            case 6:
                ModeText = Util.GetStringLanguageTable(7082);
                break;
            case 7:
                uiCancelText.text = Util.GetStringLanguageTable(350); // 취소
                uiOKText.text = Util.GetStringLanguageTable(513); // 사용
                break;
            case 8:
                ModeText = Util.GetStringLanguageTable(7151);
                uiCancelText.text = Util.GetStringLanguageTable(350); // 취소
                uiOKText.text = Util.GetStringLanguageTable(434); // 타격감 적용
                break;
            case 9:
                ModeText = Util.GetStringLanguageTable(7152);
                uiCancelText.text = Util.GetStringLanguageTable(350); // 취소
                uiOKText.text = Util.GetStringLanguageTable(221); // 결제하기
                break;
        }
        ModeText = ModeText.Replace("NN", "\n");
        uiText.text = ModeText;
    }

    /// <summary>
    /// OkBtn 등록된 Action Func실행
    /// </summary>
    public void OkBtnClick()
    {
        // Closes through the base and skips this class's ClosePopUp. As a result, the msgtype
        // follow-ups do not run and msgtype is not reset.
        base.ClosePopUp();
        if (ActionFunc != null)
        {
            ActionFunc();
            ActionFunc = null;
        }
    }
}
