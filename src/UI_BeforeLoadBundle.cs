using System;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using UnityEngine;

/// <summary>
/// The UI that works before any bundle is loaded: the wait message (LoadWait) and the system
/// popups (message, restart, quit, retry...). A popup stays open until one of its buttons is
/// clicked; the button closes it and then runs its action. Actions that belong to a scene object
/// are sent to it by message, since that object may not exist in every scene.
/// </summary>
public class UI_BeforeLoadBundle : Presenter
{
    /// <summary>
    /// A system popup, on an object of its own under this UI: the one-button popup that callers
    /// find and close.
    /// </summary>
    public class SystemPopup : Pop_OneButton
    {
        public string Message;
        public readonly List<string> Buttons = new List<string>();
        public readonly List<Action> Actions = new List<Action>();

        public override void ClosePopup()
        {
            GetComponentInParent<UI_BeforeLoadBundle>()._Close(this);
        }
    }

    private const int _TEXT_OK = 1;
    private const int _TEXT_CANCEL = 2;
    private const int _TEXT_DISCONNECTED = 10027;
    private const int _TEXT_RECONNECT = 10028;

    public LoadWait _loadWait;
    public string _backgroundSprite = "LoadWait_BG";

    public bool RefreshLobbyData_Loading { get; set; }

    public bool IsShowLoadWaitUI { get; private set; }
    public string LoadWaitMessage { get; private set; }

    /// <summary>
    /// Open popups, the one on top last.
    /// </summary>
    public List<SystemPopup> Popups { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Popups = new List<SystemPopup>();
        LoadWaitMessage = string.Empty;
    }

    public void Start_LoadWaitUI(string msg, bool bShowBackground)
    {
        LoadWait loadWait = _GetLoadWait();
        loadWait.gameObject.SetActive(true);
        IsShowLoadWaitUI = true;
        SetMsg_LoadWaitUI(msg, bShowBackground);
    }

    public void End_LoadWaitUI()
    {
        if (_loadWait != null)
            _loadWait.gameObject.SetActive(false);
        IsShowLoadWaitUI = false;
    }

    public void SetMsg_LoadWaitUI(string msg, bool bShowBackground)
    {
        LoadWaitMessage = msg;
        if (_loadWait == null)
            return;
        _loadWait.SetMsg(msg);
        _loadWait.SetBackGroundImage(bShowBackground ? _backgroundSprite : string.Empty);
    }

    /// <summary>
    /// The language table text of the index followed by the suffix, e.g. a step count "(3/8)".
    /// </summary>
    public void SetMsg_LoadWaitUI(int languageIndex, string suffix, bool bShowBackground)
    {
        SetMsg_LoadWaitUI(LanguageManager.GetInstance().GetTextLanguageTable(languageIndex) + suffix, bShowBackground);
    }

    public void Popup_Messagebox(string msg)
    {
        _Open(msg).Add(_TEXT_OK, null);
    }

    /// <summary>
    /// A notice without buttons; it stays until CloseAllPopups.
    /// </summary>
    public void Popup_Messagebox_Nonbutton(string msg)
    {
        _Open(msg);
    }

    public void Popup_Restart(string msg)
    {
        _Open(msg).Add(_TEXT_OK, () => _Send("PluginManager", "RestartGame", null));
    }

    public void Popup_NetworkDisconnected(string msg)
    {
        _Open(msg).Add(_TEXT_OK, () => _Send("GameUI", "Exit_NetworkDisconnected", null));
    }

    public void Popup_ErrorAndQuit(string msg)
    {
        _Open(msg).Add(_TEXT_OK, Application.Quit);
    }

    public void Popup_StoreUpdate(string msg, string url)
    {
        _Open(msg).Add(_TEXT_OK, () =>
        {
            Application.OpenURL(url);
            Application.Quit();
        });
    }

    /// <summary>
    /// Asks whether to leave the match.
    /// </summary>
    public void Popup_ExitGame(string msg)
    {
        _Open(msg).Add(_TEXT_OK, () => _Send("GameUI", "ExitBtnClick_UserQuit", false)).Add(_TEXT_CANCEL, null);
    }

