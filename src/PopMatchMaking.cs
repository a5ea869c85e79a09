/*
 * Shows the matchmaking wait popup. It counts elapsed seconds as two sprite digits, plays a tick
 * sound once per new whole second, and picks the solo or party background from the server-side
 * party flag. Starting a game or cancelling disables the cancel buttons and closes the popup.
 * Cancelling also sends the cancel request and, when the player is in a party, resets the party
 * info.
 */
using UnityEngine;

using Assets.Scripts.Cores;
using Assets.Scripts.Sound;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using Assets.Scripts.GameNetwork;

public class PopMatchMaking : PopUpPage
{
    public static PopMatchMaking instance = null;

    float fWaitTime;
    public UISprite uiWaitTime_10;
    public UISprite uiWaitTime_1;

    public UIButton[] uiCancel_btn;

    public GameObject uiBG_Solo, uiBG_Party;

    float fTickTime;

    void Awake()
    {
        if (instance == null) { instance = this; }

        bPopUpOpen = true;
    }

    public override void EnterPopUp()
    {
        fWaitTime = 0;
        // Both timers reset so each search counts from zero.
        fTickTime = 0f;

        SetEnableCancelButton(true);

        PartyInviteInfo PartyInfo = Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().PartyInviteInfo;
        SetBG(!PartyInfo.bInParty_onServer);
    }

    void SetEnableCancelButton(bool bEnable)
    {
        for (int i = 0; i < uiCancel_btn.Length; i++)
        {
            if (uiCancel_btn[i] != null)
                uiCancel_btn[i].isEnabled = bEnable;
        }
    }

    public override void ClosePopUp()
    {
        base.ClosePopUp();
    }

    void Update()
    {
        fWaitTime += Time.deltaTime;
        // Time is truncated to whole seconds, so 13.7 counts as 13. The tens and ones sprites use
        // the digits that UIUtil.DivideNumber returns for positions 1 and 0.
        int time = (int)fWaitTime;

        if (uiWaitTime_10 != null)
        {
            uiWaitTime_10.spriteName = "64_" + UIUtil.DivideNumber(1, time);
        }
        if (uiWaitTime_1 != null)
        {
            uiWaitTime_1.spriteName = "64_" + UIUtil.DivideNumber(0, time);
        }

        // The sound plays when the whole second differs from the last ticked one. It plays at most
        // once per second, and not at second zero.
        if (((int)time > 0) && (int)fTickTime != (int)time && (fWaitTime - (int)time) >= 0)
        {
            fTickTime = (int)time;
            (Core.ScenePresenter as LobbyScene).UISound.Play("UI_MatchSecond", UISound.Trigger.Custom);
        }
    }

    void SetBG(bool bSolo)
    {
        if (uiBG_Solo != null)
            uiBG_Solo.SetActive(bSolo);
        if (uiBG_Party != null)
            uiBG_Party.SetActive(!bSolo);
    }

    public void OnGameStart()
    {
        // A tutorial step index of 10000 or less marks the next game as needing the tutorial.
        bool isNeedTutorial = Util.GetTutorialStepIndex() <= 10000;
        if (isNeedTutorial)
        {
            Core.Presenter.Get<SFManager>().IsNeedTutorial = true;
        }

        // The buttons are disabled first, so no cancel can be sent while the popup closes.
        SetEnableCancelButton(false);
        ClosePopUp();
    } 

    public void OnClick_Close()
    {
        SetEnableCancelButton(false);
        NetUtil.OnSend_NG_SEARCHGAME_CANCEL_REQ();
        if (Util.IsInParty_onServer() == true)
        {
            // 매칭 취소일 경우 파티정보 초기화
            Util.InitPartyInfo();
            LobbyUI.instance.RefreshUI_MultiParty();
        }
        ClosePopUp();
    }
}
