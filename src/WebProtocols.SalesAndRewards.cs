/*
 * Sends game-server requests for attendance rewards, coupon redemption, popup shop items, skin
 * saving, mail pulls, item sales, daily purchase counts, cartridge lookups and VIP rewards. Most
 * public coroutines wrap a private one and forward its result through their own callback. Each
 * private coroutine follows the same steps: it clears the shared error state, builds a string
 * parameter list that starts with the protocol id, awaits _processor.ReadyRequest, then awaits
 * _processor.Request as POST. After that it copies result rows into SFManager or GameRegistry
 * collections and calls EndRequest. ReadyRequest must succeed before Request is sent. Every
 * coroutine here shares the single _processor and errorCode, and calls one another in sequence
 * through StartCoroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Cores.Interfaces;
using Assets.Scripts.Cores;

public partial class WebProtocols : Presenter, IInitializer
{
    // [start] 출석 정산 EVENT 정보
    private IEnumerator _GetAttendanceContinueInfo(long usn, Int32 event_no, OnProtocolComplete onComplete)
    {
        // isSuccess is written by the ReadyRequest callback and then overwritten by the Request
        // callback, so after each yield it holds only the outcome of the step just awaited.
        bool isSuccess = false;
        // Resetting the shared error state first means a failure here reports its own code rather
        // than one left over from an earlier request.
        ClearErrorCode();
        List<string> paramList = new List<string>();

        paramList.Clear();
        // Each list begins with the protocol id, followed by the arguments in a fixed order; here
        // that is usn, then event_no.
        paramList.Add(System.Convert.ToString((int)eProtocol.PROTOCOL_ATTENDANCE_CONTINUE_INFO));
        paramList.Add(System.Convert.ToString(usn));
        paramList.Add(System.Convert.ToString(event_no));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_ATTENDANCE_CONTINUE_INFO, paramList, (bSuccess) => isSuccess = bSuccess));

        if (isSuccess == false)
        {
            SetErrorCode();

            // On a preparation failure, loss of network gets its own log line; any other cause
            // logs the logic error code found in RecvInfo.
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_GetAttendanceContinueInfo() - Can't use network");
            else
                Debug.LogError("_GetAttendanceContinueInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());

            // This early exit reports failure and returns before Request or EndRequest run.
            onComplete(false);
            yield break;
        }

        // The POST is sent only after ReadyRequest succeeded, and its callback replaces the value
        // of isSuccess.
        yield return StartCoroutine(_processor.Request((int)eMethod.METHOD_POST, (bSuccess) => isSuccess = bSuccess));
        if (isSuccess == false)
        {
            SetErrorCode();
            // ERR_NO_DATA is not logged, so an event with no attendance rows fails quietly while
            // any other code is logged.
            if (_processor.RecvInfo.logicErrorCode != eErrorCode.ERR_NO_DATA)
            {
                Debug.LogError("_Load_Stretch_Appearance - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
        }
        else
        {
            SFManager _instance = Core.Presenter.Get<SFManager>();
            // The flag is set before any rows are copied, and existing attendance entries are not
            // cleared here. Each row is therefore passed to SetAttendanceContinueInfo on top of
            // whatever SFManager already holds. A reply with zero rows still sets the flag.
            _instance.bAttendanceContinueFirst = true;
            // Each index of RecvInfo.result is one row, read into a fresh AttendanceInfo by
            // SetData.
            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++)
            {
                AttendanceInfo item = new AttendanceInfo();
                item.SetData(_processor.RecvInfo.result, i);
                _instance.SetAttendanceContinueInfo(item);
            }
        }
        // EndRequest runs whether Request succeeded or failed, and before the caller is told the
        // outcome.
        _processor.EndRequest();
        onComplete(isSuccess);

    }
    // [end] 출석 정산 EVENT 정보




    // [start] 출석 정산 보상
    public IEnumerator GetAttendanceContinueReward(long usn, Int32 event_no, Int32 user_level, Int32 attendence_count, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        // The lambda stores the inner result in a local. onComplete then fires once, only after
        // the private coroutine has fully finished.
        yield return StartCoroutine(_GetAttendanceContinueReward(usn, event_no, user_level, attendence_count, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
    }

    private IEnumerator _GetAttendanceContinueReward(long usn, Int32 event_no, Int32 user_level, Int32 attendence_count, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();
        List<string> paramList = new List<string>();

        paramList.Clear();
        // After the id come usn, event_no, user_level and attendence_count, in that order.
        paramList.Add(System.Convert.ToString((int)eProtocol.PROTOCOL_ATTENDANCE_CONTINUE_REWARD));
        paramList.Add(System.Convert.ToString(usn));
        paramList.Add(System.Convert.ToString(event_no));
        paramList.Add(System.Convert.ToString(user_level));
        paramList.Add(System.Convert.ToString(attendence_count));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_ATTENDANCE_CONTINUE_REWARD, paramList, (bSuccess) => isSuccess = bSuccess));

        if (isSuccess == false)
        {
            SetErrorCode();

            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_GetAttendanceContinueReward() - Can't use network");
            else
                Debug.LogError("_GetAttendanceContinueReward() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eMethod.METHOD_POST, (bSuccess) => isSuccess = bSuccess));
        if (isSuccess == false)
        {
            SetErrorCode();
            // Unlike the attendance info request, every Request failure here is logged,
            // ERR_NO_DATA included. On success nothing is read from the result, so the caller
            // learns only the flag.
            Debug.LogError("_GetAttendanceContinueReward - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        _processor.EndRequest();
        onComplete(isSuccess);

    }
    // [end] 출석 정산 보상

    // 쿠폰 보상
    public IEnumerator Reward_ConpunItem(long usn, string cID, System.Action<bool,string> onComplete)
    {
        bool isSuccess = false;
        string _msg = string.Empty;
        // Both the flag and the message are copied out, so the outer callback receives the pair
        // together after the inner coroutine ends.
        yield return StartCoroutine(_Reward_ConpunItem(usn, cID, (bSuccess,msg) => {
            isSuccess = bSuccess;
            _msg = msg;
        }));

        onComplete(isSuccess, _msg);
    }

    private IEnumerator _Reward_ConpunItem(long usn, string cID, System.Action<bool,string> onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();
        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(System.Convert.ToString((int)eProtocol.PROTOCOL_REWARD_COUPON_ITEM));
        paramList.Add(System.Convert.ToString(usn));
        // cID is added as given, without conversion.
        paramList.Add(cID);

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_REWARD_COUPON_ITEM, paramList, (bSuccess) => isSuccess = bSuccess));

        if (isSuccess == false)
        {
            SetErrorCode();

            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_Reward_ConpunItem() - Can't use network");
            else
                Debug.LogError("_Reward_ConpunItem() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());

            // A preparation failure returns a fixed user-facing retry message instead of any
            // server text.
            onComplete(false, "통신상의 오류로 지급받지 못했습니다.\n 잠시 후 다시 시도해 주세요.");
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eMethod.METHOD_POST, (bSuccess) => isSuccess = bSuccess));
        // msg starts empty, so a failed Request, or a reply with no "msg" key in row 0, hands back
        // an empty string.
        string msg = string.Empty;
        if (false == isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_Reward_ConpunItem - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            // Only row 0 is checked for a message; any further rows are ignored.
            if( _processor.RecvInfo.result.ContainsKey("msg", 0) )
            {
                msg = _processor.RecvInfo.result.GetValue("msg", 0);
            }
        }
        _processor.EndRequest();


        onComplete(isSuccess, msg);
    }

    public IEnumerator Load_Popup_ShopItems(OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        // The wrapper only forwards the flag; the loaded items are read from
        // SFManager.promotionlist.
        yield return StartCoroutine(_Load_Popup_ShopItems((bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
    }

    private IEnumerator _Load_Popup_ShopItems(OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();
        List<string> paramList = new List<string>();

        paramList.Clear();
        // This request carries only the protocol id and no user arguments.
        paramList.Add(System.Convert.ToString((int)eProtocol.PROTOCOL_LOAD_POPUP_SHOP_ITEMS));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_LOAD_POPUP_SHOP_ITEMS, paramList, (bSuccess) => isSuccess = bSuccess));

        if (isSuccess == false)
        {
            SetErrorCode();


            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_Load_Popup_ShopItems() - Can't use network");
            else
                Debug.LogError("_Load_Popup_ShopItems() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eMethod.METHOD_POST, (bSuccess) => isSuccess = bSuccess));
        if (isSuccess == false)
        {
            SetErrorCode();
            Debug.LogError("_Load_Popup_ShopItems - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            SFManager _instance = Core.Presenter.Get<SFManager>();

            // The promotion list is cleared only after Request succeeds. After a failure, the
            // previously loaded list is kept.
            _instance.promotionlist.Clear();
            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++)
            {
                stPromotionItem item = new stPromotionItem();
                item.SetData(_processor.RecvInfo.result, i);
                // Items are filtered by the market the build uses. On the Google store, only items
                // whose lowercased image_url contains "aos" are kept; on the Apple store, only
                // those containing "ios". Any other market code keeps every item. For example,
                // "banner_AOS.png" is added on Google and skipped on Apple.
                if(GLOBAL.MARKET.USING_MARKET_CODE == (int)MARKET_TYPE_CODE.GOOGLE_STORE )
                {
					if (item.image_url.ToLower().Contains("aos") == false )
					{
						continue;
					}
                }else if(GLOBAL.MARKET.USING_MARKET_CODE == (int)MARKET_TYPE_CODE.APPLE_STORE )
				{
					if( item.image_url.ToLower().Contains( "ios" ) == false )
					{
						continue;
					}
				}
                // Items are added in row order, so promotionlist keeps the server's ordering minus
                // the filtered ones.
                _instance.promotionlist.Add(item);
            }
        }
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    // #스킨 장착#
    public IEnumerator SaveSkin(long usn, long skin_isn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        // Same wrapper pattern: the result is held locally and forwarded once the private
        // coroutine completes.
        yield return StartCoroutine(_SaveSkin(usn, skin_isn, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
    }
    private IEnumerator _SaveSkin(long usn, long skin_isn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();
        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(System.Convert.ToString((int)eProtocol.PROTOCOL_SAVE_SKIN));
        paramList.Add(System.Convert.ToString(usn));
        // skin_isn follows usn after the protocol id.
        paramList.Add(System.Convert.ToString(skin_isn));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_SAVE_SKIN, paramList, (bSuccess) => isSuccess = bSuccess));
        if (isSuccess == false)
        {
            SetErrorCode();

            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_GetWeaponDissassemble() - Can't use network");
            else
                Debug.LogError("_GetWeaponDissassemble() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eMethod.METHOD_POST, (bSuccess) => isSuccess = bSuccess));
        if (isSuccess == false)
        {
            SetErrorCode();
            Debug.LogError("GetWeaponDissassemble() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        // On success no result data is read. Whether the skin was applied is known only from the
        // flag.
        _processor.EndRequest();
        onComplete(isSuccess);
    }

    // [start] 자재 우편 다 받기
    public IEnumerator PullOutMaterialMail(long usn, Int32 area_cd, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        // The outer callback runs only after the mail request has fully ended.
        yield return StartCoroutine(_PullOutMaterialMail(usn, area_cd, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
    }

    private IEnumerator _PullOutMaterialMail(long usn, Int32 area_cd, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();
        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(System.Convert.ToString((int)eProtocol.PROTOCOL_MAIL_PULLOUT_MATERIAL));
        paramList.Add(System.Convert.ToString(usn));
        // After the id come usn and area_cd.
        paramList.Add(System.Convert.ToString(area_cd));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_MAIL_PULLOUT_MATERIAL, paramList, (bSuccess) => isSuccess = bSuccess));

        if (isSuccess == false)
        {
            SetErrorCode();

            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_PullOutMaterialMail() - Can't use network");
            else
                Debug.LogError("_PullOutMaterialMail() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eMethod.METHOD_POST, (bSuccess) => isSuccess = bSuccess));
        if (isSuccess == false)
        {
            SetErrorCode();
            Debug.LogError("_PullOutMaterialMail() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        // EndRequest runs on both Request outcomes. The caller gets only the flag, since no rows
        // are copied on success.
        _processor.EndRequest();


        onComplete(isSuccess);
    }
    // [end] 자재 우편

    // [start] 일반 우편 가챠
    public IEnumerator PullOutGachaMail(long usn, Int32 area_cd, int itemindex, int multi_count, long mail_box_seq, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        // All five arguments are passed straight through to the private coroutine.
        yield return StartCoroutine(_PullOutGachaMail(usn, area_cd, itemindex, multi_count, mail_box_seq, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
    }

    private IEnumerator _PullOutGachaMail(long usn, Int32 area_cd, int itemindex, int multi_count, long mail_box_seq, OnProtocolComplete onComplete)
    {

        bool isSuccess = false;
        ClearErrorCode();
        List<string> paramList = new List<string>();

        paramList.Clear();
        // Parameter order after the id is usn, area_cd, itemindex, multi_count, mail_box_seq.
        paramList.Add(System.Convert.ToString((int)eProtocol.PROTOCOL_MAIL_PULLOUT_GACHA));
        paramList.Add(System.Convert.ToString(usn));
        paramList.Add(System.Convert.ToString(area_cd));
        paramList.Add(System.Convert.ToString(itemindex));
        paramList.Add(System.Convert.ToString(multi_count));
        paramList.Add(System.Convert.ToString(mail_box_seq));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_MAIL_PULLOUT_GACHA, paramList, (bSuccess) => isSuccess = bSuccess));

        if (isSuccess == false)
        {
            SetErrorCode();

            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_PullOutGachaMail() - Can't use network");
            else
                Debug.LogError("_PullOutGachaMail() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eMethod.METHOD_POST, (bSuccess) => isSuccess = bSuccess));
        if (isSuccess == false)
        {
            SetErrorCode();
            Debug.LogError("_PullOutGachaMail() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            SFManager _instance = Core.Presenter.Get<SFManager>();
            // Earlier gacha results are cleared before the new rows are stored, so SFManager holds
            // only the latest pull. If Request fails, the earlier results remain.
            _instance.ClearGachaItemInfo();
            // Logs the row count of the reply before the rows are read.
            Debug.Log(_processor.RecvInfo.result.GetIndexLength());
            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++)
            {
                NewItemInfo item = new NewItemInfo();
                item.SetData(_processor.RecvInfo.result, i);
                // Each row becomes a NewItemInfo handed to SFManager one at a time, in row order.
                _instance.SetGachaItemInfo(item);
            }
        }
        _processor.EndRequest();


        onComplete(isSuccess);
    }
    // [end] 일반 우편 가챠


    // [start] 매각 (단일)
    public IEnumerator ItemSale(long usn, string itemcode, long isn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        // Wrapper for the single-item sale; it forwards the flag only.
        yield return StartCoroutine(_ItemSale(usn, itemcode, isn, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
    }

    private IEnumerator _ItemSale(long usn, string itemcode, long isn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();
        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(System.Convert.ToString((int)eProtocol.PROTOCOL_ITEM_SALE));
        paramList.Add(System.Convert.ToString(usn));
        // Convert.ToString on a string returns that string, so itemcode goes in unchanged,
        // followed by isn.
        paramList.Add(System.Convert.ToString(itemcode));
        paramList.Add(System.Convert.ToString(isn));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_ITEM_SALE, paramList, (bSuccess) => isSuccess = bSuccess));

        if (isSuccess == false)
        {
            SetErrorCode();

            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_ItemSale() - Can't use network");
            else
                Debug.LogError("_ItemSale() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eMethod.METHOD_POST, (bSuccess) => isSuccess = bSuccess));
        if (isSuccess == false)
        {
            SetErrorCode();
            // A successful sale reads nothing back, so any inventory change has to be picked up
            // elsewhere.
            Debug.LogError("_ItemSale() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        _processor.EndRequest();


        onComplete(isSuccess);
    }
    // [end] 매각 (단일)


    // [start] 매각 (개수)
    public IEnumerator ItemSaleCount(long usn, string itemcode, long isn, Int32 cnt, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        // Same pattern as ItemSale, with a count added.
        yield return StartCoroutine(_ItemSaleCount(usn, itemcode, isn, cnt, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
    }

    private IEnumerator _ItemSaleCount(long usn, string itemcode, long isn, Int32 cnt, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();
        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(System.Convert.ToString((int)eProtocol.PROTOCOL_ITEM_SALE_COUNT));
        paramList.Add(System.Convert.ToString(usn));
        paramList.Add(System.Convert.ToString(itemcode));
        paramList.Add(System.Convert.ToString(isn));
        // The count is the last entry, after usn, itemcode and isn.
        paramList.Add(System.Convert.ToString(cnt));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_ITEM_SALE_COUNT, paramList, (bSuccess) => isSuccess = bSuccess));

        if (isSuccess == false)
        {
            SetErrorCode();

            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_ItemSaleCount() - Can't use network");
            else
                Debug.LogError("_ItemSaleCount() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eMethod.METHOD_POST, (bSuccess) => isSuccess = bSuccess));
        if (isSuccess == false)
        {
            SetErrorCode();
            Debug.LogError("_ItemSaleCount() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        // As with the single sale, no result rows are read; only the flag is reported.
        _processor.EndRequest();

        onComplete(isSuccess);
    }
    // [end] 매각 (개수)

    // [start] 일일 구매 갯수 정보
	public IEnumerator GetDailyBuyInfo(long usn, OnProtocolComplete onComplete)
	{
		bool isSuccess = false;

        // Wrapper: the purchase rows end up in GameRegistry.dailyBuyInfo, not in the callback.
        yield return StartCoroutine(_GetDailyBuyInfo(usn, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
	}

    private IEnumerator _GetDailyBuyInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();
        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(System.Convert.ToString((int)eProtocol.PROTOCOL_GET_DAILY_BUY_INFO));
        paramList.Add(System.Convert.ToString(usn));

        // 수신 목록 초기화
        GameRegistry reg = Core.Singleton.Get<GameRegistry>();
        // dailyBuyInfo is emptied before the request is even prepared. Any failure, including a
        // network one, therefore leaves the registry with an empty list rather than stale counts.
        reg.dailyBuyInfo.Clear();

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_GET_DAILY_BUY_INFO, paramList, (bSuccess) => isSuccess = bSuccess));

        if (isSuccess == false)
        {
            SetErrorCode();

            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_GetDailyBuyInfo() - Can't use network");
            else
                Debug.LogError("_GetDailyBuyInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eMethod.METHOD_POST, (bSuccess) => isSuccess = bSuccess));
        if (isSuccess == false)
        {
            SetErrorCode();
            // ERR_NO_DATA is treated as an expected empty answer and not logged. The list simply
            // stays empty in that case.
            if( _processor.RecvInfo.logicErrorCode != eErrorCode.ERR_NO_DATA )
				Debug.LogError("_GetDailyBuyInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++)
            {
                stDailyBuyInfo item = new stDailyBuyInfo();
                item.SetData(_processor.RecvInfo.result, i);
                // Rows are appended in reply order to the registry list cleared above.
                reg.dailyBuyInfo.Add(item);
            }
        }
        _processor.EndRequest();

        onComplete(isSuccess);
    }
    // [end] 일일 구매 갯수 정보

    public IEnumerator GetCartridgeAllUser(List<long> cartridge_isn_list, OnProtocolComplete onComplete)
    {
        // The shared AllUserCartridgeList is cleared here in the wrapper, not in the private
        // coroutine. A direct call to the private coroutine would append to whatever the list
        // already holds.
        Core.Presenter.Get<SFManager>().AllUserCartridgeList.Clear();

        bool isSuccess = false;

        yield return StartCoroutine(_GetCartridgeAllUser(cartridge_isn_list, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
    }

    private IEnumerator _GetCartridgeAllUser(List<long> cartridge_isn_list, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();
        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(System.Convert.ToString((int)eProtocol.PROTOCOL_CARTRIDGE_ALLUSER));

        string strISNList = string.Empty;
        // The ISNs are joined with commas and no trailing separator. For example, [10, 20, 30]
        // becomes "10,20,30", a single 10 gives "10", and an empty list sends an empty string.
        for( int i = 0; i < cartridge_isn_list.Count; ++i )
        {
            strISNList += cartridge_isn_list[i];
            if( i != cartridge_isn_list.Count - 1 )
            {
                strISNList += ",";
            }
        }
        
        // The whole joined string is sent as one parameter after the protocol id.
        paramList.Add(System.Convert.ToString(strISNList));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_CARTRIDGE_ALLUSER, paramList, (bSuccess) => isSuccess = bSuccess));

        if (isSuccess == false)
        {
            SetErrorCode();

            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_GetCartridgeAllUser() - Can't use network");
            else
                Debug.LogError("_GetCartridgeAllUser() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eMethod.METHOD_POST, (bSuccess) => isSuccess = bSuccess));
        if (isSuccess == false)
        {
            SetErrorCode();
            Debug.LogError("_GetCartridgeAllUser() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            // Each reply row becomes a CartridgeInven appended to the list that the wrapper
            // cleared.
            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++)
            {
                CartridgeInven item = new CartridgeInven();
                item.SetData(_processor.RecvInfo.result, i);
                Core.Presenter.Get<SFManager>().AllUserCartridgeList.Add(item);
            }
        }
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    // [start] VIP 매일 선물 받기
	public IEnumerator GetDailyVIPReward(long usn, OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
        // Wrapper for the daily VIP reward; only the flag is returned.
        yield return StartCoroutine(_GetDailyVIPReward(usn, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
	}

    private IEnumerator _GetDailyVIPReward(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();
        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(System.Convert.ToString((int)eProtocol.PROTOCOL_REWARD_VIP));
        // Only usn follows the protocol id.
        paramList.Add(System.Convert.ToString(usn));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_REWARD_VIP, paramList, (bSuccess) => isSuccess = bSuccess));

        if (isSuccess == false)
        {
            SetErrorCode();

            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_GetDailyVIPReward() - Can't use network");
            else
                Debug.LogError("_GetDailyVIPReward() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request((int)eMethod.METHOD_POST, (bSuccess) => isSuccess = bSuccess));
        if (isSuccess == false)
        {
            SetErrorCode();
            Debug.LogError("_GetDailyVIPReward() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        // Nothing is read from a successful reply; EndRequest runs on both outcomes before the
        // callback.
        _processor.EndRequest();

        onComplete(isSuccess);
    }
    // [end] VIP 매일 선물 받기

    // [start] check item history
    public IEnumerator GetItemHistory(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        // usn is passed to _GetItemHistory, and its flag is forwarded to onComplete once that
        // coroutine ends.
        yield return StartCoroutine(_GetItemHistory(usn, (bSuccess) => isSuccess = bSuccess));

        onComplete(isSuccess);
    }

    // [end]   check item history
}
