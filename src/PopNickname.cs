/*
 * Lets the player choose a nickname: the OK button is enabled only once the input holds at least
 * two characters, and submitting checks the length and allowed characters locally before
 * SFManager.ResultNickName asks the server to register the name. EnterPopUp clears the warning
 * text and the bUserInputted flag, then re-evaluates the button against whatever text is still in
 * the input. EnterInput stores the text in the nick field before starting _Wait, which reads that
 * field. A server success sets bUserInputted and closes the popup. A failure shows a message
 * chosen by the error code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Assets.Scripts.Cores;
using Utility_LobbyUI = Assets.Scripts.Utility.UIUtil;
using Utility_Util = Assets.Scripts.Utility.Util;

public class PopNickname : PopUpPage
{
    public UIInput uiinput;
    public UIButton bt_ok;
    public GameObject description;
    public GameObject warningdescription;
    public GameObject warningBG;

    /// <summary>
    /// False after every EnterPopUp and set true only when the server accepts the name, so other
    /// code can read whether a nickname was registered.
    /// </summary>
    public bool bUserInputted { get; private set; }
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened popup.
    /// </summary>
    public static PopNickname instance = null;

    string nick;

    void Awake()
    {
        instance = this;
        bPopUpOpen = true;

        // OK starts disabled until ChangeName sees at least two characters.
        bt_ok.SetState(UIButtonColor.State.Disabled, true);
    }
    public override void EnterPopUp()
    {

        ChangeDescription(false);
        this.bUserInputted = false;
        // Re-evaluated on each open so the button matches text left in the input from an earlier
        // visit.
        ChangeName();

        base.EnterPopUp();
    }
    public override void ClosePopUp()
    {
        base.ClosePopUp();
    }
    /// <summary>
    /// Shows either the normal description or the warning together with its background, never both.
    /// </summary>
    private void ChangeDescription(bool iswarning)
    {
        description.SetActive(!iswarning);
        warningdescription.SetActive(iswarning);
        warningBG.SetActive(iswarning);
    }
    /// <summary>
    /// Toggles OK on the input's current length, touching state only when it actually changes; the
    /// collider is toggled too so a disabled button also ignores clicks.
    /// </summary>
    public void ChangeName()
    {
        if (uiinput.value.Length >= 2)
        {
            if (bt_ok.state == UIButtonColor.State.Disabled)
            {
                bt_ok.SetState(UIButtonColor.State.Normal, true);
                bt_ok.GetComponent<Collider>().enabled = true;
            }
        }
        else
        {
            if (bt_ok.state != UIButtonColor.State.Disabled)
            {
                bt_ok.SetState(UIButtonColor.State.Disabled, true);
                bt_ok.GetComponent<Collider>().enabled = false;
            }
        }
        uiinput.label.MakePixelPerfect();
    }

    public void EnterInput()
    {

        ChangeDescription(false);
        this.nick = uiinput.value;
        // Only lengths 2 through 8 pass. An empty, 1-character or 9-character name shows the
        // warning and message 137, while "AB" continues.
        if (nick.Length <= 1 || nick.Length > 8)
        {
            ChangeDescription(true);
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Utility_Util.GetStringLanguageTable(137));
            return;
        }

		// A character-rule failure shows message 139 but leaves the normal description visible.
		bool check = Utility_LobbyUI.IsPossibleNick(nick);
        if (!check)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Utility_Util.GetStringLanguageTable(139));
            return;
        }

        StartCoroutine("_Wait");
    }

    public IEnumerator _Wait()
    {
        bool success = false;
        int errorCode = -1;
        string strno = string.Empty;
        // The callback writes the captured locals, which are read once the inner coroutine
        // finishes. A non-empty strno is wrapped in a colour tag before it goes into message 138.
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().ResultNickName(nick, (bSuccess, _errorCode, _strno) =>
        {
            success = bSuccess;
            errorCode = _errorCode;
            if (!string.IsNullOrEmpty(_strno))
            {
                strno = Utility_LobbyUI.BBColor(_strno, "e3a51a");
            }
        }));

        if (success)
        {
            this.bUserInputted = true;
            this.ClosePopUp();
        }
        else
        {
            // -999 opens the restart popup. -60 and -61 share message 140, -35 fills message 138
            // with strno, and any other negative code shows 141. A failure with a code of 0 or
            // more shows nothing and leaves the popup open.
            if (errorCode == -999)
            {
                Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Restart(Utility_Util.GetStringLanguageTable(7057));
            }
            else if (errorCode == -60)
            {
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Utility_Util.GetStringLanguageTable(140));
            }
            else if (errorCode == -61)
            {
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Utility_Util.GetStringLanguageTable(140));
            }
            else if (errorCode == -35)
            {
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Utility_Util.GetIntLanguageTable(138, Utility_Util.GetStringLanguageTable(10048), strno));
            }
            else if (errorCode < 0)
            {
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Utility_Util.GetStringLanguageTable(141));
            }
        }
    }
}
