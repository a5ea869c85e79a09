/*
 * Wraps a set of server calls as Unity coroutine pairs: mail result, push token registration,
 * attendance info and reward, push-reward info and claim, action-play info and reset, alarm
 * settings, ad ID saving, user-token check and friend list. Each public method starts its private
 * counterpart, captures the boolean that counterpart reports, and passes it to the caller's
 * callback. Each private method builds a positional string list that starts with the logic code.
 * It runs _processor.ReadyRequest and then _processor.Request, and copies parsed rows from
 * _processor.RecvInfo.result into SFManager or the GameRegistry user. After the Request step it
 * calls _processor.EndRequest, then reports. Every call goes through the one shared _processor,
 * and its RecvInfo is read between Request and EndRequest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Interfaces;


using Assets.Scripts.User;


using JsonFx;
using JsonFx.Json;

using Assets.Scripts.Utility;
using Assets.Scripts.Quest;

public partial class WebProtocols : Presenter, IInitializer
{

    #region 우편

    /// <summary>
    /// Sends the logic code, usn and mail box sequence, and on success turns the reply into the
    /// gacha item held by SFManager.
    /// </summary>
    private IEnumerator _GetMailResult(long usn, long mail_box_seq, OnProtocolComplete onComplete)
    {
        // The lambdas below capture this local, and each yielded coroutine sets it through its
        // callback before finishing, so the checks after each yield read the server outcome.
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        // The list carries no names, only order: logic code, usn, mail box sequence. Reordering
        // these Add calls changes what each value means to the server.
        paramList.Add(Convert.ToString((int)eLogicCode.LOGIC_GET_MAIL_RESULT));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(mail_box_seq));

        // ReadyRequest takes the protocol id and the parameter list; a false result stops the
        // method before any Request is made.
        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_GET_MAIL_RESULT, paramList, (bSuccess)=>
        {
            isSuccess = bSuccess;
        }));

        // This early exit reports false and returns without reaching EndRequest; only paths that
        // ran Request end it.
        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        // Request performs the call with the PROTOCOL_ONLY_MESSAGE flush type and reports through
        // the same captured flag.
        yield return StartCoroutine(_processor.Request((int)eFlushType.PROTOCOL_ONLY_MESSAGE, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess)
        {
            NewItemInfo gachaItemInfo = new NewItemInfo();
            // Only row index 0 of the result is read, so a reply with several rows still produces
            // a single NewItemInfo.
            gachaItemInfo.SetData(_processor.RecvInfo.result, 0);

            SFManager sfMgr = Core.Presenter.Get<SFManager>();
            // Clearing before setting leaves this reply's item as the only gacha item info in
            // SFManager.
            sfMgr.ClearGachaItemInfo();
            sfMgr.SetGachaItemInfo(gachaItemInfo);
        }

        // EndRequest comes after the result has been read, because RecvInfo belongs to the request
        // being ended.
        _processor.EndRequest();
        
        // Reports the outcome of Request; a failed Request still passes through EndRequest first.
        onComplete(isSuccess);
    }

    #endregion    

    #region GcmToken 날리기.
    /// <summary>
    /// Runs _SaveGcmToken and forwards its boolean unchanged to onComplete.
    /// </summary>
    public IEnumerator SaveGcmToken(long usn, string token, string phoneNumber, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_SaveGcmToken(usn, token, phoneNumber, (bSuccess)=>
        {
            isSuccess = bSuccess;
        }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Sends five entries: logic code, usn, the fixed "A" marker, the token, and the phone number
    /// or an empty string.
    /// </summary>
    private IEnumerator _SaveGcmToken(long usn, string token, string phoneNumber, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eLogicCode.LOGIC_SAVE_GCM_TOKEN));
        paramList.Add(Convert.ToString(usn));

        //Google Cloud Messing
        paramList.Add("A");
        paramList.Add(token);

        // A null or empty phone number becomes string.Empty, so the list always has five entries
        // and never holds a null.
        if (string.IsNullOrEmpty(phoneNumber))
            paramList.Add(string.Empty);
        else
            paramList.Add(phoneNumber);
           
        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_SAVE_GCM_TOKEN, paramList, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            // Before Request, a network-unavailable code gets its own log message; any other logic
            // error code is logged by value.
            if (_processor.RecvInfo.logicErrorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_SaveGcmToken() - Can't use network");
            }
            else
            {
                Debug.LogError("_SaveGcmToken() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eFlushType.PROTOCOL_ONLY_MESSAGE, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        // A failed Request is only logged. EndRequest and the callback with false still follow.
        if (isSuccess == false)
        {
            Debug.LogError("_SaveGcmToken() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    #endregion

    #region 출석 정보 요청.

    /// <summary>
    /// Runs _GetAttendanceInfo and hands its result to onComplete.
    /// </summary>
    public IEnumerator GetAttendanceInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_GetAttendanceInfo(usn, (bSuccess)=>
        {
            isSuccess = bSuccess;
        }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Requests attendance rows for usn and stores each one in SFManager.
    /// </summary>
    private IEnumerator _GetAttendanceInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eLogicCode.LOGIC_GET_ATTENDANCE_INFO));
        paramList.Add(Convert.ToString(usn));
       
        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_ATTENDANCE_INFO, paramList, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eFlushType.PROTOCOL_ONLY_MESSAGE, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess)
        {
            SFManager sfMgr = Core.Presenter.Get<SFManager>();

            // The flag is set on every successful reply, before any row is stored, even when the
            // reply has zero rows.
            sfMgr.bAttendanceFirst = true;

            // Walks every row index of the result. Each row becomes a new AttendanceInfo passed to
            // SetAttendanceInfo; no clear call runs before the loop here.
            for (int index = 0; index < _processor.RecvInfo.result.GetIndexLength(); ++index)
            {
                AttendanceInfo atten_info = new AttendanceInfo();
               
                atten_info.SetData(_processor.RecvInfo.result, index);

                sfMgr.SetAttendanceInfo(atten_info);
            }
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    #endregion

    #region 출석 보상 저장하기
    
    /// <summary>
    /// Runs _GetAttendanceReward and forwards its boolean.
    /// </summary>
    public IEnumerator GetAttendanceReward(long usn, int userlevel, int attendcount, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_GetAttendanceReward(usn, userlevel, attendcount, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Sends usn, user level and attendance count in that order. The reply body is never read, so
    /// success reflects only ReadyRequest and Request.
    /// </summary>
    private IEnumerator _GetAttendanceReward(long usn, int userlevel, int attendcount, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eLogicCode.LOGIC_GET_ATTENDANCE_REWARD));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(userlevel));
        paramList.Add(Convert.ToString(attendcount));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_ATTENDANCE_REWARD, paramList, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eFlushType.PROTOCOL_ONLY_MESSAGE, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    #endregion

    #region FTT 푸쉬 보상.

    /// <summary>
    /// Reports two flags: whether the call succeeded, and whether reward rows were stored in the
    /// user's FTT_PushRewardInfo list.
    /// </summary>
    public IEnumerator Get_FTT_PushRewardInfo(Action<bool, bool> onComplete)
    {
        bool isSuccess = false;
        // Stays false unless Request succeeds, so every failure path reports false for both flags.
        bool exsistReward = false;

        yield return StartCoroutine(_Get_FTT_PushRewardInfo((bSuccess, bExsistReward) =>
        {
            isSuccess = bSuccess;
            exsistReward = bExsistReward;            
        }));

        onComplete(isSuccess, exsistReward);
    }

    /// <summary>
    /// Reads the usn from GameRegistry's current user rather than taking it as an argument.
    /// </summary>
    private IEnumerator _Get_FTT_PushRewardInfo(Action<bool, bool> onComplete)
    {
        bool isSuccess = false;
        bool exsistReward = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eLogicCode.LOGIC_GET_FTT_PUSH_REWARD_INFO));
        // The usn is taken from GameRegistry when the list is built, so it must be set before this
        // coroutine starts.
        paramList.Add(Convert.ToString(Core.Singleton.Get<GameRegistry>().User.USN));
        

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_GET_FTT_PUSH_REWARD_INFO, paramList, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            // A network-unavailable code and other codes are logged differently; in both cases the
            // callback gets (false, false).
            if (_processor.RecvInfo.logicErrorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_Get_FTT_PushRewardInfo() - Can't use network");
            }
            else
            {
                Debug.LogError("_Get_FTT_PushRewardInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }

            onComplete(false, false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eFlushType.PROTOCOL_ONLY_MESSAGE, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        // When Request fails with ERR_NO_DATA, the call counts as a success with no reward. For
        // example, an empty server answer gives onComplete(true, false) and leaves the stored list
        // as it was. Any other failure code stays false.
        if (isSuccess == false)
        {
            if(_processor.RecvInfo.logicErrorCode == eErrorCode.ERR_NO_DATA)
            {
                isSuccess = true;
            }
        }
        else
        {
            // A successful reply replaces the whole stored list, so it mirrors only the latest
            // rows.
            Core.Singleton.Get<GameRegistry>().User.FTT_PushRewardInfo.Clear();

            int count = _processor.RecvInfo.result.GetIndexLength();
            // Each row index becomes one stFTT_PushRewardInfo, added in reply order.
            for (int index = 0; index < count; ++index)
            {
                stFTT_PushRewardInfo pushInfo = new stFTT_PushRewardInfo();
                pushInfo.SetData(_processor.RecvInfo.result, index);                
                
                Core.Singleton.Get<GameRegistry>().User.FTT_PushRewardInfo.Add(pushInfo);
            }

            // Set after the loop on every successful Request, including a reply with zero rows,
            // where the list ends empty but this flag is still true.
            exsistReward = true;
        }   


        _processor.EndRequest();

        onComplete(isSuccess, exsistReward);
    }


    /// <summary>
    /// Runs _Recv_FTT_PushReward for one reward index and forwards its boolean.
    /// </summary>
    public IEnumerator Recv_FTT_PushReward(int rewardIdx, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_Recv_FTT_PushReward(rewardIdx, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Sends logic code, the registry user's usn and rewardIdx.
    /// </summary>
    private IEnumerator _Recv_FTT_PushReward(int rewardIdx, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eLogicCode.LOGIC_RECV_FTT_PUSH_REWARD));
        paramList.Add(Convert.ToString(Core.Singleton.Get<GameRegistry>().User.USN));
        paramList.Add(Convert.ToString(rewardIdx));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_RECV_FTT_PUSH_REWARD, paramList, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            if (_processor.RecvInfo.logicErrorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_Recv_FTT_PushReward() - Can't use network");
            }
            else
            {
                Debug.LogError("_Recv_FTT_PushReward() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eFlushType.PROTOCOL_ONLY_MESSAGE, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            Debug.LogError("_Recv_FTT_PushReward() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            // Reads the "vresult" field of row 0, defaulting to 0. Only the value 1 produces the
            // success log.
            int result = _processor.RecvInfo.result.GetValue<int>("vresult", 0);
            // A vresult other than 1 changes nothing else; the callback still gets true, because
            // isSuccess comes only from Request.
            if (result == 1)
            {
                Debug.Log("_Recv_FTT_PushReward() - success");
            }
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }


    #endregion

    #region Action Play

    /// <summary>
    /// Runs _GetActPlayInfo. The early-exit branch and the final call both pass the same value to
    /// onComplete.
    /// </summary>
    public IEnumerator GetActPlayInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_GetActPlayInfo(usn, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {            
            onComplete(false);
            yield break;
        }

        onComplete(isSuccess);        
    }

    /// <summary>
    /// Requests action-play rows for usn and rebuilds SFManager's list from them.
    /// </summary>
    private IEnumerator _GetActPlayInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eLogicCode.LOGIC_GET_ACTPLAY_INFO));
        paramList.Add(Convert.ToString(usn));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_GET_ACTPLAY_INFO, paramList, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eFlushType.PROTOCOL_ONLY_MESSAGE, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess)
        {
            SFManager sfManager = Core.Presenter.Get<SFManager>();
            // Clearing first makes SFManager hold only this reply's rows. A failed Request skips
            // this block, leaving earlier entries in place.
            sfManager.ClearActPlayInfo();

            // Each result row becomes a new ActPlayInfo handed to SetActPlayInfo in index order.
            for (int index = 0; index < _processor.RecvInfo.result.GetIndexLength(); ++index)
            {
                ActPlayInfo actPlayInfo = new ActPlayInfo();

                actPlayInfo.SetData(_processor.RecvInfo.result, index);

                sfManager.SetActPlayInfo(actPlayInfo);
            }
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    /// <summary>
    /// Runs _RequestActPlayReset and forwards its boolean.
    /// </summary>
    public IEnumerator RequestActPlayReset(long usn, int play_type, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_RequestActPlayReset(usn, play_type, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Sends the LOGIC_BUY_ACTPLAY code with usn and play_type over PROTOCOL_BUY_ACTPLAY. The reply
    /// body is not read.
    /// </summary>
    private IEnumerator _RequestActPlayReset(long usn, int play_type, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eLogicCode.LOGIC_BUY_ACTPLAY));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(play_type));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_BUY_ACTPLAY, paramList, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eFlushType.PROTOCOL_ONLY_MESSAGE, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    #endregion

    #region Setting

    /// <summary>
    /// Runs the int/bool overload of _Setting_Alarm and forwards its boolean.
    /// </summary>
    public IEnumerator Setting_Alarm(int bActiveSMS, int bActivePush, bool kakao_profile_f, bool kakao_message_f, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;        

        yield return StartCoroutine(_Setting_Alarm(bActiveSMS, bActivePush, kakao_profile_f, kakao_message_f, (bSuccess) =>
        {            
            isSuccess = bSuccess;
        }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Builds six entries: logic code, registry usn, the two int flags written as numbers, then the
    /// two bool flags written as "Y" or "N".
    /// </summary>
    private IEnumerator _Setting_Alarm(int bActiveSMS, int bActivePush, bool kakao_profile_f, bool kakao_message_f, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eLogicCode.LOGIC_ALARM_SETTING));
        paramList.Add(Convert.ToString(Core.Singleton.Get<GameRegistry>().User.USN));             
        paramList.Add(Convert.ToString(bActiveSMS));            
        paramList.Add(Convert.ToString(bActivePush));

        // The bools become single letters here, unlike the int flags above, which pass through as
        // their decimal text.
        paramList.Add(kakao_profile_f ? "Y" : "N");
        paramList.Add(kakao_message_f ? "Y" : "N");

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_ALARM_SETTING, paramList, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            if (_processor.RecvInfo.logicErrorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_Setting_Alarm() - Can't use network");
            }
            else
            {
                Debug.LogError("_Setting_Alarm() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eFlushType.PROTOCOL_ONLY_MESSAGE, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            Debug.LogError("_Setting_Alarm() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            // This overload reads the "result" field of row 0, while the other handlers in this
            // class read "vresult". A value other than 1 still leaves isSuccess true.
            int result = _processor.RecvInfo.result.GetValue<int>("result", 0);
            if (result == 1)
            {
                Debug.Log("_Recv_FTT_PushReward() - success");
            }            
        }

        _processor.EndRequest();

        onComplete(isSuccess);

    }

    /// <summary>
    /// This overload takes two bools, writes them as "1" or "0", and sends four entries, without
    /// the two Y/N entries of the overload above.
    /// </summary>
    private IEnumerator _Setting_Alarm(bool bActiveSMS, bool bActivePush, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        // Each bool maps to "1" when true and "0" when false. For example, (true, false) sends "1"
        // then "0".
        string activeSMS = string.Empty;
        if (bActiveSMS)
            activeSMS = "1";
        else
            activeSMS = "0";

        string activePush = string.Empty;
        if (bActivePush)
            activePush = "1";
        else
            activePush = "0";



        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eLogicCode.LOGIC_ALARM_SETTING));
        paramList.Add(Convert.ToString(Core.Singleton.Get<GameRegistry>().User.USN));
        paramList.Add(activeSMS);
        paramList.Add(activePush);

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_ALARM_SETTING, paramList, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            if (_processor.RecvInfo.logicErrorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_Setting_Alarm() - Can't use network");
            }
            else
            {
                Debug.LogError("_Setting_Alarm() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eFlushType.PROTOCOL_ONLY_MESSAGE, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            Debug.LogError("_Setting_Alarm() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            // Reads "vresult" from row 0, defaulting to 0 when absent. Only the value 1 leads to
            // the success log.
            int result = _processor.RecvInfo.result.GetValue<int>("vresult", 0);
            if (result == 1)
            {
                Debug.Log("_Recv_FTT_PushReward() - success");
            }
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }


    #endregion
    
    #region 중복로그인 처리 하기.

    /// <summary>
    /// Runs _Save_ADID and forwards its boolean.
    /// </summary>
    public IEnumerator Save_ADID(string strADID, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_Save_ADID(strADID, (bSuccess)=>
        {
            isSuccess = bSuccess;
        }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Sends logic code, registry usn, the ad ID string and a one-letter code for the user's login
    /// type.
    /// </summary>
    private IEnumerator _Save_ADID(string strADID, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eLogicCode.LOGIC_SAVE_ADID));
        paramList.Add(Convert.ToString(Core.Singleton.Get<GameRegistry>().User.USN));
        paramList.Add(strADID);
        
        // Each login type maps to one letter. NONE and any type not listed both fall through to
        // "D", so the list always ends with exactly one type letter.
        if(Core.Singleton.Get<GameRegistry>().User.LoginType == eLoginType.NONE)
            paramList.Add("D");

        else if(Core.Singleton.Get<GameRegistry>().User.LoginType == eLoginType.TYPE_FACEBOOK)
            paramList.Add("F");

        else if (Core.Singleton.Get<GameRegistry>().User.LoginType == eLoginType.TYPE_KAKAO)
            paramList.Add("K");

        else if (Core.Singleton.Get<GameRegistry>().User.LoginType == eLoginType.TYPE_NAVER)
            paramList.Add("N");

        else if (Core.Singleton.Get<GameRegistry>().User.LoginType == eLoginType.TYPE_GOOGLE)
            paramList.Add("G");

        else if (Core.Singleton.Get<GameRegistry>().User.LoginType == eLoginType.TYPE_LINE)
            paramList.Add("L");

        else if (Core.Singleton.Get<GameRegistry>().User.LoginType == eLoginType.TYPE_GAMECENTER)
            paramList.Add("I");
        else
            paramList.Add("D");

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_SAVE_ADID, paramList, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            if (_processor.RecvInfo.logicErrorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_Save_ADID() - Can't use network");
            }
            else
            {
                Debug.LogError("_Save_ADID() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eFlushType.PROTOCOL_ONLY_MESSAGE, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            Debug.LogError("_Save_ADID() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            // Row 0's "vresult" only decides whether the success message is logged; the reported
            // result is that of Request.
            int result = _processor.RecvInfo.result.GetValue<int>("vresult", 0);
            if (result == 1)
            {
                Debug.Log("_Save_ADID() - success");
            }
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }


    /// <summary>
    /// Runs _Check_User_Token, which reads usn and AuthKey from GameRegistry rather than from
    /// arguments, and forwards its boolean.
    /// </summary>
    public IEnumerator Check_User_Token(string strADID, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_Check_User_Token((bSuccess)=>
        {
            isSuccess = bSuccess;
        }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Sends the registry user's usn and AuthKey so the server can compare them with the token it
    /// holds.
    /// </summary>
    private IEnumerator _Check_User_Token(OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eLogicCode.LOGIC_CHECK_USER_TOKEN));
        paramList.Add(Convert.ToString(Core.Singleton.Get<GameRegistry>().User.USN));
        paramList.Add(Core.Singleton.Get<GameRegistry>().User.AuthKey);
        
        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_CHECK_USER_TOKEN, paramList, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            if (_processor.RecvInfo.logicErrorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_Check_User_Token() - Can't use network");
            }
            else
            {
                Debug.LogError("_Check_User_Token() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eFlushType.PROTOCOL_ONLY_MESSAGE, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            Debug.LogError("_Check_User_Token() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());

            // Only ERR_INVALID_USER_TOKEN opens the error-and-quit popup from UI_BeforeLoadBundle,
            // with button text from the language table. Other failure codes are only logged.
            if(_processor.RecvInfo.logicErrorCode == eErrorCode.ERR_INVALID_USER_TOKEN)
            {
                string strBtnText = Util.GetStringLanguageTable(eStringTable._동일계정으로_접속됨__종료버튼);
                Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_ErrorAndQuit(strBtnText);
            }
        }
        else
        {
            // A successful reply's vresult is only logged; isSuccess remains the Request outcome.
            int result = _processor.RecvInfo.result.GetValue<int>("vresult", 0);
            if(result == 1)
            {
                Debug.Log("_Check_User_Token() - success");
            }
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    #endregion

    /// <summary>
    /// Fetches one friend tab and then runs the follow-up requests for it. One tab value returns
    /// true at once without any request.
    /// </summary>
    public IEnumerator GetFriendList(long usn, FriendTab state, OnProtocolComplete onComplete)
    {
        if(state == FriendTab.Kakao)
        {
            onComplete(true);
            yield break;
        }

        bool isSuccess = false;
        yield return StartCoroutine(_GetFriendList(usn, state, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        // If the list fetch fails, none of the follow-up steps below run.
        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        // After a Normal or AllFriendList fetch, the Normal friend count is sent to the quest
        // system as a Friend_ADD check, but only while MissionCore.instance exists.
        if(state == FriendTab.Normal || state == FriendTab.AllFriendList)
        {
            if (MissionCore.instance != null)
            {
                // The count comes from friendData[FriendTab.Normal] even when the fetched tab was
                // AllFriendList.
                int friendCount = Core.Singleton.Get<GameRegistry>().User.friendData[FriendTab.Normal].Count;
                MissionCore.instance.UpdateQuestInfo(new Quest_Data[]{ new Quest_CheckValueData(ENewCondition.Friend_ADD, friendCount) });
            }
        }

        // These tabs fetch last-connect dates for the whole AllFriendList; any other tab fetches
        // them for itself.
        if(state == FriendTab.Normal || state == FriendTab.Kakao || state == FriendTab.AllFriendList)
        {
            // The callback here is empty, so a failure in this step does not change the result
            // reported below.
            yield return StartCoroutine(GetLastConnectDate(FriendTab.AllFriendList, (bSuccess) =>
            {
                
            }));
        }
        else
        {
            yield return StartCoroutine(GetLastConnectDate(state, (bSuccess) =>
            {
                
            }));
        }

        // Clan summaries for the tab are fetched last. This result is also ignored.
        yield return StartCoroutine(GetClanSimpleInfos_ForFriends(state, (bSuccess) =>
        {

        }));

        // Reports only the outcome of _GetFriendList, which is true whenever this line is reached.
        onComplete(isSuccess);        
    }
}
