/*
 * Wraps server calls made through a WebProcessor as Unity coroutines and copies each response into
 * game state such as the user, the game registry, lobby players and the server-IP holder. Each
 * public method starts a private coroutine, waits for it, and hands its bool result to the
 * caller's callback. A private coroutine clears the stored error code and builds a parameter list
 * whose first entry is the protocol number. It then awaits ReadyRequest and Request, applies the
 * result on success, calls EndRequest and reports. Initialize must run first, because every
 * request goes through the processor it fetches, and ErrorCode reflects only the most recent call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Interfaces;
using Assets.Scripts.Cores.Apps;
using Assets.Scripts.User;
using Assets.Scripts.Quest;

public partial class WebProtocols : Presenter, IInitializer {

    /// <summary>
    /// Callback type for the public entry points; its argument is true when the request succeeded.
    /// The lambdas passed to the private coroutines also match this shape, so both this delegate
    /// and Action&lt;bool&gt; are used for them.
    /// </summary>
    public delegate void OnProtocolComplete(bool success);

    /// <summary>
    /// Passed as the first argument to every Request and Request_IgnoreOverMax call in this class,
    /// so all protocols share the same value of 3.
    /// </summary>
    private const int _MAX_REQUEST_COUNT = 3;
    /// <summary>
    /// Shared by every request in this class; it stays null until Initialize runs, so a request
    /// started before that fails on its first use of the processor.
    /// </summary>
    private WebProcessor _processor = null;

    private int ClientVersionValue;
    private string _version = string.Empty; // 상점, 모험의서, 일퀘 조회용 버전
    private string _itemVersion = string.Empty; // 아이템 조회용 버전

    #region Properties

    public string Version {
        get {
            return _version;
        }
    }

    public string ItemVersion {
        get {
            return _itemVersion;
        }
    }

    /// <summary>
    /// Holds the outcome of the most recent request started here; a later call overwrites it, so
    /// read ErrorCode right after the matching callback fires.
    /// </summary>
    private eErrorCode errorCode;
    public eErrorCode ErrorCode
    {
        get { return errorCode; }
    }
    /// <summary>
    /// Copies the logic error code the processor recorded for the last response; it is called only
    /// on failure paths, after ReadyRequest or Request reported false.
    /// </summary>
    void SetErrorCode()
    {
        errorCode = _processor.RecvInfo.logicErrorCode;
    }
    /// <summary>
    /// Reset to SUCCESS at the start of each request so a call that succeeds does not report an
    /// error left over from an earlier call.
    /// </summary>
    void ClearErrorCode()
    {
        errorCode = eErrorCode.SUCCESS;
    }

    #endregion

    public WebProtocols()
    { }

    public void Initialize()
    {
        // Fetches the shared WebProcessor from the presenter registry; this must run before any
        // request coroutine starts.
        _processor = Core.Presenter.Get<WebProcessor>();
    }

    /// <summary>
    /// Lets a caller release the processor's current request from outside; the request coroutines
    /// otherwise call EndRequest themselves after Request.
    /// </summary>
    public void EndProtocol()
    {
        _processor.EndRequest();

    }

    private IEnumerator _ProcWebError()
    {
        yield break;
    }

    /// <summary>
    /// Generic send path used by helpers such as _GetFriendUserInfo_Clan. The caller builds
    /// paramList itself, and onComplete runs after EndRequest, so any response data is read from
    /// the processor inside the callback.
    /// </summary>
    private IEnumerator OnSend_Packet(eProtocol protocol, List<string> paramList, bool bIgnoreOverMax, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();

        // ReadyRequest reports through the lambda, and the local flag is read only after the
        // yielded coroutine has finished.
        yield return StartCoroutine(_processor.ReadyRequest(protocol, paramList, (success) => { isSuccess = success; }));
        if (!isSuccess)
        {
            // ERR_CANT_USE_NETWORK gets its own log text; every other code is logged by its name.
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("WebProtocols [" + protocol.ToString() + "] - Can't use network");
            }
            else
                Debug.LogError("WebProtocols.ReadyRequest [" + protocol.ToString() + "]  - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            onComplete(false);
            yield break;
        }

        // With bIgnoreOverMax the request goes through Request_IgnoreOverMax, and a failure there
        // is neither recorded in errorCode nor logged.
        if (bIgnoreOverMax)
            yield return StartCoroutine(_processor.Request_IgnoreOverMax(_MAX_REQUEST_COUNT, (success) => { isSuccess = success; }));
        else
            yield return StartCoroutine(_processor.Request(_MAX_REQUEST_COUNT, (success) => { isSuccess = success; }));

        // 통신 실패
        if (!isSuccess && !bIgnoreOverMax)
        {
            SetErrorCode();
            // Logging is gated by WebProcessor.ErrorMessage for this protocol, while the error
            // code is recorded either way.
            if (WebProcessor.ErrorMessage(protocol))
                Debug.LogError("WebProtocols.Request [" + protocol.ToString() + "]  - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        // EndRequest runs after both outcomes of Request, before the callback is invoked.
        _processor.EndRequest();

        // Once past ReadyRequest, a request sent with bIgnoreOverMax is reported as successful.
        // For example, if Request_IgnoreOverMax reports false, no error code is set and onComplete
        // still receives true.
        if (bIgnoreOverMax)
        {
            isSuccess = true;
        }

        onComplete(isSuccess);
    }

    /// <summary>
    /// 게임 데이터(아이템 리스트) 조회
    /// </summary>
    public IEnumerator ResearchItem(string itemVersion, bool isSell, OnProtocolComplete onComplete)
    {
        // The public entry points here share one shape: start the private coroutine, wait until it
        // finishes, then pass its captured bool to the caller's callback. The callback therefore
        // fires only after the response has been applied.
        bool isSuccess = false;
        yield return StartCoroutine(_ResearchItem(itemVersion, isSell, (success) => { isSuccess = success; }));
        onComplete(isSuccess);
    }

    /// <summary>
    /// 게임 데이터(아이템 리스트) 조회
    /// </summary>
    private IEnumerator _ResearchItem(string itemVersion, bool isSell, Action<bool> onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();

        List<string> paramList = new List<string>();

        paramList.Clear();
        // The server receives the protocol number and a Y or N flag taken from isSell. The
        // itemVersion argument is not sent and is only handed to SellItemList.Save together with
        // the result.
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_ITEM_RESEARCH));
        paramList.Add(isSell ? "Y" : "N");

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_ITEM_RESEARCH, paramList, (success) => { isSuccess = success; }));
        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_ResearchItem() - Can't use network");
            }
            else
                Debug.LogError("_ResearchItem() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(_MAX_REQUEST_COUNT, (success) => { isSuccess = success; }));
        // 통신 실패
        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_ResearchItem() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            // 판매중인 아이템 정보 저장

            SellItemList _subList = Core.Singleton.Get<SellItemList>();
            // The whole result is stored with the caller's itemVersion; nothing is saved when
            // Request fails.
            _subList.Save(itemVersion, _processor.RecvInfo.result);
        }
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    public IEnumerator LoginRequest(OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        yield return StartCoroutine(_LoginRequest((success) => { isSuccess = success; }));
        onComplete(isSuccess);
    }
    /// <summary>
    /// 가입 여부 확인
    /// </summary>
    private IEnumerator _LoginRequest(Action<bool> onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();

        List<string> paramList = new List<string>();

        paramList.Clear();
        // Parameters are appended in a fixed order: protocol number, the login type string from
        // the processor, the account, and then the language code.
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_LOGIN));
        paramList.Add(_processor.GetLoginType(Core.Singleton.Get<GameRegistry>().User.LoginType));
        paramList.Add(Core.Singleton.Get<GameRegistry>().User.Account);

        string _language = string.Empty;

        // Maps the device language to a short code. Korean sends KO, while any language outside
        // the five listed, for example German, sends UNKNOWN.
        if (Application.systemLanguage == SystemLanguage.English)
            _language = "EN";
        else if (Application.systemLanguage == SystemLanguage.Japanese)
            _language = "JP";
        else if (Application.systemLanguage == SystemLanguage.Korean)
            _language = "KO";
        else if (Application.systemLanguage == SystemLanguage.Thai)
            _language = "TH";     
        else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
            _language = "ZH-CN";
        else
            _language = "UNKNOWN";

        paramList.Add(_language);

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_LOGIN, paramList, (success) => { isSuccess = success; }));
        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_LoginRequest() - Can't use network");
            }
            else
                Debug.LogError("_LoginRequest() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(_MAX_REQUEST_COUNT, (success) => { isSuccess = success; }));
        // 통신 실패
        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_LoginRequest() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            // Row 0 of the result decides the path. A ustatus of U marks the begin scene as
            // waiting for drop-out and stores only the usn; any other status, or no ustatus at
            // all, loads the full login data.
            if(_processor.RecvInfo.result.ContainsKey("ustatus", 0))
            {
                if (_processor.RecvInfo.result.GetValue("ustatus", 0) == "U")
                {
                    // A BeginScene object must be present in the loaded scene whenever the status
                    // is U.
                    GameObject.FindObjectOfType<BeginScene>().isWaitingDropOut = true;
                    Core.Singleton.Get<GameRegistry>().User.USN = _processor.RecvInfo.result.GetValue<long>("usn", 0);
                }
                else
                {
                    Core.Singleton.Get<GameRegistry>().User.SetLoginData(_processor.RecvInfo.result);
                }
            }
            else
            {
                Core.Singleton.Get<GameRegistry>().User.SetLoginData(_processor.RecvInfo.result);
            }
        }
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    public IEnumerator LoginRequest_NEW(OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        yield return StartCoroutine(_LoginRequest_NEW((success) => { isSuccess = success; }));
        onComplete(isSuccess);
    }
    /// <summary>
    /// 가입 여부 확인
    /// </summary>
    private IEnumerator _LoginRequest_NEW(Action<bool> onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();

        List<string> paramList = new List<string>();

        paramList.Clear();
        // Same flow as _LoginRequest with more parameters, in this order: protocol number, login
        // type, account, OS code, market code, the fixed string kr, language, platform code,
        // time-zone ID and time-zone offset.
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_LOGIN_NEW));
        paramList.Add(_processor.GetLoginType(Core.Singleton.Get<GameRegistry>().User.LoginType));
        paramList.Add(Core.Singleton.Get<GameRegistry>().User.Account);
        paramList.Add(Convert.ToString((int)PluginUtils.GetOS_Code()));
        paramList.Add(Convert.ToString((int)PluginUtils.GetMarketCode()));
        paramList.Add("kr");
        string _language = string.Empty;

        // Same language mapping as _LoginRequest; only the order of the checks differs, which does
        // not change the outcome because each branch tests a distinct value.
        if (Application.systemLanguage == SystemLanguage.English)
            _language = "EN";
        else if (Application.systemLanguage == SystemLanguage.Japanese)
            _language = "JP";
        else if (Application.systemLanguage == SystemLanguage.Thai)
            _language = "TH";
        else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
            _language = "ZH-CN";
        else if (Application.systemLanguage == SystemLanguage.Korean)
            _language = "KO";
        else
            _language = "UNKNOWN";

        paramList.Add(_language);
        paramList.Add(Convert.ToString(PluginUtils.GetPlatformCode()));
        paramList.Add(PluginManager.timeZoneID);
        paramList.Add(PluginManager.timeZoneOffset);

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_LOGIN_NEW, paramList, (success) => { isSuccess = success; }));
        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_LoginRequest_NEW() - Can't use network");
            }
            else
                Debug.LogError("_LoginRequest_NEW() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(_MAX_REQUEST_COUNT, (success) => { isSuccess = success; }));
        // 통신 실패
        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_LoginRequest_NEW() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else if (_processor.RecvInfo.result.ContainsKey("ustatus", 0))
        {
            if (_processor.RecvInfo.result.GetValue("ustatus", 0) == "U")
            {
                GameObject.FindObjectOfType<BeginScene>().isWaitingDropOut = true;
                Core.Singleton.Get<GameRegistry>().User.USN = _processor.RecvInfo.result.GetValue<long>("usn", 0);
            }
            else
            {
                Core.Singleton.Get<GameRegistry>().User.SetLoginData(_processor.RecvInfo.result);
                Core.Singleton.Get<GameRegistry>().User.Tx_idx = _processor.RecvInfo.result.GetValue("tx_idx", 0);
            }
        }
        else
        {
            Core.Singleton.Get<GameRegistry>().User.SetLoginData(_processor.RecvInfo.result);
            Core.Singleton.Get<GameRegistry>().User.Tx_idx = _processor.RecvInfo.result.GetValue("tx_idx", 0);
        }
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    public IEnumerator GetGameServerIPInfo(OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        yield return StartCoroutine(_GetGameServerIPInfo((success) => { isSuccess = success; }));
        onComplete(isSuccess);
    }
    /// <summary>
    /// 게임 서버 정보 조회(매칭)
    /// </summary>
    private IEnumerator _GetGameServerIPInfo(Action<bool> onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();

        // This protocol sends no parameter list; all server-IP data comes from the response.
        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_INFORMATION_GAMESERVER, null, (success) => { isSuccess = success; }));
        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_GetGameServerIPInfo() - Can't use network");
            }
            else
                Debug.LogError("_GetGameServerIPInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(_MAX_REQUEST_COUNT, (success) => { isSuccess = success; }));
        // 통신 실패
        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_GetGameServerIPInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            // A new GameServerIP is filled from the result and handed to SFManager only on
            // success; on failure SFManager is not touched here.
            GameServerIP _gameServerIP = new GameServerIP();
            _gameServerIP.SetData(_processor.RecvInfo.result);
            SFManager sfManager = Core.Presenter.Get<SFManager>();
            sfManager.SetGameServerIP(_gameServerIP);
        }
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    public IEnumerator GetUserInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        User _user = Core.Singleton.Get<GameRegistry>().User;

        yield return StartCoroutine(_GetUserInfo(usn, (success) => { isSuccess = success; }));

        // Runs whether or not the request succeeded. The level is derived from the user's current
        // UserEXP, so after a failure it uses the value held before the call. The quest system is
        // then updated with that level under the PVP_Rank condition.
        int newulevel = Core.Presenter.Get<SFManager>().GetLevelFromExp(EExpType.User, (int)_user.UserEXP);
        MissionCore.instance.UpdateQuestInfo( new Quest_CheckValueData(ENewCondition.PVP_Rank, 1, newulevel, eMissionLayer.ALL));

        onComplete(isSuccess);
    }

    /// <summary>
    /// 유저 정보 조회(USN)
    /// </summary>
    private IEnumerator _GetUserInfo(long usn, Action<bool> onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();

        List<string> paramList = new List<string>();

        paramList.Clear();
        // Sends the protocol number, the usn and the current season number read from SFManager, in
        // that order.
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_USERINFO));
        paramList.Add(Convert.ToString(usn));

        int season_no = Core.Presenter.Get<SFManager>().iSeason_number;

        paramList.Add(Convert.ToString(season_no));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_USERINFO, paramList, (success) => { isSuccess = success; }));
        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_GetUserInfo() - Can't use network");
            }
            else
                Debug.LogError("_GetUserInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(_MAX_REQUEST_COUNT, (success) => { isSuccess = success; }));
        // 통신 실패
        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_GetUserInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            Core.Singleton.Get<GameRegistry>().User.SetUserData(_processor.RecvInfo.result);
        }
        // The lobby refresh runs on success and failure alike, whenever a LobbyUI instance exists.
        if (LobbyUI.instance != null)
        {
            LobbyUI.instance.MatchingUserInfo();
        }
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    /// <summary>
    /// Looks up another user's clan name and mark through OnSend_Packet and writes them straight
    /// into the given User object.
    /// </summary>
    private IEnumerator _GetFriendUserInfo_Clan(User user, OnProtocolComplete onComplete)
    {
        // Both fields are blanked first, so a failed request leaves them empty rather than holding
        // values from an earlier lookup.
        user.clanName = string.Empty;
        user.clanMark = string.Empty;

        bool isSuccess = false;
        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(((int)eProtocol.PROTOCOL_CLAN_MYCLAN_NAME).ToString());
        paramList.Add(user.USN.ToString());
        paramList.Add("Y");
        // Passing false means a failure records the error code. The result is read inside the
        // callback, which OnSend_Packet invokes after EndRequest.
        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_CLAN_MYCLAN_NAME, paramList, false, (success) => {
            isSuccess = success;
            if(isSuccess)
            {
                user.clanName = _processor.RecvInfo.result.GetValue("clan_name", 0);
                user.clanMark = _processor.RecvInfo.result.GetValue("clan_mark", 0);
            }            
        }));
        onComplete(isSuccess);
    }


    public IEnumerator GetCharacterInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        yield return StartCoroutine(_GetCharacterInfo(usn, (success) => { isSuccess = success; }));
        onComplete(isSuccess);
    }
    /// <summary>
    /// 캐릭터 정보 조회(USN)
    /// </summary>
    private IEnumerator _GetCharacterInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();

        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_CHARACTERINFO));
        paramList.Add(Convert.ToString(usn));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_CHARACTERINFO, paramList, (success) => { isSuccess = success; }));
        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_GetCharacterInfo() - Can't use network");
            }
            else
                Debug.LogError("_GetCharacterInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(_MAX_REQUEST_COUNT, (success) => { isSuccess = success; }));
        // 통신 실패
        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_GetCharacterInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            GameRegistry _registry = Core.Singleton.Get<GameRegistry>();
            // Each result row is keyed by its isn value; a LobbyPlayer missing for that key is
            // created first, so the same key across rows updates one player. For example, three
            // rows with isn 5, 5 and 9 touch two players, the first one twice.
            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++)
            {
                LobbyPlayer _lp = null;
                long USN = _processor.RecvInfo.result.GetValue<long>("isn", i);
                _lp = _registry.GetLobbyPlayer(USN);
                if (_lp == null)
                    _lp = _registry.NewLobbyPlayer(USN);
                _lp.SetCharacterInvenData(_processor.RecvInfo.result, i);
            }
        
        }
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    public IEnumerator GetWeaponInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        yield return StartCoroutine(_GetWeaponInfo(usn, (success) => { isSuccess = success; }));
        onComplete(isSuccess);
    }
    private IEnumerator _GetWeaponInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();

        List<string> paramList = new List<string>();

        paramList.Clear();
        // Sends the protocol number and the usn; on success every result row is applied to the
        // registry's User object.
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_WEAPONINFO));
        paramList.Add(Convert.ToString(usn));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_WEAPONINFO, paramList, (success) => { isSuccess = success; }));
        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_GetWeaponInfo() - Can't use network");
            }
            else
                Debug.LogError("_GetWeaponInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(_MAX_REQUEST_COUNT, (success) => { isSuccess = success; }));
        // 통신 실패
        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_GetWeaponInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            User _user = Core.Singleton.Get<GameRegistry>().User;
            Debug.Log("무기 조회 성공");
            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++)
            {
                _user.SetWeaponInvenData(_processor.RecvInfo.result, i);
            }
        }
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    public IEnumerator Get_Friend_WeaponInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        yield return StartCoroutine(_Get_Friend_WeaponInfo(usn, (success) => { isSuccess = success; }));
        onComplete(isSuccess);
    }
    private IEnumerator _Get_Friend_WeaponInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();

        List<string> paramList = new List<string>();

        paramList.Clear();
        // Uses the same weapon protocol and parameters as _GetWeaponInfo; only the handling of the
        // response differs.
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_WEAPONINFO));
        paramList.Add(Convert.ToString(usn));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_WEAPONINFO, paramList, (success) => { isSuccess = success; }));
        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_Get_Friend_WeaponInfo() - Can't use network");
            }
            else
                Debug.LogError("_Get_Friend_WeaponInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(_MAX_REQUEST_COUNT, (success) => { isSuccess = success; }));
        // 통신 실패
        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_Get_Friend_WeaponInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            // Only rows whose isn equals one of the two equipped ISNs are used. A row matching
            // slot 0 fills weapon slot 0, a row matching slot 1 fills slot 1, and a row matching
            // both fills both; all other rows are ignored.
            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++)
            {
                if (Core.Singleton.Get<GameRegistry>().EmployFriendEquipWeaponISN[0] == _processor.RecvInfo.result.GetValue<long>("isn", i))
                    Core.Singleton.Get<GameRegistry>().EmployFriendWeaponInven[0].SetData( _processor.RecvInfo.result, i);
                if (Core.Singleton.Get<GameRegistry>().EmployFriendEquipWeaponISN[1] == _processor.RecvInfo.result.GetValue<long>("isn", i))
                    Core.Singleton.Get<GameRegistry>().EmployFriendWeaponInven[1].SetData(_processor.RecvInfo.result, i);
            }
        }
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    public IEnumerator GetInvenInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        yield return StartCoroutine(_GetInvenInfo(usn, (success) => { isSuccess = success; }));
        onComplete(isSuccess);
    }
    private IEnumerator _GetInvenInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();

        List<string> paramList = new List<string>();
        
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_INVENTORY));
        paramList.Add(Convert.ToString(usn));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_INVENTORY, paramList, (success) => { isSuccess = success; }));
        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_GetInvenInfo() - Can't use network");
            }
            else
                Debug.LogError("_GetInvenInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(_MAX_REQUEST_COUNT, (success) => { isSuccess = success; }));
        // 통신 실패
        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_GetInvenInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            User _user = Core.Singleton.Get<GameRegistry>().User;

            // Before the server rows, a local one-row result is built and applied at index 0. It
            // carries isn long.MaxValue, a fixed item code, fixed start and end stamps and a large
            // use count, so this item is added on every successful load.
            WebProcessor.JSResult bannerIcon = new WebProcessor.JSResult(1);
            bannerIcon.Init(1);
            bannerIcon.Add("isn", long.MaxValue.ToString(), 0);
            bannerIcon.Add("itemcode", "KZ200002", 0);
            bannerIcon.Add("startdate", "20000101000000", 0);
            bannerIcon.Add("enddate", "30000101000000", 0);
            bannerIcon.Add("use_cnt", "1000000", 0);

            _user.SetItemInvenData(bannerIcon, 0);

            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++)
            {
                _user.SetItemInvenData( _processor.RecvInfo.result, i);
            }
        }
        // Item skills are re-initialised for the registry's user even when the request failed.
        Core.Singleton.Get<GameRegistry>().InitUserItemSkill(Core.Singleton.Get<GameRegistry>().User, null, false);

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    /// <summary>
    /// Forwards every equipment argument to _SaveEquipInfo in the same order and reports its
    /// result; onComplete receives false when the save fails and true otherwise.
    /// </summary>
    public IEnumerator SaveEquipInfo(long usn, int slot, string itemcode_a, long isn_a, string itemcode_b, long isn_b, int damage, int armor, string cartridge_a, string cartridge_b, long cartridge_a_isn, long cartridge_b_isn, long main_character_isn, char helper_f, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        yield return StartCoroutine(_SaveEquipInfo(usn, slot, itemcode_a, isn_a, itemcode_b, isn_b, damage, armor, cartridge_a, cartridge_b, cartridge_a_isn, cartridge_b_isn, main_character_isn, helper_f, (success) =>
        { isSuccess = success; }));
        if (!isSuccess)
        {
            onComplete(false);
            yield break;
        }
        onComplete(isSuccess);
    }
}