    /// <summary>
    /// Training time is over: try again, or leave the match.
    /// </summary>
    public void Popup_TrainingRetry(string msg)
    {
        _Open(msg).Add(_TEXT_OK, () => _Send("GameUI", "OnClick_Popup_Training_Retry", null)).Add(_TEXT_CANCEL, () => _Send("GameUI", "ExitBtnClick_UserQuit", true));
    }

    /// <summary>
    /// Asks whether to load the game account linked to the platform account.
    /// </summary>
    public void Popup_AccountLoad(string msg)
    {
        _Open(msg).Add(_TEXT_OK, () => _Send("LobbyScene", "AccountLoadForAccountLink", true)).Add(_TEXT_CANCEL, () => _Send("LobbyScene", "AccountLoadForAccountLink", false));
    }

    public void Popup_ClanDonation(string msg)
    {
        _Open(msg).Add(_TEXT_OK, () => _Send("PopClan_Donation", "OnClick_Donation_OK", null)).Add(_TEXT_CANCEL, null);
    }

    /// <summary>
    /// The lobby server did not answer: connect again.
    /// </summary>
    public void Popup_RetryConnect_LobbyServer()
    {
        LanguageManager language = LanguageManager.GetInstance();
        _Open(language.GetTextLanguageTable(_TEXT_DISCONNECTED) + "\n" + language.GetTextLanguageTable(_TEXT_RECONNECT)).Add(_TEXT_OK, () => _Send("LobbyScene", "ConnectLobbyServer_Req", null));
    }

    /// <summary>
    /// Clicks a button of the popup on top: the popup closes and the button's action runs.
    /// </summary>
    public void ClickButton(int button)
    {
        if (Popups.Count == 0)
            return;
        SystemPopup popup = Popups[Popups.Count - 1];
        if (button < 0 || button >= popup.Buttons.Count)
            return;
        _Close(popup);
        if (popup.Actions[button] != null)
            popup.Actions[button]();
    }

    public void CloseAllPopups()
    {
        while (Popups.Count > 0)
            _Close(Popups[0]);
    }

    /// <summary>
    /// Before a restart: closes everything and removes the wait UI.
    /// </summary>
    public void Destroy()
    {
        CloseAllPopups();
        if (_loadWait != null)
            UnityEngine.Object.Destroy(_loadWait.gameObject);
        _loadWait = null;
        IsShowLoadWaitUI = false;
    }

    private PopupBuilder _Open(string msg)
    {
        GameObject obj = new GameObject("SystemPopup");
        obj.transform.SetParent(transform);
        SystemPopup popup = obj.AddComponent<SystemPopup>();
        popup.Message = msg;
        Popups.Add(popup);
        return new PopupBuilder(popup);
    }

    private void _Close(SystemPopup popup)
    {
        Popups.Remove(popup);
        UnityEngine.Object.Destroy(popup.gameObject);
    }

    private struct PopupBuilder
    {
        private readonly SystemPopup _popup;

        public PopupBuilder(SystemPopup popup)
        {
            _popup = popup;
        }

        public PopupBuilder Add(int textIndex, Action action)
        {
            _popup.Buttons.Add(LanguageManager.GetInstance().GetTextLanguageTable(textIndex));
            _popup.Actions.Add(action);
            return this;
        }
    }

    private LoadWait _GetLoadWait()
    {
        if (_loadWait == null)
            _loadWait = FindObjectOfType<LoadWait>();
        if (_loadWait == null)
        {
            GameObject obj = new GameObject("LoadWait");
            obj.transform.SetParent(transform);
            _loadWait = obj.AddComponent<LoadWait>();
            _loadWait._msgLabel = new GameObject("Msg").AddComponent<UILabel>();
            _loadWait._msgLabel.transform.SetParent(obj.transform);
            _loadWait._bgImage = new GameObject("BG").AddComponent<UISprite>();
            _loadWait._bgImage.transform.SetParent(obj.transform);
        }
        return _loadWait;
    }

    /// <summary>
    /// Calls the handler on the live object of the named script, if the current scene has one.
    /// </summary>
    private static void _Send(string scriptName, string method, object value)
    {
        foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
        {
            if (behaviour.GetType().Name != scriptName)
                continue;
            if (value == null)
                behaviour.SendMessage(method);
            else
                behaviour.SendMessage(method, value);
            return;
        }
    }
}
