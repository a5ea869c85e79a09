/*
 * Coroutines that send weapon, friend, shop and user-info requests to the game server and copy the
 * replies into shared client state. Each private underscore method builds a list of string
 * parameters whose first entry is the protocol number. It prepares the request with
 * _processor.ReadyRequest, sends it with _processor.Request(3, ...), reads the rows of
 * _processor.RecvInfo.result on success, then calls _processor.EndRequest and reports the outcome.
 * Each public wrapper runs its private coroutine through StartCoroutine, keeps the result in a
 * local flag and passes it on, and some chain further fetches afterwards. Replies land in
 * SFManager tables, the signed-in user's friendData lists or GameRegistry.FriendUser.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class WebProtocols : Assets.Scripts.Cores.Presenter,Assets.Scripts.Cores.Interfaces.IInitializer
{
    /// <summary>
    /// Sends a disassemble request for the weapon given by usn, weapon_isn and weapon_itemcode. On
    /// success it stores one WeaponDisassembleInfo per result row in SFManager. If ReadyRequest
    /// fails, the coroutine reports false and returns at once, so EndRequest is only reached after
    /// ReadyRequest has succeeded.
    /// </summary>
    private IEnumerator _GetWeaponDissassemble(long usn, long weapon_isn, string weapon_itemcode, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        // Resets the error state left by any earlier request, so the errorCode checked below
        // describes only this call.
        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        // The order is fixed: the protocol number comes first, then usn, weapon_isn and
        // weapon_itemcode, with the numbers converted to decimal strings.
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_WEAPON_DISASSEMBLE));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(weapon_isn));
        paramList.Add(weapon_itemcode);

        // The lambda writes into the local isSuccess, and yielding on StartCoroutine waits until
        // ReadyRequest has finished before the flag is tested.
        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_WEAPON_DISASSEMBLE, paramList,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            // SetErrorCode fills errorCode. A network failure gets its own log line, and any other
            // failure logs the logicErrorCode from RecvInfo.
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_GetWeaponDissassemble() - Can't use network");
            }
            else
            {
                Debug.LogError("_GetWeaponDissassemble() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        // The second stage reuses the same isSuccess flag, so from here on it holds the result of
        // Request rather than ReadyRequest.
        yield return StartCoroutine(_processor.Request(3,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            Debug.LogError("GetWeaponDissassemble() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            SFManager sFManager = Assets.Scripts.Cores.Core.Presenter.Get<SFManager>();
            // GetIndexLength gives the number of result rows and each index is passed to SetData.
            // A reply with zero rows adds nothing to SFManager and still counts as success.
            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); ++i)
            {
                WeaponDisassembleInfo data = new WeaponDisassembleInfo();
                data.SetData(_processor.RecvInfo.result, i);
                sFManager.SetDisassembleInfo(data);
            }
        }

        // EndRequest runs after both outcomes of Request and always comes before onComplete
        // reports the final flag.
        _processor.EndRequest();
        onComplete(isSuccess);
    }

    /// <summary>
    /// Public entry for weapon extraction: it waits for _GetWeaponExtraction to finish and forwards
    /// its success flag unchanged.
    /// </summary>
    public IEnumerator GetWeaponExtraction(long usn, long weapon_isn, string weapon_itemcode, string type, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_GetWeaponExtraction(usn, weapon_isn, weapon_itemcode, type, 
            (bool bSuccess) =>
            { isSuccess = bSuccess; }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Follows the same two-stage request as _GetWeaponDissassemble, but uses
    /// PROTOCOL_WEAPON_EXTRACTION and one more field. The reply rows go into SFManager through
    /// SetDisassembleInfo.
    /// </summary>
    private IEnumerator _GetWeaponExtraction(long usn, long weapon_isn, string weapon_itemcode, string type, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_WEAPON_EXTRACTION));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(weapon_isn));
        paramList.Add(weapon_itemcode);
        // The last field is the extraction type passed by the caller.
        paramList.Add(type);

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_WEAPON_EXTRACTION, paramList,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_GetWeaponDissassemble() - Can't use network");
            }
            else
            {
                Debug.LogError("_GetWeaponDissassemble() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            Debug.LogError("GetWeaponDissassemble() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            SFManager sFManager = Assets.Scripts.Cores.Core.Presenter.Get<SFManager>();
            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); ++i)
            {
                // Rows without an isn key are passed over, and only rows that have one become
                // WeaponDisassembleInfo entries. For example, if rows 0 and 2 carry isn and row 1
                // does not, two entries are stored.
                if(!_processor.RecvInfo.result.ContainsKey("isn", i))
                {

                }
                else
                {
                    WeaponDisassembleInfo data = new WeaponDisassembleInfo();
                    data.SetData(_processor.RecvInfo.result, i);
                    sFManager.SetDisassembleInfo(data);
                }
            }
        }

        _processor.EndRequest();
        onComplete(isSuccess);
    }

    /// <summary>
    /// Searches for a user by usn and nickname, then loads last-connection dates and clan summaries
    /// for the SearchUser tab. The follow-up fetches run only after a successful search, and their
    /// own results are discarded.
    /// </summary>
    public IEnumerator Search_Friend(long usn, string unickName, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        //친구 찾기 -> 마지막 접속 정보, 클랜 세부 정보를 불러와야함
        yield return StartCoroutine(_Search_Friend(usn, unickName,
            (bool bSuccess) => { isSuccess = bSuccess; }));

        // A failed search reports false right away and skips both follow-up fetches.
        if(isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        // Both follow-ups are given the SearchUser tab, which is the list _Search_Friend has just
        // rebuilt. Their callbacks ignore the result, so a failure in them still ends with
        // onComplete(true).
        yield return StartCoroutine(GetLastConnectDate(Assets.Scripts.User.FriendTab.SearchUser,
            (bool bSuccess) => { }));

        yield return StartCoroutine(GetClanSimpleInfos_ForFriends(Assets.Scripts.User.FriendTab.SearchUser,
          (bool bSuccess) => { }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Sends usn and the nickname with PROTOCOL_SEARCH_FRIEND and rebuilds the SearchUser friend
    /// list from the reply rows.
    /// </summary>
    private IEnumerator _Search_Friend(long usn, string unickName, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_SEARCH_FRIEND));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(unickName);

        Assets.Scripts.User.User user = Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().User;
        // The list is emptied before the request, so after any failure it stays empty instead of
        // showing results from an earlier search.
        user.friendData[Assets.Scripts.User.FriendTab.SearchUser].Clear();

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_SEARCH_FRIEND, paramList,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_Search_Friend() - Can't use network");
            }
            else
            {
                Debug.LogError("_Search_Friend() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            Debug.LogError("_Search_Friend() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); ++i)
            {
                // Each reply row becomes one stFriendInfo, appended in row order. Zero rows leave
                // the list empty.
                stFriendInfo friendinfo = new stFriendInfo();
                friendinfo.SetData(_processor.RecvInfo.result, i, false);

                user.friendData[Assets.Scripts.User.FriendTab.SearchUser].Add(friendinfo);
            }
        }

        // The Pop_OneButton lookup runs after Request whether it succeeded or not; it is skipped
        // only when ReadyRequest failed. FindObjectOfType returns null when no such popup is in
        // the scene, which the check below handles.
        Pop_OneButton search_pop = FindObjectOfType<Pop_OneButton>();

        if(search_pop != null)
        {
            search_pop.ClosePopup();
        }


        _processor.EndRequest();
        onComplete(isSuccess);
    }

    /// <summary>
    /// Fetches recommended users for the LikeFriend tab, then loads last-connection dates and clan
    /// summaries for that tab. Unlike Search_Friend, the follow-ups also run after a failed
    /// recommendation request, and the reported flag comes only from _Get_RecommandList.
    /// </summary>
    public IEnumerator Get_RecommandList(long usn, int level, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_Get_RecommandList(usn, level,
            (bool bSuccess) => { isSuccess = bSuccess; }));

        yield return StartCoroutine(GetLastConnectDate(Assets.Scripts.User.FriendTab.LikeFriend,
            (bool bSuccess) => { }));

        yield return StartCoroutine(GetClanSimpleInfos_ForFriends(Assets.Scripts.User.FriendTab.LikeFriend,
          (bool bSuccess) => { }));

        onComplete(isSuccess);
    }
    /// <summary>
    /// Sends usn and level with PROTOCOL_GET_RECOMMANDLIST and rebuilds the LikeFriend list,
    /// leaving out users who are already in AllFriendList.
    /// </summary>
    private IEnumerator _Get_RecommandList(long usn, int level, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_GET_RECOMMANDLIST));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(level));

        Assets.Scripts.User.User user = Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().User;
        // The list is emptied first, so a failed request leaves LikeFriend empty.
        user.friendData[Assets.Scripts.User.FriendTab.LikeFriend].Clear();

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_GET_RECOMMANDLIST, paramList,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_GetRecommandList() - Can't use network");
            }
            else
            {
                Debug.LogError("_GetRecommandList() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            Debug.LogError("_GetRecommandList() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); ++i)
            {
                stFriendInfo friendinfo = new stFriendInfo();
                friendinfo.SetData(_processor.RecvInfo.result, i, false);

                // FindIndex returns -1 when no existing friend has the same usn. For example, if
                // AllFriendList holds usn 101 and the reply has rows for 101 and 202, row 101
                // gives n >= 0 and is skipped, so only 202 is added.
                int n = user.friendData[Assets.Scripts.User.FriendTab.AllFriendList].FindIndex(
                    delegate (stFriendInfo info)
                    {
                        return info.usn == friendinfo.usn;
                    }
                    );

                if(n >= 0)
                {
                    //이미 친구목록에 있으므로 목록에 넣지 않고 돌아감
                    continue;
                }

                user.friendData[Assets.Scripts.User.FriendTab.LikeFriend].Add(friendinfo);
            }
        }

        _processor.EndRequest();
        onComplete(isSuccess);
    }

    /// <summary>
    /// Public entry for buying cartridges; it waits for _Buy_Cartridges and forwards its flag.
    /// </summary>
    public IEnumerator Buy_Cartridges(long usn, string selltype, int gacha_level, int itemid, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        yield return StartCoroutine(_Buy_Cartridges(usn, selltype, gacha_level, itemid,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        onComplete(isSuccess);
    }
    /// <summary>
    /// Sends usn, selltype, gacha_level and itemid with PROTOCOL_BUY_CARTRIDGES. The reply rows are
    /// not read; success is only logged, so this method changes no stored game data apart from the
    /// error code.
    /// </summary>
    private IEnumerator _Buy_Cartridges(long usn, string selltype, int gacha_level, int itemid, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_BUY_CARTRIDGES));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(selltype);
        paramList.Add(Convert.ToString(gacha_level));
        paramList.Add(Convert.ToString(itemid));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_BUY_CARTRIDGES, paramList,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_Buy_Cartridges() - Can't use network");
            }
            else
            {
                Debug.LogError("_Buy_Cartridges() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            Debug.LogError("_Buy_Cartridges() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            Debug.Log("카트리지 다중구매 성공!");
        }

        _processor.EndRequest();
        onComplete(isSuccess);
    }

    /// <summary>
    /// Gets a user's nickname and level for account linking and passes them on with the success
    /// flag. The locals start as an empty string and 0, which the caller receives whenever the
    /// inner call reports failure.
    /// </summary>
    public IEnumerator GetUserInfoForAccountLink(long usn, System.Action<bool, string, int> onComplete)
    {
        bool isSuccess = false;
        string strNick = string.Empty;
        int nLevel = 0;

        yield return StartCoroutine(_GetUserInfoForAccountLink(usn,
            (bool bSuccess, string nick, int level) =>
            { isSuccess = bSuccess; strNick = nick; nLevel = level; }));

        onComplete(isSuccess, strNick, nLevel);
    }

    /// <summary>
    /// Sends PROTOCOL_USERINFO with usn and the current season number from SFManager, then takes
    /// the nickname and exp from the first result row.
    /// </summary>
    private IEnumerator _GetUserInfoForAccountLink(long usn, System.Action<bool, string, int> onComplete)
    {
        bool isSuccess = false;

        ClearErrorCode();

        string nickName = string.Empty;
        int exp = 0, level = 0;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_USERINFO));
        paramList.Add(Convert.ToString(usn));

        int season_no = Assets.Scripts.Cores.Core.Presenter.Get<SFManager>().iSeason_number;
        paramList.Add(Convert.ToString(season_no));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_USERINFO, paramList,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_GetUserInfoForAccountLink() - Can't use network");
            }
            else
            {
                Debug.LogError("_GetUserInfoForAccountLink() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            // On this early exit the callback receives an empty nickname and level 0.
            onComplete(false, string.Empty, 0);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            Debug.LogError("_GetUserInfoForAccountLink() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            // Only row 0 is read, and any further rows are ignored.
            nickName = _processor.RecvInfo.result.GetValue("nick", 0);
            exp = _processor.RecvInfo.result.GetValue<int>("exp", 0);
            // The level is not read from the reply but computed locally from exp with
            // GetLevelFromExp for EExpType.User.
            level = Assets.Scripts.Cores.Core.Presenter.Get<SFManager>().GetLevelFromExp(EExpType.User, exp);
        }

        _processor.EndRequest();
        // When Request fails, nickName and level keep their starting values of an empty string and
        // 0.
        onComplete(isSuccess, nickName, level);
    }

    /// <summary>
    /// Public entry that loads weapon evolution data into SFManager and forwards the inner flag.
    /// </summary>
    public IEnumerator WeaponEvolutionInfo(OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_WeaponEvolutionInfo(
            (bool bSuccess) => { isSuccess = bSuccess; }));
        onComplete(isSuccess);
    }

    /// <summary>
    /// In this parameterless overload the list holds only the protocol number. Each result row
    /// becomes a WeaponEvolutionInfo passed to SFManager.SetWeaponEvolutionInfo.
    /// </summary>
    private IEnumerator _WeaponEvolutionInfo(OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_WEAPON_EVOLUTION_INFO));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_WEAPON_EVOLUTION_INFO, paramList,
        (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_WeaponEvolutionInfo() - Can't use network");
            }
            else
            {
                Debug.LogError("_WeaponEvolutionInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            Debug.LogError("_WeaponEvolutionInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            Debug.Log("_WeaponEvolutionInfo 성공!");
            SFManager sFManager = Assets.Scripts.Cores.Core.Presenter.Get<SFManager>();
            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); ++i)
            {
                WeaponEvolutionInfo data = new WeaponEvolutionInfo();
                data.SetData(_processor.RecvInfo.result, i);
                sFManager.SetWeaponEvolutionInfo(data);
            }
        }

        _processor.EndRequest();
        onComplete(isSuccess);
    }

    /// <summary>
    /// Evolves weapon isn with itemcode. The eight arguments select the eight-parameter
    /// _WeaponEvolutionInfo overload, which sends PROTOCOL_WEAPON_EVOLUTION rather than the info
    /// protocol.
    /// </summary>
    public IEnumerator WeaponEvolution(long usn, long isn, string itemcode, long use_isn1, long use_isn2, long use_isn3, long use_pass_isn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_WeaponEvolutionInfo(usn, isn, itemcode, use_isn1, use_isn2, use_isn3, use_pass_isn,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        onComplete(isSuccess);
    }

    /// <summary>
    /// Unlike the parameterless overload, this one sends PROTOCOL_WEAPON_EVOLUTION with eight
    /// fields. The reply rows are still parsed as WeaponEvolutionInfo and stored through
    /// SetWeaponEvolutionInfo.
    /// </summary>
    private IEnumerator _WeaponEvolutionInfo(long usn, long isn, string itemcode, long use_isn1, long use_isn2, long use_isn3, long use_pass_isn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_WEAPON_EVOLUTION));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(isn));
        paramList.Add(itemcode);
        // use_isn1, use_isn2, use_isn3 and use_pass_isn are sent as decimal strings in this order.
        // They are not checked here, so zero or repeated values go out unchanged.
        paramList.Add(Convert.ToString(use_isn1));
        paramList.Add(Convert.ToString(use_isn2));
        paramList.Add(Convert.ToString(use_isn3));
        paramList.Add(Convert.ToString(use_pass_isn));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_WEAPON_EVOLUTION, paramList,
        (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_WeaponEvolution() - Can't use network");
            }
            else
            {
                Debug.LogError("_WeaponEvolution() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            Debug.LogError("_WeaponEvolution - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            Debug.Log("_WeaponEvolution 성공!");
            SFManager sFManager = Assets.Scripts.Cores.Core.Presenter.Get<SFManager>();
            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); ++i)
            {
                WeaponEvolutionInfo data = new WeaponEvolutionInfo();
                data.SetData(_processor.RecvInfo.result, i);
                sFManager.SetWeaponEvolutionInfo(data);
            }
        }

        _processor.EndRequest();
        onComplete(isSuccess);

    }

    /// <summary>
    /// Public entry that uses the same eight arguments as WeaponEvolution and forwards the flag
    /// from _GetWeaponDissassembleInfo.
    /// </summary>
    public IEnumerator GetWeaponDissassembleInfo(long usn, long isn, string itemcode, long use_isn1, long use_isn2, long use_isn3, long use_pass_isn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_GetWeaponDissassembleInfo(usn, isn, itemcode, use_isn1, use_isn2, use_isn3, use_pass_isn,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        onComplete(isSuccess);
    }

    /// <summary>
    /// Sends the eight fields with PROTOCOL_WEAPON_DISASSEMBLE_INFO. The reply rows are not parsed
    /// and success is only logged, so no SFManager data changes here.
    /// </summary>
    private IEnumerator _GetWeaponDissassembleInfo(long usn, long isn, string itemcode, long use_isn1, long use_isn2, long use_isn3, long use_pass_isn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_WEAPON_DISASSEMBLE_INFO));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(isn));
        paramList.Add(itemcode);
        paramList.Add(Convert.ToString(use_isn1));
        paramList.Add(Convert.ToString(use_isn2));
        paramList.Add(Convert.ToString(use_isn3));
        paramList.Add(Convert.ToString(use_pass_isn));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_WEAPON_DISASSEMBLE_INFO, paramList,
        (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_GetWeaponDissassembleInfo() - Can't use network");
            }
            else
            {
                Debug.LogError("_GetWeaponDissassembleInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            Debug.LogError("_GetWeaponDissassembleInfo - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            Debug.Log("_GetWeaponDissassembleInfo 성공!");
        }

        _processor.EndRequest();
        onComplete(isSuccess);
    }

    /// <summary>
    /// Loads another user's profile into GameRegistry.FriendUser. Only if that succeeds does it
    /// fetch the user's clan data through _GetFriendUserInfo_Clan, whose result is ignored.
    /// </summary>
    public IEnumerator GetFriendUserInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        Assets.Scripts.User.User friend = Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().FriendUser;
        // The selected character ISN is reset to 0 before loading, so a character chosen for a
        // previously viewed user does not carry over. The null check skips the reset when the
        // registry holds no FriendUser.
        if (friend != null) friend.lSelectedCharacterISN = 0;
        yield return StartCoroutine(_GetFriendUserInfo(usn,
            (bool bSuccess) => { isSuccess = bSuccess; }));

        if (isSuccess == true)
        {
            // FriendUser is read again from the registry after the load instead of reusing the
            // reference taken above.
            var friendUser = Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().FriendUser;

            yield return StartCoroutine(_GetFriendUserInfo_Clan(friendUser, (bool b) => { }));
        }
        onComplete(isSuccess);
    }
    /// <summary>
    /// Sends PROTOCOL_USERINFO with usn and the season number, like _GetUserInfoForAccountLink, but
    /// writes the whole reply into GameRegistry.FriendUser instead of returning single fields.
    /// </summary>
    private IEnumerator _GetFriendUserInfo(long usn, System.Action<bool> onComplete)
    {
        bool isSuccess = false;

        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_USERINFO));
        paramList.Add(Convert.ToString(usn));

        int season_no = Assets.Scripts.Cores.Core.Presenter.Get<SFManager>().iSeason_number;
        paramList.Add(Convert.ToString(season_no));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_USERINFO, paramList,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_GetFriendUserInfo() - Can't use network");
            }
            else
            {
                Debug.LogError("_GetFriendUserInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            Debug.LogError("_GetFriendUserInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            // USN is taken from the usn field of row 0 before SetUserData receives the full
            // result.
            Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().FriendUser.USN = _processor.RecvInfo.result.GetValue<long>("usn", 0);
            Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().FriendUser.SetUserData(_processor.RecvInfo.result);
        }

        _processor.EndRequest();
        onComplete(isSuccess);
    }

    public IEnumerator GetFriendInvenInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_GetFriendInvenInfo(usn,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        onComplete(isSuccess);
    }

    /// <summary>
    /// Sends PROTOCOL_INVENTORY for usn and adds every reply row to FriendUser's inventory through
    /// SetItemInvenData.
    /// </summary>
    private IEnumerator _GetFriendInvenInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_INVENTORY));
        paramList.Add(Convert.ToString(usn));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_INVENTORY, paramList,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_GetFriendInvenInfo() - Can't use network");
            }
            else
            {
                Debug.LogError("_GetFriendInvenInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        if (isSuccess == false)
        {
            SetErrorCode();
            Debug.LogError("_GetFriendInvenInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); ++i)
            {
                Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().FriendUser.SetItemInvenData(_processor.RecvInfo.result, i);
            }
        }
        // Item skills for FriendUser are set up after the inventory loop even when Request failed;
        // only the early exit on a failed ReadyRequest skips this call. The remaining arguments
        // are null and false.
        Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().InitUserItemSkill(Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().FriendUser, null, false);
        _processor.EndRequest();
        onComplete(isSuccess);
    }

    /// <summary>
    /// Public entry for a user's character data; it waits for _GetFriendCharacterInfo and forwards
    /// its flag.
    /// </summary>
    public IEnumerator GetFriendCharacterInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_GetFriendCharacterInfo(usn,
            (bool bSuccess) => { isSuccess = bSuccess; }));
        onComplete(isSuccess);
    }
}
