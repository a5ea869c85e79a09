/*
 * Sends a series of requests to the game server and copies the results into shared client state.
 * The item, package, mail, cartridge-sale and hired-character calls run in two stages through
 * _processor: ReadyRequest, then Request. Each response row is parsed into SFManager, GameRegistry
 * or a LobbyPlayer before EndRequest, and only then is the caller's callback invoked. The clan
 * calls go through OnSend_Packet instead and fill the static ClanUtil and MainClan_ListPage fields
 * from inside its callback. GetMyClanInfo relies on GetMyClanName having run first, because it
 * reads the clan name that call stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Clan;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Apps;
using Assets.Scripts.Quest;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;

public partial class WebProtocols : Presenter, Assets.Scripts.Cores.Interfaces.IInitializer
{
    /// <summary>
    /// 아이템 획득 이력 가져오기
    /// </summary>
    private IEnumerator _GetItemHistory(long usn, OnProtocolComplete onComplete)
    {
        var isSuccess = false;

        // Error state is cleared up front, and SetErrorCode is called only on the failure paths
        // below, so errorCode reflects this call's outcome.
        ClearErrorCode();

        var paramList = new List<string>();

        paramList.Clear();
        // The parameter list is positional: a fixed leading number, then the user number.
        // ReadyRequest receives it together with the protocol id.
        paramList.Add(125.ToString());
        paramList.Add(usn.ToString());

        // Each stage reports through a callback that overwrites isSuccess, so the flag always
        // holds the result of the most recent stage.
        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_GET_ITEM_HISTORY, paramList,
            bSuccess => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();

            // The two branches differ only in the log text. In both cases the caller receives
            // false.
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_GetItemHistory() - Can't use network");
            else
                Debug.LogError("_GetItemHistory() - Error Code: " + _processor.RecvInfo.logicErrorCode);

            onComplete(false);

            // A failed prepare stage returns here, so Request, EndRequest and the history list are
            // never reached.
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, bSuccess => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_GetItemHistory() - Error Code: " + _processor.RecvInfo.logicErrorCode);
        }
        else
        {
            // On success the history list is replaced rather than appended to: it is cleared, then
            // gets one stItemHistoryInfo per result row. Zero rows leaves it empty, and a failed
            // request leaves the old list untouched.
            Core.Presenter.Get<SFManager>().itemhistory.Clear();

            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++)
            {
                var historyInfo = new stItemHistoryInfo();
                historyInfo.SetData(_processor.RecvInfo.result, i);
                Core.Presenter.Get<SFManager>().itemhistory.Add(historyInfo);
            }
        }

        // EndRequest runs whether the second stage succeeded or failed, after the rows have been
        // read and before the caller is told the result.
        _processor.EndRequest();
        onComplete(isSuccess);
    }

    /// <summary>
    /// 선택형 아이템 받기
    /// </summary>
    public IEnumerator GetItemSelect(long usn, int itemid, int give_itemid, int effect, int gun_star, OnProtocolComplete onComplete)
    {
        var isSuccess = false;

        // The public wrapper waits for the private coroutine to finish and forwards its flag, so
        // onComplete is called exactly once, after the whole exchange.
        yield return StartCoroutine(_GetItemSelect(usn, itemid, give_itemid, effect, gun_star, bSuccess =>
        {
            isSuccess = bSuccess;
        }));

        onComplete(isSuccess);
    }

    private IEnumerator _GetItemSelect(long usn, int itemid, int give_itemid, int effect, int gun_star, OnProtocolComplete onComplete)
    {
        var isSuccess = false;

        ClearErrorCode();

        var paramList = new List<string>();

        paramList.Clear();
        // Parameter order is fixed leading number, usn, itemid, give_itemid, effect, gun_star.
        // Reordering these would change what the server receives.
        paramList.Add(120.ToString());
        paramList.Add(usn.ToString());
        paramList.Add(itemid.ToString());
        paramList.Add(give_itemid.ToString());
        paramList.Add(effect.ToString());
        paramList.Add(gun_star.ToString());

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_ITEM_SELECT, paramList,
            bSuccess => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();

            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_GetItemSelect() - Can't use network");
            else
                Debug.LogError("_GetItemSelect() - Error Code: " + _processor.RecvInfo.logicErrorCode);

            onComplete(false);

            yield break;
        }

        // No response rows are parsed for this request. The caller learns only the success flag.
        yield return StartCoroutine(_processor.Request(3, bSuccess => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_GetItemSelect - Error Code: " + _processor.RecvInfo.logicErrorCode);
        }

        _processor.EndRequest();
        onComplete(isSuccess);
    }

    /// <summary>
    /// 패키지 구매
    /// </summary>
    public IEnumerator Buy_Package(long usn, int itemid, int effect, OnProtocolComplete onComplete)
    {
        var isSuccess = false;

        // The same wrapper pattern is used here, but the inner coroutine takes an Action<bool>
        // rather than OnProtocolComplete; the lambda fits both.
        yield return StartCoroutine(_Buy_Package(usn, itemid, effect, bSuccess =>
        {
            isSuccess = bSuccess;
        }));

        onComplete(isSuccess);
    }

    private IEnumerator _Buy_Package(long usn, int itemid, int effect, Action<bool> onComplete)
    {
        var isSuccess = false;

        ClearErrorCode();

        var paramList = new List<string>();

        paramList.Clear();
        // Parameter order is fixed leading number, usn, itemid, effect.
        paramList.Add(98.ToString());
        paramList.Add(usn.ToString());
        paramList.Add(itemid.ToString());
        paramList.Add(effect.ToString());

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_BUY_PACKAGE, paramList,
            bSuccess => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();

            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_Buy_Package() - Can't use network");
            else
                Debug.LogError("_Buy_Package() - Error Code: " + _processor.RecvInfo.logicErrorCode);

            onComplete(false);

            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, bSuccess => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_Buy_Package() - Error Code: " + _processor.RecvInfo.logicErrorCode);
        }
        else
        {
            var sfManager = Core.Presenter.Get<SFManager>();
            // Package info is cleared and then refilled with one stPackageInfo per row.
            // _Get_Post_Package writes the same SFManager store, so whichever of the two succeeded
            // last decides its contents.
            sfManager.ClearPackageItemInfo();

            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++)
            {
                var packageInfo = new stPackageInfo();
                packageInfo.SetData(_processor.RecvInfo.result, i);
                sfManager.SetPackageItemInfo(packageInfo);
            }
        }

        _processor.EndRequest();
        onComplete(isSuccess);
    }

    /// <summary>
    /// 우편함 패키지 받기
    /// </summary>
    public IEnumerator Get_Post_Package(long usn, long seq, OnProtocolComplete onComplete)
    {
        var isSuccess = false;

        yield return StartCoroutine(_Get_Post_Package(usn, seq, bSuccess =>
        {
            isSuccess = bSuccess;
        }));

        onComplete(isSuccess);
    }

    private IEnumerator _Get_Post_Package(long usn, long seq, Action<bool> onComplete)
    {
        var isSuccess = false;

        ClearErrorCode();

        var paramList = new List<string>();

        paramList.Clear();
        // Parameter order is fixed leading number, usn, seq.
        paramList.Add(128.ToString());
        paramList.Add(usn.ToString());
        paramList.Add(seq.ToString());

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_MAIL_GET_PACKAGE, paramList,
            bSuccess => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();

            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_Get_Post_Package() - Can't use network");
            else
                Debug.LogError("_Get_Post_Package() - Error Code: " + _processor.RecvInfo.logicErrorCode);

            onComplete(false);

            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, bSuccess => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_Get_Post_Package() - Error Code: " + _processor.RecvInfo.logicErrorCode);
        }
        else
        {
            var sfManager = Core.Presenter.Get<SFManager>();
            // The package store is rebuilt exactly as in _Buy_Package. A failed request leaves the
            // previous contents in place.
            sfManager.ClearPackageItemInfo();

            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++)
            {
                var packageInfo = new stPackageInfo();
                packageInfo.SetData(_processor.RecvInfo.result, i);
                sfManager.SetPackageItemInfo(packageInfo);
            }
        }

        _processor.EndRequest();
        onComplete(isSuccess);
    }

    /// <summary>
    /// 우편함 선택형 아이템 받기
    /// </summary>
    public IEnumerator MailGetItemSelect(long usn, long mail_box_seq, int give_itemid, int effect, OnProtocolComplete onComplete)
    {
        var isSuccess = false;

        // This is a wrapper only; all request logic is in _MailGetItemSelect.
        yield return StartCoroutine(_MailGetItemSelect(usn, mail_box_seq, give_itemid, effect, bSuccess =>
        {
            isSuccess = bSuccess;
        }));

        onComplete(isSuccess);
    }

    private IEnumerator _MailGetItemSelect(long usn, long mail_box_seq, int give_itemid, int effect, OnProtocolComplete onComplete)
    {
        var isSuccess = false;

        ClearErrorCode();

        var paramList = new List<string>();

        paramList.Clear();
        // Parameter order is fixed leading number, usn, mail_box_seq, give_itemid, effect.
        paramList.Add(129.ToString());
        paramList.Add(usn.ToString());
        paramList.Add(mail_box_seq.ToString());
        paramList.Add(give_itemid.ToString());
        paramList.Add(effect.ToString());

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_MAIL_ITEM_SELECT, paramList,
            bSuccess => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();

            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_MailGetItemSelect() - Can't use network");
            else
                Debug.LogError("_MailGetItemSelect() - Error Code: " + _processor.RecvInfo.logicErrorCode);

            onComplete(false);

            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, bSuccess => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_MailGetItemSelect - Error Code: " + _processor.RecvInfo.logicErrorCode);
        }

        _processor.EndRequest();
        onComplete(isSuccess);
    }

    /// <summary>
    /// 우편함 카트리지 아이템 받기
    /// </summary>
    public IEnumerator MailGetCartridgeItem(long usn, long mail_box_seq, int itemid, OnProtocolComplete onComplete)
    {
        var isSuccess = false;

        yield return StartCoroutine(_MailGetCartridgeItem(usn, mail_box_seq, itemid, bSuccess =>
        {
            isSuccess = bSuccess;
        }));

        onComplete(isSuccess);
    }

    private IEnumerator _MailGetCartridgeItem(long usn, long mail_box_seq, int itemid, OnProtocolComplete onComplete)
    {
        var isSuccess = false;

        ClearErrorCode();

        var paramList = new List<string>();

        paramList.Clear();
        // Parameter order is fixed leading number, usn, mail_box_seq, itemid.
        paramList.Add(130.ToString());
        paramList.Add(usn.ToString());
        paramList.Add(mail_box_seq.ToString());
        paramList.Add(itemid.ToString());

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_MAIL_GET_CARTRIDGES, paramList,
            bSuccess => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();

            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_MailGetCartridgeItem() - Can't use network");
            else
                Debug.LogError("_MailGetCartridgeItem() - Error Code: " + _processor.RecvInfo.logicErrorCode);

            onComplete(false);

            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, bSuccess => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_MailGetCartridgeItem() - Error Code: " + _processor.RecvInfo.logicErrorCode);
        }
        else
        {
            var sfManager = Core.Presenter.Get<SFManager>();
            // The gacha item store is cleared and refilled with one NewItemInfo per row.
            // Check_WeaponCount's Gacha case later walks this same store by index.
            sfManager.ClearGachaItemInfo();

            // Only the row count is logged, not the row data.
            Debug.Log(_processor.RecvInfo.result.GetIndexLength());

            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++)
            {
                var itemInfo = new NewItemInfo();
                itemInfo.SetData(_processor.RecvInfo.result, i);
                sfManager.SetGachaItemInfo(itemInfo);
            }
        }

        _processor.EndRequest();
        onComplete(isSuccess);
    }

    /// <summary>
    /// 옵션 저장 (알림 설정)
    /// </summary>
    public IEnumerator SaveOption(OnProtocolComplete onComplete)
    {
        // The flag starts true, so the reported result is success unless Setting_Alarm calls back
        // with false.
        bool isSuccess = true;

        var option = Core.Singleton.Get<Option>();
        // ApplyOption runs only when an Option instance is registered.
        if (option != null)
            option.ApplyOption();

        // alarmSetting is derived from the two flags. With PushAlarm on, it is 0. With PushAlarm
        // off and AtNightAlarm off, it is 1 + 2 = 3. With PushAlarm off and AtNightAlarm on, it is
        // 2.
        int alarmSetting = 0;
        if (option.PushAlarm)
        {
            alarmSetting = 0;
        }
        else
        {
            if (!option.AtNightAlarm)
                alarmSetting++;

            alarmSetting += 2;
        }

        // The same alarmSetting value is sent for both alarm arguments, alongside the two Kakao
        // flags. The call goes through the presenter's registered WebProtocols rather than this
        // instance.
        yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().Setting_Alarm(alarmSetting, alarmSetting,
            option.KakaoProfile, option.KakaoMessage, bIsSuccess => { isSuccess = bIsSuccess; }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// 획득한 무기 개수를 미션에 반영
    /// </summary>
    public IEnumerator Check_WeaponCount(WeaponCountType type, Dictionary<string, int> itemcodes = null)
    {
        // weaponCount sums quantities from whichever source the type selects. An unhandled type
        // leaves it at 0, and nothing is reported.
        var sfManager = Core.Presenter.Get<SFManager>();
        int weaponCount = 0;

        switch (type)
        {
            case WeaponCountType.Gacha:
            {
                int index = 0;
                // Entries are read from index 0 until GetGachaItemInfo returns null. Only entries
                // whose entire itemType equals "A", ignoring case, add their use_cnt.
                var itemInfo = sfManager.GetGachaItemInfo(0);
                while (itemInfo != null)
                {
                    if (itemInfo.itemType.ToUpper().CompareTo("A") == 0)
                        weaponCount += itemInfo.use_cnt;

                    index++;
                    itemInfo = sfManager.GetGachaItemInfo(index);
                }
                break;
            }
            case WeaponCountType.Mail:
            {
                // A null dictionary leaves the count at 0, so no quest update is sent.
                if (itemcodes == null)
                    break;

                foreach (var pair in itemcodes)
                {
                    var itemCode = pair.Key;
                    // Empty or null keys are skipped before Substring(0, 1), which would throw on
                    // an empty string.
                    if (string.IsNullOrEmpty(itemCode))
                        continue;

                    // Keys are matched on their first character only. For example, keys "A1" with
                    // value 2, "a9" with value 3 and "B4" with value 1 add up to 5.
                    if (itemCode.Substring(0, 1).ToUpper().CompareTo("A") == 0)
                        weaponCount += pair.Value;
                }
                break;
            }
            case WeaponCountType.GameResult:
            {
                // Reward items are read from SFManager.InGameRewardData and counted by first
                // character, like the Mail case, but using use_cnt.
                for (int i = 0; i < sfManager.InGameRewardData.rewardItems.Count; i++)
                {
                    var itemCode = sfManager.InGameRewardData.rewardItems[i].itemCode;
                    if (string.IsNullOrEmpty(itemCode))
                        continue;

                    if (itemCode.Substring(0, 1).ToUpper().CompareTo("A") == 0)
                        weaponCount += sfManager.InGameRewardData.rewardItems[i].use_cnt;
                }
                break;
            }
        }

        // A quest update is sent only for a positive count, and only when a MissionCore instance
        // exists. The count goes out as a single WeaponCollect entry at eMissionLayer.ALL.
        if (weaponCount > 0 && MissionCore.instance != null)
        {
            MissionCore.instance.UpdateQuestInfo(new Quest_Data[]
            {
                new Quest_CountData(ENewCondition.WeaponCollect, weaponCount, eMissionLayer.ALL)
            });
        }

        // The coroutine never waits, so all of its work happens on the first step after it is
        // started.
        yield break;
    }

    /// <summary>
    /// 카트리지 판매
    /// </summary>
    public IEnumerator CartridgeSale(long usn, string itemcode, long isn, OnProtocolComplete onComplete)
    {
        var isSuccess = false;

        yield return StartCoroutine(_CartridgeSale(usn, itemcode, isn, bSuccess =>
        {
            isSuccess = bSuccess;
        }));

        onComplete(isSuccess);
    }

    private IEnumerator _CartridgeSale(long usn, string itemcode, long isn, OnProtocolComplete onComplete)
    {
        var isSuccess = false;

        ClearErrorCode();

        var paramList = new List<string>();

        paramList.Clear();
        // The list order is usn, isn, itemcode, which differs from the argument order of the
        // method.
        paramList.Add(70.ToString());
        paramList.Add(usn.ToString());
        paramList.Add(isn.ToString());
        paramList.Add(itemcode);

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_CARTRIDGE_SELL, paramList,
            bSuccess => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();

            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_CartridgeSale() - Can't use network");
            else
                Debug.LogError("_CartridgeSale() - Error Code: " + _processor.RecvInfo.logicErrorCode);

            onComplete(false);

            yield break;
        }

        // Only the success flag matters here; no SFManager state is changed by a sale.
        yield return StartCoroutine(_processor.Request(3, bSuccess => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_CartridgeSale() - Error Code: " + _processor.RecvInfo.logicErrorCode);
        }

        _processor.EndRequest();
        onComplete(isSuccess);
    }

    /// <summary>
    /// 용병 정보 셋팅
    /// </summary> 
    public IEnumerator GetEmployCharacterInfo(long usn, OnProtocolComplete onComplete)
    {
        var isSuccess = false;

        yield return StartCoroutine(_GetEmployCharacterInfo(usn, bSuccess =>
        {
            isSuccess = bSuccess;
        }));

        onComplete(isSuccess);
    }

    private IEnumerator _GetEmployCharacterInfo(long usn, OnProtocolComplete onComplete)
    {
        var isSuccess = false;

        ClearErrorCode();

        var paramList = new List<string>();

        paramList.Clear();
        paramList.Add(3.ToString());
        paramList.Add(usn.ToString());

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_CHARACTERINFO, paramList,
            bSuccess => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();

            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_GetCharacterInfo() - Can't use network");
            else
                Debug.LogError("_GetCharacterInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode);

            onComplete(false);

            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, bSuccess => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_GetCharacterInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode);
        }
        else
        {
            // GameRegistry's EmployCharacterCode is the item code being searched for among the
            // returned rows.
            var usedCharCode = Core.Singleton.Get<GameRegistry>().EmployCharacterCode;

            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++)
            {
                LobbyPlayer curPlayer = null;

                var isn = _processor.RecvInfo.result.GetValue<long>("isn", i);
                var curItemCode = _processor.RecvInfo.result.GetValue("itemcode", i);

                // Rows whose code starts with "CY", ignoring case, are skipped entirely. They
                // never match the search, even if EmployCharacterCode starts that way.
                if (curItemCode.Substring(0, 2).ToUpper() == "CY") //클랜원은 무시한다.
                    continue;

                // For the "CZ00001" row, the isn is always stored. Inventory data is copied only
                // into a player object that already exists. This check runs before the match
                // below, so a row can trigger both.
                if (curItemCode == "CZ00001")
                {
                    Core.Singleton.Get<GameRegistry>().EmployFriend_NoneSkinMaster_isn = isn;

                    if (Core.Singleton.Get<GameRegistry>().EmployFriend_lPlayer_NoneSkinMaster != null)
                    {
                        Core.Singleton.Get<GameRegistry>().EmployFriend_lPlayer_NoneSkinMaster.SetCharacterInvenData(
                            _processor.RecvInfo.result, i);
                    }
                }

                // On a match, the lobby player for that isn is looked up and created if missing,
                // then filled from this row.
                if (curItemCode.CompareTo(usedCharCode) == 0)
                {
                    curPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(isn);

                    if (curPlayer == null)
                        curPlayer = Core.Singleton.Get<GameRegistry>().NewLobbyPlayer(isn);

                    curPlayer.SetCharacterInvenData(_processor.RecvInfo.result, i);
                    // The loop stops at the first match, so a "CZ00001" row that comes after the
                    // matched row is never processed.
                    break;
                }
            }
        }

        _processor.EndRequest();
        onComplete(isSuccess);
    }

    //클랜명칭 가져오기
    public IEnumerator GetMyClanName(OnProtocolComplete onComplete)
    {
        var curUser = Core.Singleton.Get<GameRegistry>().User;
        bool isSuccess = false;

        // myClan is reset before sending, so if the request fails it keeps its reset state rather
        // than older data.
        ClanUtil.myClan.Init();

        var paramList = new List<string>();
        paramList.Clear();
        paramList.Add(219.ToString());
        paramList.Add(curUser.USN.ToString());
        // This request is identical to the one in GetMyClanInfo_Simple: the fixed leading number,
        // the user's USN, then "N".
        paramList.Add("N");

        //내클랜 정보 가져오기
        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_CLAN_MYCLAN_NAME, paramList, false, bSuccess =>
         {
             isSuccess = bSuccess;

             // Every field is read from result row 0.
             if (isSuccess)
             {
                 ClanUtil.myClan.clanName = _processor.RecvInfo.result.GetValue("clan_name", 0);

                 ClanUtil.myClanSubInfo.clanCoin = _processor.RecvInfo.result.GetValue<int>("clan_coin", 0);
                 ClanUtil.myClanSubInfo.clanSeasonNo = _processor.RecvInfo.result.GetValue<int>("clan_season_no", 0);

                 string attendDate = _processor.RecvInfo.result.GetValue("last_daily_check_date", 0);
                 DateTime dtAttend = UIUtil.StringToDateTime(attendDate);
                 // The attendance flag is true only when the server's last check date falls on
                 // today's local date. For example, a check yesterday makes it false.
                 ClanUtil.myClanSubInfo.bAttendanceChecked = System.DateTime.Today.Date == dtAttend.Date;
                 ClanUtil.myClanSubInfo.daily_AidPoint = _processor.RecvInfo.result.GetValue<uint>("aid_point_daily", 0); ;
                 ClanUtil.myClanSubInfo.week_AidPoint = _processor.RecvInfo.result.GetValue<uint>("aid_point_weekly", 0); ;
                 ClanUtil.myClanSubInfo.season_AidPoint = _processor.RecvInfo.result.GetValue<uint>("aid_point_season", 0); ;
                 ClanUtil.myClanSubInfo.clanRewardCount = _processor.RecvInfo.result.GetValue<int>("aid_give_cnt", 0);

                 var item_refreshcnt = _processor.RecvInfo.result.GetValue<int>("reflesh_count", 0);
                 // The refresh count is capped at 10. A server value of 12 is stored as 10, while
                 // 4 stays 4.
                 ClanUtil.myClanSubInfo.shopRefreshCount = Math.Min(item_refreshcnt, 10);

                 attendDate = _processor.RecvInfo.result.GetValue("reflesh_date", 0);
                 var dtRefresh = UIUtil.StringToDateTime(attendDate);

                 // A shop refresh is flagged as needed whenever the last refresh date is not
                 // today, including any date parsed from an unexpected string.
                 ClanUtil.myClanSubInfo.bNeedShopRefresh = System.DateTime.Today.Date != dtRefresh.Date;

                 attendDate = _processor.RecvInfo.result.GetValue("next_season_startdate", 0);
                 ClanUtil.myClanSubInfo.nextClanSeasonDate = UIUtil.StringToDateTime(attendDate);
             }
                 
         }));

        onComplete(isSuccess);
    }


    //클랜정보 가져오기
    public IEnumerator GetMyClanInfo(OnProtocolComplete onComplete)
    {
        // This method needs the clan name stored by GetMyClanName. Without it, the call reports
        // failure without sending anything.
        if (string.IsNullOrEmpty(ClanUtil.myClan.clanName))
        {
            onComplete(false);
            yield break;
        }

        bool isSuccess = false;

        var paramList = new List<string>();
        paramList.Clear();
        paramList.Add(202.ToString());
        // The clan name is passed through Util.encodeUTF_8 before being sent, followed by "Y".
        paramList.Add(Util.encodeUTF_8(ClanUtil.myClan.clanName));
        paramList.Add("Y");

        //내클랜 정보 가져오기
        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_CLAN_SEARCH_LIST, paramList, false, bSuccess =>
        {
            isSuccess = bSuccess;
            if (isSuccess)
            {
                // SetDataEx fills myClan from row 0 only, so any further rows in the result are
                // ignored.
                ClanUtil.myClan.SetDataEx(_processor.RecvInfo.result, 0);
            }                
        }));

        onComplete(isSuccess);
    }

    public IEnumerator GetMyClanInfo_Simple(OnProtocolComplete onComplete)
    {           
        // This sends the same request as GetMyClanName but updates only the coin, aid point and
        // refresh count fields. It leaves myClan, attendance and the dates as they were.
        var curUser = Core.Singleton.Get<GameRegistry>().User;
        bool isSuccess = false;

        var paramList = new List<string>();
        paramList.Clear();
        paramList.Add(219.ToString());
        paramList.Add(curUser.USN.ToString());
        paramList.Add("N");

        //내클랜 정보 가져오기
        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_CLAN_MYCLAN_NAME, paramList, false, bSuccess =>
        {
            isSuccess = bSuccess;

            if (isSuccess)
            {
                ClanUtil.myClanSubInfo.clanCoin = _processor.RecvInfo.result.GetValue<int>("clan_coin", 0);
                ClanUtil.myClanSubInfo.daily_AidPoint = _processor.RecvInfo.result.GetValue<uint>("aid_point_daily", 0); ;
                ClanUtil.myClanSubInfo.week_AidPoint = _processor.RecvInfo.result.GetValue<uint>("aid_point_weekly", 0); ;
                ClanUtil.myClanSubInfo.season_AidPoint = _processor.RecvInfo.result.GetValue<uint>("aid_point_season", 0); ;
                var item_refreshcnt = _processor.RecvInfo.result.GetValue<int>("reflesh_count", 0);
                // The refresh count is capped at 10 here as well, so both clan calls keep the same
                // limit.
                ClanUtil.myClanSubInfo.shopRefreshCount = Math.Min(item_refreshcnt, 10);
            }
        }));

        onComplete(isSuccess);
    }
    //클랜 추천 리스트 가져오기
    public IEnumerator GetClanRecommandList(OnProtocolComplete onComplete)
    {
        var curUser = Core.Singleton.Get<GameRegistry>().User;
        bool isSuccess = false;

        // The shared list is cleared before sending, so a failed request leaves it empty.
        MainClan_ListPage.clanList.Clear();

        var paramList = new List<string>();
        paramList.Clear();
        paramList.Add(201.ToString());
        paramList.Add(curUser.USN.ToString());

        //클랜 리스트 가져오기
        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_CLAN_RECOMMAND_LIST, paramList, false, bSuccess =>
        {
            isSuccess = bSuccess;
            if (isSuccess)
            {
                for (int index = 0; index < _processor.RecvInfo.result.GetIndexLength(); index++)
                {
                    // Only the first 10 rows are examined. Any later rows are never parsed, even
                    // if some of the first ten are filtered out.
                    if (index >= 10)
                        break;

                    var item = new ClanInfo();

                    item.SetData(_processor.RecvInfo.result, index);

                    // 리스트에 올라가면 안될 클랜
                    if (item.joinType == 0) //잠긴 클랜
                    {
                        // Clans with joinType 0 are left out, so the list can hold fewer than 10.
                        // For example, 12 rows with two locked clans among the first ten give 8
                        // entries.
                        continue;
                    }
                    else
                    {
                        MainClan_ListPage.clanList.Add(item);
                    }
                }
            }
        }));

        // onComplete receives the flag set by OnSend_Packet's callback, which stays false if that
        // callback never runs.
        onComplete(isSuccess);
    }
}
