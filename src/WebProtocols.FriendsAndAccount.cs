/*
 * Each request runs as a coroutine pair: a public wrapper starts a private worker and forwards its
 * result. The worker builds a string parameter list led by the protocol number, awaits
 * _processor.ReadyRequest and then _processor.Request, reads _processor.RecvInfo, calls EndRequest
 * and reports through its callback. Results land in shared state: the user's friendData and
 * del_cnt, GameRegistry's errCode_Friend and convertUSN, and SFManager's storeInfo. Callbacks fire
 * only when the coroutine ends, so callers must run these as coroutines and read results only
 * after the callback.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Interfaces;
using Assets.Scripts.User;
using JsonFx.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Protocol;

public partial class WebProtocols : Presenter, IInitializer
{
    #region 친구 리스트

    /// <summary>
    /// Fetches one friend tab from the server and rebuilds the matching lists in the user's
    /// friendData.
    /// </summary>
    private IEnumerator _GetFriendList(long usn, FriendTab state, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_FRIENDLIST));
        paramList.Add(Convert.ToString(usn));

        string statekey = string.Empty;
        // Normal maps to "N", RequestList to "R" and AnswerList to "A". Any other tab,
        // AllFriendList included, is sent as "N".
        switch (state)
        {
            case FriendTab.Normal: statekey = "N"; break;
            case FriendTab.RequestList: statekey = "R"; break;
            case FriendTab.AnswerList: statekey = "A"; break;
            default: statekey = "N"; break;
        }

        paramList.Add(statekey);

        // A failed preparation reports false without sending the request.
        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_FRIENDLIST, paramList, (bSuccess) => isSuccess = bSuccess));

        if (!isSuccess)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => isSuccess = bSuccess));
        if (isSuccess)
        {
            // User Return >> 서버에서 불러와서 User Info에 넣어줌.
            User user     = Core.Singleton.Get<GameRegistry>().User;

            // Normal and AllFriendList both empty all three lists (AllFriendList, Normal and
            // Kakao). Any other tab empties only its own list.
            if (state == FriendTab.AllFriendList || state == FriendTab.Normal)
            {
                user.friendData[FriendTab.AllFriendList].Clear();
                user.friendData[FriendTab.Normal].Clear();
                user.friendData[FriendTab.Kakao].Clear();
            }
            else
                user.friendData[state].Clear();

            // Row count of the response; each row from 0 to length-1 becomes one stFriendInfo.
            int length = _processor.RecvInfo.result.GetIndexLength();

            if (state == FriendTab.Normal)
            {
                user.friendData[FriendTab.AllFriendList].Clear();
                user.friendData[FriendTab.Normal].Clear();
                user.friendData[FriendTab.Kakao].Clear();
            }

            for (int i = 0; i < length; i++)
            {
                stFriendInfo m_friendInfo = new stFriendInfo();
                m_friendInfo.SetData(_processor.RecvInfo.result, i,true);

                // For Normal, every record goes into AllFriendList, and the same instance also
                // goes into Normal or Kakao according to kakao_f. The sub-lists therefore share
                // objects with the full list: three rows with one kakao_f flag give 3, 2 and 1
                // entries.
                if (state == FriendTab.Normal)
                {
                    user.friendData[FriendTab.AllFriendList].Add(m_friendInfo);

                    int addedIdx = user.friendData[FriendTab.AllFriendList].Count - 1;

                    if (!m_friendInfo.kakao_f)
                    {
                        user.friendData[FriendTab.Normal].Add(user.friendData[FriendTab.AllFriendList][addedIdx]);
                    }
                    else
                    {
                        user.friendData[FriendTab.Kakao].Add(user.friendData[FriendTab.AllFriendList][addedIdx]);
                    }
                }
                else
                {
                    // Other tabs fill only their own list, so requesting AllFriendList leaves
                    // Normal and Kakao empty after the clear above.
                    user.friendData[state].Add(m_friendInfo);
                }
            }
        }

        // EndRequest runs whether Request succeeded or not; only the list rebuilding depends on
        // success.
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    #endregion 친구 리스트

    #region 친구 추가 and 초대, 수락

    /// <summary>
    /// Starts _AddFriend and forwards its result to onComplete.
    /// </summary>
    public IEnumerator AddFriend(long usn, long funs, bool is_kakao, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_AddFriend(usn, funs, is_kakao, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
    }

    private IEnumerator _AddFriend(long usn, long funs, bool is_kakao, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_FRIEND_ADD));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(funs));
        // is_kakao is sent as "Y" or "N".
        paramList.Add(is_kakao ? "Y" : "N");

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_FRIEND_ADD, paramList, (bSuccess) => isSuccess = bSuccess));
        if (!isSuccess)
        {
            // For a Kakao add, a preparation failure with ERR_EXIST_ACCEPT_FRIEND is let through
            // and the request is still sent. Every other preparation failure reports false.
            if (is_kakao)
            {
                if (_processor.RecvInfo.logicErrorCode != eErrorCode.ERR_EXIST_ACCEPT_FRIEND)
                {
                    onComplete(false);
                    yield break;
                }
            }
            else
            {
                onComplete(false);
                yield break;
            }
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => isSuccess = bSuccess));

        // The logic error code is stored whatever the outcome, so callers can read errCode_Friend
        // after a false result.
        Core.Singleton.Get<GameRegistry>().errCode_Friend = _processor.RecvInfo.logicErrorCode;

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    #endregion 친구 추가 and 초대, 수락

    #region 친구 상태 변경

    /// <summary>
    /// state is sent verbatim as the fourth parameter, after usn and funs.
    /// </summary>
    public IEnumerator ChangeFriendState(long usn, long funs, string state, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_ChangeFriendState(usn, funs, state, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
    }

    private IEnumerator _ChangeFriendState(long usn, long funs, string state, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_FRIEND_STATE_CHANGE));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(funs));
        paramList.Add(state);

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_FRIEND_STATE_CHANGE, paramList, (bSuccess) => isSuccess = bSuccess));
        if (!isSuccess)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => isSuccess = bSuccess));

        Core.Singleton.Get<GameRegistry>().errCode_Friend = _processor.RecvInfo.logicErrorCode;

        if (isSuccess)
        {
            Debug.Log("친구 상태 변경 성공!");

            // 친구 삭제시 하루 삭제 가능 횟수 확인
            if (_processor.RecvInfo.result.GetIndexLength() > 0 && state.Contains("D"))
            {
                bool hasDelCntKey = _processor.RecvInfo.result.ContainsKey("del_cnt", 0);

                if (hasDelCntKey)
                {
                    int delCnt = _processor.RecvInfo.result.GetValue<int>("del_cnt", 0);                    
                    Core.Singleton.Get<GameRegistry>().User.del_cnt = delCnt;
                }
            }
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    #endregion 친구 상태 변경

    #region 페이스북 친구 저장하기

    /// <summary>
    /// list is sent as a single parameter exactly as given.
    /// </summary>
    public IEnumerator Save_Facebook_Friend(long usn, string list, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_Save_Facebook_Friend(usn, list, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
    }

    private IEnumerator _Save_Facebook_Friend(long usn, string list, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_SAVE_FACEBOOK_FRIEND));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(list);

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_SAVE_FACEBOOK_FRIEND, paramList, (bSuccess) => isSuccess = bSuccess));
        if (!isSuccess)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => isSuccess = bSuccess));

        if (isSuccess)
        {
            // Success only logs; no local state changes.
            Debug.Log("페이스북 친구 저장 성공!");
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    #endregion 페이스북 친구 저장하기

    #region 페이스북 토큰 -> USN

    public IEnumerator FaceToken_To_USN(string facebooktoken, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_FaceToken_To_USN(facebooktoken, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
    }

    private IEnumerator _FaceToken_To_USN(string facebooktoken, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_FACETOKEN_TO_USN));
        paramList.Add(facebooktoken);

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_FACETOKEN_TO_USN, paramList, (bSuccess) => isSuccess = bSuccess));
        if (!isSuccess)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => isSuccess = bSuccess));

        if (isSuccess)
        {
            // Each success appends the usn from row 0 to convertUSN. The list is not cleared here,
            // so repeated calls accumulate.
            Core.Singleton.Get<GameRegistry>().convertUSN.Add(_processor.RecvInfo.result.GetValue<long>("usn", 0));
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    #endregion 페이스북 토큰 -> USN

    #region 용병 고용

    /// <summary>
    /// Retains friend f_usn for usn, then sends f_usn a gold reward mail from usn.
    /// </summary>
    public IEnumerator Retain_Friend(long usn, long f_usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_Retain_Friend(usn, f_usn, (bSuccess) => isSuccess = bSuccess));

        if (!isSuccess)
        {
            onComplete(false);
            yield break;
        }

        User user = Core.Singleton.Get<GameRegistry>().User;
        stFriendInfo foundItem = null;
        // The friend's VIP level comes from the cached AllFriendList, which _GetFriendList fills.
        // If f_usn is not there, no mail is sent and only the retain result is reported.
        int idx = user.friendData[FriendTab.AllFriendList].FindIndex(_info => _info.usn == f_usn);
        if (idx >= 0)
        {
            foundItem = user.friendData[FriendTab.AllFriendList][idx];
        }

        if(foundItem != null)
        {
            dfVIPInfo vipInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfVIPInfo>(foundItem.vip_level);
            // The reward is 100 gold scaled by the VIP bonus: fRetainGold 0.5 gives (int)(100 ×
            // 1.5) = 150. The cast drops any fraction.
            int gold = (int)(100 * (1 + vipInfo.fRetainGold));

            // A failed mail turns the overall result false even though the retain itself
            // succeeded.
            yield return StartCoroutine(SendMail(f_usn, usn, user.NickName, "용병으로 고용된 골드 보상", "골드 " + gold + " 획득 가능", 5701, false, gold, (bSuccess) => isSuccess = bSuccess));
        }

        onComplete(isSuccess);
    }

    private IEnumerator _Retain_Friend(long usn, long f_usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_RETAIN_FRIEND));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(f_usn));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_RETAIN_FRIEND, paramList, (bSuccess) => isSuccess = bSuccess));
        if (!isSuccess)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => isSuccess = bSuccess));

        // The error code is recorded whatever the outcome, as in the other friend calls.
        Core.Singleton.Get<GameRegistry>().errCode_Friend = _processor.RecvInfo.logicErrorCode;

        if (isSuccess)
        {
            Debug.Log("용병 고용 성공!");
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    #endregion

    #region 친구 훈장 보내기

    /// <summary>
    /// Both branches pass the same result through.
    /// </summary>
    public IEnumerator Send_Friend_Medal(long usn, long f_usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_Send_Friend_Medal(usn, f_usn, (bSuccess) => isSuccess = bSuccess));

        if (!isSuccess)
        {
            onComplete( false);
            yield break;
        }

        onComplete(isSuccess);
    }

    private IEnumerator _Send_Friend_Medal(long usn, long f_usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_SEND_FRIEND_MEDAL));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(f_usn));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_SEND_FRIEND_MEDAL, paramList, (bSuccess) => isSuccess = bSuccess));
        if (!isSuccess)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => isSuccess = bSuccess));

        Core.Singleton.Get<GameRegistry>().errCode_Friend = _processor.RecvInfo.logicErrorCode;

        if (isSuccess)
        {
            Debug.Log("친구에게 훈장 보내기 성공!");
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    #endregion

    #region 무기에 카트리지(다이아) 장착하기

    /// <summary>
    /// Starts _Equip_Cartridge_To_Weapon with the weapon and its six cartridge ISNs and forwards
    /// the result.
    /// </summary>
    public IEnumerator Equip_Cartridge_To_Weapon(long usn, string itemcode, long isn, 
        long cartridge_isn_01, long cartridge_isn_02, long cartridge_isn_03,
        long cartridge_isn_04, long cartridge_isn_05, long cartridge_isn_06, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(
            _Equip_Cartridge_To_Weapon(usn, itemcode, isn, 
            cartridge_isn_01, cartridge_isn_02, cartridge_isn_03,
            cartridge_isn_04, cartridge_isn_05, cartridge_isn_06,
            (bSuccess) => isSuccess = bSuccess)
            );

        onComplete(isSuccess);
    }

    private IEnumerator _Equip_Cartridge_To_Weapon(long usn, string itemcode, long isn, 
        long cartridge_isn_01, long cartridge_isn_02, long cartridge_isn_03,
        long cartridge_isn_04, long cartridge_isn_05, long cartridge_isn_06, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        // Parameter order is protocol, usn, itemcode, weapon isn, then cartridges 01 through 06:
        // ten entries in all.
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_EQUIP_CARTRIDGE_TO_WEAPON));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(itemcode);
        paramList.Add(Convert.ToString(isn));
        paramList.Add(Convert.ToString(cartridge_isn_01));
        paramList.Add(Convert.ToString(cartridge_isn_02));
        paramList.Add(Convert.ToString(cartridge_isn_03));
        paramList.Add(Convert.ToString(cartridge_isn_04));
        paramList.Add(Convert.ToString(cartridge_isn_05));
        paramList.Add(Convert.ToString(cartridge_isn_06));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_EQUIP_CARTRIDGE_TO_WEAPON, paramList, (bSuccess) => isSuccess = bSuccess));
        if (!isSuccess)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => isSuccess = bSuccess));

        if (isSuccess)
        {
            Debug.Log("무기에 카트리지 장착 성공!");
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    #endregion

    #region 탈퇴신청

    /// <summary>
    /// Sends PROTOCOL_REQUEST_DROP_OUT with only the usn; a success only logs.
    /// </summary>
    public IEnumerator Request_DropOut(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_Request_DropOut(usn, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
    }

    private IEnumerator _Request_DropOut(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_REQUEST_DROP_OUT));
        paramList.Add(Convert.ToString(usn));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_REQUEST_DROP_OUT, paramList, (bSuccess) => isSuccess = bSuccess));
        if (!isSuccess)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => isSuccess = bSuccess));

        if (isSuccess)
        {
            Debug.Log("탈퇴 신청 성공!");
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    #endregion

    #region 탈퇴철회

    /// <summary>
    /// Sends PROTOCOL_CANCEL_DROP_OUT with only the usn, in the same flow as Request_DropOut.
    /// </summary>
    public IEnumerator Cancel_DropOut(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_Cancel_DropOut(usn, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
    }

    private IEnumerator _Cancel_DropOut(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_CANCEL_DROP_OUT));
        paramList.Add(Convert.ToString(usn));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_CANCEL_DROP_OUT, paramList, (bSuccess) => isSuccess = bSuccess));
        if (!isSuccess)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => isSuccess = bSuccess));

        if (isSuccess)
        {
            Debug.Log("탈퇴 철회 성공!");
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    #endregion

    #region 다른 계정 연동

    /// <summary>
    /// Reports three values: success, an existing account's usn (0 when none), and whether the link
    /// failed because this platform is already connected.
    /// </summary>
    public IEnumerator Account_Link(long usn, string accountType, string key, Action<bool, long, bool> onComplete)
    {
        bool isSuccess = false;
        long nUsn = 0;
        bool isAleadyConnect = false;

        yield return StartCoroutine(_Account_Link(usn, accountType, key, (bSuccess, aleadyUsn, bAleadyConnect) =>
        {
            isSuccess = bSuccess;
            nUsn = aleadyUsn;
            isAleadyConnect = bAleadyConnect;
        }));

        onComplete(isSuccess, nUsn, isAleadyConnect);
    }

    private IEnumerator _Account_Link(long usn, string accountType, string key, Action<bool, long, bool> onComplete)
    {
        bool isSuccess = false;
        long aleadyUsn = 0;
        bool bAleadyConnect = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_ACCOUNT_LINK));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(accountType);
        paramList.Add(key);

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_ACCOUNT_LINK, paramList, (bSuccess) => isSuccess = bSuccess));
        if (!isSuccess)
        {
            onComplete(false, 0, false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => isSuccess = bSuccess));

        // A failure with ERR_ALREADY_USN_CONNECT_SAME_PLATFORM sets the flag. A success with a usn
        // in row 0 returns that usn, and a success without one returns 0. A failed preparation
        // returns false, 0, false.
        if (!isSuccess)
        {
            if (_processor.RecvInfo.logicErrorCode == eErrorCode.ERR_ALREADY_USN_CONNECT_SAME_PLATFORM)
            {
                bAleadyConnect = true;
            }
        }
        else
        {
            if (_processor.RecvInfo.result.ContainsKey("usn", 0))
            {
                aleadyUsn = Convert.ToInt64(_processor.RecvInfo.result.GetValue("usn", 0));
                Debug.Log("이미 다른 계정이 있음 USN: " + aleadyUsn);
            }
            else
            {
                Debug.Log("다른 계정 연동 성공!");
            }
        }

        _processor.EndRequest();

        onComplete(isSuccess, aleadyUsn, bAleadyConnect);
    }

    #endregion

    #region 계정 연동으로 불러오기

    /// <summary>
    /// Reuses PROTOCOL_ACCOUNT_LINK with five parameters: the current user's USN, platformType's
    /// code, key, and then the current login's platform code.
    /// </summary>
    public IEnumerator AccountLoadForAccountLink(string key, eLoginType platformType, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_AccountLoadForAccountLink(key, platformType, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
    }

    private IEnumerator _AccountLoadForAccountLink(string key, eLoginType platformType, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        // The current login's code defaults to TYPE_GOOGLE and becomes TYPE_FACEBOOK only for that
        // login type. Every other login type is sent as TYPE_GOOGLE.
        string accountType = Core.Presenter.Get<PluginManager>().GetPlatformCode(eLoginType.TYPE_GOOGLE);
        if (Core.Singleton.Get<GameRegistry>().User.LoginType == eLoginType.TYPE_FACEBOOK)
        {
            accountType = Core.Presenter.Get<PluginManager>().GetPlatformCode(eLoginType.TYPE_FACEBOOK);
        }

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_ACCOUNT_LINK));
        paramList.Add(Convert.ToString(Core.Singleton.Get<GameRegistry>().User.USN));
        paramList.Add(Core.Presenter.Get<PluginManager>().GetPlatformCode(platformType));
        paramList.Add(key);
        paramList.Add(accountType);

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_ACCOUNT_LINK, paramList, (bSuccess) => isSuccess = bSuccess));
        if (!isSuccess)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => isSuccess = bSuccess));

        if (isSuccess)
        {
            Debug.Log("계정 불러오기 성공");
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    #endregion

    #region 결제 목록 받기
    /// <summary>
    /// Starts _GetStoreList for view_type and forwards its result.
    /// </summary>
    public IEnumerator GetStoreList(int view_type, OnProtocolComplete onComplete)
	{
        bool isSuccess = false;

        yield return StartCoroutine(_GetStoreList(view_type, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
    }
	
	private IEnumerator _GetStoreList(int view_type, OnProtocolComplete onComplete)
	{
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_GET_STORELIST));
        paramList.Add(Convert.ToString(view_type));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_GET_STORELIST, paramList, (bSuccess) => isSuccess = bSuccess));
        if (!isSuccess)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => isSuccess = bSuccess));

        if (isSuccess)
        {
            SFManager SFinst     = Core.Presenter.Get<SFManager>();
            // storeInfo is emptied only after a successful request, so a failure keeps the
            // previous list.
            SFinst.storeInfo.Clear();
            
			for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++)
            {
				stStoreInfo addInfo = new stStoreInfo();
                addInfo.SetStoreData(_processor.RecvInfo.result, i);

                string selltype = addInfo.selltype.ToUpper();

                // selltype is compared upper-cased, so "c" and "C" both match. Those items are
                // kept only when market_code equals GLOBAL.MARKET.USING_MARKET_CODE; all other
                // items are kept.
                if (selltype.CompareTo("C") == 0 && addInfo.market_code != GLOBAL.MARKET.USING_MARKET_CODE)	//	다운로드 인앱중 다운받은 마켓 인앱코드만 표기
                    continue;

                SFinst.storeInfo.Add(addInfo);
            }
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }
	#endregion

	#region Save Vip level
	/// <summary>
	/// Starts _Save_VipLevel and forwards its result; nothing local is updated on success.
	/// </summary>
	public IEnumerator Save_VipLevel(long usn, int viplevel, OnProtocolComplete onComplete)
	{
        bool isSuccess = false;

        yield return StartCoroutine(_Save_VipLevel(usn, viplevel, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
    }
	
	private IEnumerator _Save_VipLevel(long usn, int viplevel, OnProtocolComplete onComplete)
	{
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_SAVE_VIPLEVEL));
        paramList.Add(Convert.ToString(viplevel));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_SAVE_VIPLEVEL, paramList, (bSuccess) => isSuccess = bSuccess));
        if (!isSuccess)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => isSuccess = bSuccess));

        _processor.EndRequest();

        onComplete(isSuccess);
    }
	#endregion

	#region 분해하기
	/// <summary>
	/// Starts _GetWeaponDissassemble with the weapon's isn and item code and forwards its result.
	/// </summary>
	public IEnumerator GetWeaponDissassemble(long usn, long weapon_isn, string weapon_itemcode, OnProtocolComplete onComplete)
	{
        bool isSuccess = false;

        yield return StartCoroutine(_GetWeaponDissassemble(usn, weapon_isn, weapon_itemcode, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
    }
	#endregion
}
