/*
 * Client-side request wrappers for clan attendance, ranking, aid rewards, donations and the clan
 * shop, plus version and season checks, tutorial and alarm saves, PvP rankings, platform and Kakao
 * invite calls, hot-time reads, friend login times, troop dispatch, and event and gun missions.
 * Most methods build an ordered list of string parameters, await OnSend_Packet as a coroutine, and
 * inside its callback set isSuccess and copy rows from _processor.RecvInfo.result. The parsed rows
 * go into static lists, ClanUtil clan state, GameRegistry or SFManager. The received rows are read
 * from the shared processor state, not from a value handed to the callback. Each caller's
 * onComplete runs only after the send coroutine has finished, so it sees whatever the callback
 * wrote by then.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Interfaces;
using Assets.Scripts.Quest;
using Assets.Scripts.Utility;
using Debug = UnityEngine.Debug;
using Assets.Scripts.Clan;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.User;
using System.Text;

public partial class WebProtocols : Presenter, IInitializer
{
    #region 클랜

    #region 클랜출석부
    /// <summary>
    /// Sends the clan id, the user's USN and the clan season number after a fixed leading code;
    /// nothing from the response is stored, so the caller only learns whether the request
    /// succeeded.
    /// </summary>
    public IEnumerator GetClanAttendance(OnProtocolComplete onComplete)
    {
        User user = Core.Singleton.Get<GameRegistry>().User;
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Clear();
            paramList.Add(226.ToString());
            paramList.Add(ClanUtil.myClan.clid.ToString());
            paramList.Add(user.USN.ToString());
            paramList.Add(ClanUtil.myClanSubInfo.clanSeasonNo.ToString());

            // isSuccess stays false unless the callback runs before the send coroutine ends, and
            // that value is what onComplete receives afterwards.
            yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_CLAN_ATTENDANCE, paramList, false,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;

                if (isSuccess)
                {

                }
            }
        ));

        onComplete(isSuccess);
    }
    #endregion

    #region 클랜원기여도랭킹
    /// <summary>
    /// Fills the static PopClan_RankInfo.clanRankingList with the clan contribution ranking of the
    /// given type, taking at most the first 50 rows, dropping rows whose ranking is zero or below,
    /// and sorting the rest by ascending ranking.
    /// </summary>
    public IEnumerator GetClanRanking(eClanRankingType clanRankingType, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        
        // The list is emptied before the request, so after a failed send or a non-SUCCESS logic
        // error code callers find it empty rather than holding the previous ranking.
        PopClan_RankInfo.clanRankingList.Clear();

        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(227.ToString());
        // The ranking type travels as its integer enum value.
        paramList.Add(((int)clanRankingType).ToString());
        
        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_CLAN_RANKING, paramList, false,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    // Rows are parsed only when the server's logic error code is SUCCESS; with any
                    // other code isSuccess can still be true while the list stays empty.
                    if (_processor.RecvInfo.logicErrorCode == eErrorCode.SUCCESS)
                    {
                        for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); ++i)
                        {
                            // The cap counts row indexes, not kept entries, so skipped rows still
                            // use up the 50; for example 60 rows with three zero rankings among
                            // the first 50 leave 47 entries.
                            if (i >= 50)
                                break;

                            ClanInfo info = new ClanInfo();
                            info.SetData(_processor.RecvInfo.result, i);

                            if (info.ranking <= 0)
                                continue;

                            PopClan_RankInfo.clanRankingList.Add(info);
                        }

                        // Sorting is by ranking alone, and List.Sort is not stable, so rows with
                        // equal rankings may come out in any order; rankings 3, 1, 2 come out as
                        // 1, 2, 3.
                        PopClan_RankInfo.clanRankingList.Sort(delegate (ClanInfo lhs, ClanInfo rhs)
                        {
                            return lhs.ranking.CompareTo(rhs.ranking);
                        });
                    }
                }
            }
        ));



        onComplete(isSuccess);
    }
    #endregion

    #region 클랜원기여도랭킹 - 내클랜부분
    /// <summary>
    /// Sends this clan's id and the ranking type, then on success overwrites three ranking fields
    /// of ClanUtil.myClan from the single result.
    /// </summary>
    public IEnumerator GetMyClanRanking(eClanRankingType clanRankingType, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(228.ToString());
        paramList.Add(ClanUtil.myClan.clid.ToString());
        paramList.Add(((int)clanRankingType).ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_CLAN_MYCLAN_RANKING, paramList, false,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if(isSuccess)
                {
                    // These reads depend only on the send succeeding: crank feeds ranking, cexp
                    // feeds ranking_AidPoint and tier_point feeds ranking_SeasonAidPoint.
                    ClanUtil.myClan.ranking = _processor.RecvInfo.result.GetValue<int>("crank");
                    ClanUtil.myClan.ranking_AidPoint = _processor.RecvInfo.result.GetValue<uint>("cexp");
                    ClanUtil.myClan.ranking_SeasonAidPoint = _processor.RecvInfo.result.GetValue<uint>("tier_point");
                }
            }
        ));
        onComplete(isSuccess);
    }
    #endregion

    #region 클랜원기여도보상수령
    /// <summary>
    /// Claims the contribution reward for the user, stores the server's reward count and clan coin
    /// in ClanUtil.myClanSubInfo, then reports the reward count to the mission system before
    /// calling onComplete.
    /// </summary>
    public IEnumerator ClanAidReward(OnProtocolComplete onComplete)
    {
        User user = Core.Singleton.Get<GameRegistry>().User;
        bool isSuccess = false;
        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(229.ToString());
        paramList.Add(user.USN.ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_CLAN_AID_REWARD, paramList, false,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    ClanUtil.myClanSubInfo.clanRewardCount = _processor.RecvInfo.result.GetValue<int>("aid_give_cnt");
                    ClanUtil.myClanSubInfo.clanCoin = _processor.RecvInfo.result.GetValue<long>("clan_coin");
                }
            }));
        // This quest update runs after the send whether or not it succeeded; on failure it reports
        // the clanRewardCount left from before, because the callback only writes it on success.
        // The update is awaited, so onComplete follows it.
        yield return StartCoroutine(MissionCore.instance.UpdateQuestInfo_Coroutine(
            new Quest_CheckValueData(ENewCondition.Get_Item, ClanUtil.myClanSubInfo.clanRewardCount, 5811, eMissionLayer.ALL)));

        onComplete(isSuccess);
    }
    #endregion


    #region 클랜상점 아이템 구매
    /// <summary>
    /// Buys count of itemId from the clan shop; on success only the remaining clan coin is
    /// refreshed, and no item is added to local state here.
    /// </summary>
    public IEnumerator ClanShopBuyItem(int itemId, int count, OnProtocolComplete onComplete)
    {
        User user = Core.Singleton.Get<GameRegistry>().User;
        bool isSuccess = false;
        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(230.ToString());
        paramList.Add(user.USN.ToString());
        paramList.Add(itemId.ToString());
        paramList.Add(count.ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_CLAN_CLANSHOP_BUY_ITEM, paramList, false,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    // clan_coin is read as long to match the type of clanCoin.
                    ClanUtil.myClanSubInfo.clanCoin = _processor.RecvInfo.result.GetValue<long>("clan_coin");

                }
            }));
        onComplete(isSuccess);
    }
    #endregion

    #region 상점 아이템 리스트
    /// <summary>
    /// Rebuilds the static PopClan_Market.clanShopItemList from the server's shop rows, one
    /// ClanShopItemInfo per row with no cap or filter.
    /// </summary>
    public IEnumerator ClanShopList(OnProtocolComplete onComplete)
    {
        User user = Core.Singleton.Get<GameRegistry>().User;
        bool isSuccess = false;

        // Cleared before sending, so a failed request leaves the shop list empty.
        PopClan_Market.clanShopItemList.Clear();

        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(231.ToString());
        paramList.Add(user.USN.ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_CLAN_CLANSHOP_LIST, paramList, false,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    // GetIndexLength gives the number of result rows, and each row is parsed by
                    // its index.
                    for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); ++i)
                    {
                        ClanShopItemInfo data = new ClanShopItemInfo();
                        data.SetData(_processor.RecvInfo.result, i);
                        
                        PopClan_Market.clanShopItemList.Add(data);
                    }
                }
            }));
        onComplete(isSuccess);
    }
    #endregion


    #region 상점 아이템 새로고침
    /// <summary>
    /// Same parsing as ClanShopList under the refresh protocol and its own leading code; the list
    /// is again emptied first, so afterwards it holds only the rows the refresh returned.
    /// </summary>
    public IEnumerator ClanShopRefresh(OnProtocolComplete onComplete)
    {
        User user = Core.Singleton.Get<GameRegistry>().User;
        bool isSuccess = false;

        PopClan_Market.clanShopItemList.Clear();

        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(232.ToString());
        paramList.Add(user.USN.ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_CLAN_CLANSHOP_REFRESH, paramList, false,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); ++i)
                    {
                        ClanShopItemInfo data = new ClanShopItemInfo();
                        data.SetData(_processor.RecvInfo.result, i);

                        PopClan_Market.clanShopItemList.Add(data);
                    }
                }
            }));
        onComplete(isSuccess);
    }
    #endregion


    #endregion

    #region 클랜 기부
    /// <summary>
    /// Donates n for the user and, on success, copies the clan's weekly and season aid totals, the
    /// user's daily, weekly and season aid points, and the clan coin from the result.
    /// </summary>
    public IEnumerator ClanDonation(int n, OnProtocolComplete onComplete)
    {
        User user = Core.Singleton.Get<GameRegistry>().User;
        bool isSuccess = false;
        List<string> paramList = new List<string>();
        
        paramList.Clear();
        paramList.Add(999.ToString());
        paramList.Add(user.USN.ToString());
        paramList.Add(n.ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_CLAN_DONATION, paramList, false,
            (bSuccess) =>
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    // Clan-wide totals go to ClanUtil.myClan while the user's own amounts and coin
                    // go to myClanSubInfo; all of them are written before the UI refresh below
                    // runs.
                    ClanUtil.myClan.week_AidPoint = _processor.RecvInfo.result.GetValue<uint>("clan_aid_point_weekly", 0);
                    ClanUtil.myClan.season_AidPoint = _processor.RecvInfo.result.GetValue<uint>("clan_aid_point_season", 0);

                    ClanUtil.myClanSubInfo.daily_AidPoint = _processor.RecvInfo.result.GetValue<uint>("aid_point_daily", 0);
                    ClanUtil.myClanSubInfo.week_AidPoint = _processor.RecvInfo.result.GetValue<uint>("aid_point_weekly", 0);
                    ClanUtil.myClanSubInfo.season_AidPoint = _processor.RecvInfo.result.GetValue<uint>("aid_point_season", 0);
                    ClanUtil.myClanSubInfo.clanCoin = _processor.RecvInfo.result.GetValue<long>("clan_coin", 0);

                    // The clan screen is refreshed only if MainClan.instance exists; otherwise
                    // only the stored values change.
                    if (MainClan.instance != null)
                        MainClan.instance.RefreshUI_Simple();
                }
            }));
        onComplete(isSuccess);
    }
    #endregion

    #region 버전 체크
    /// <summary>
    /// Runs the version request, then the season-info request, and compares
    /// PluginManager.BundleVersion_Code against ClientVersionValue, which _CheckVersion sets from
    /// season_no.
    /// </summary>
    public IEnumerator CheckVersion(OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        // This first result is overwritten by GetSeasonInfo's callback, so onComplete reports the
        // season-info result; if _CheckVersion failed, ClientVersionValue keeps whatever value it
        // held before.
        yield return StartCoroutine(_CheckVersion(bSuccess => { isSuccess = bSuccess; }));
        yield return StartCoroutine(GetSeasonInfo(
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;

                if (isSuccess)
                {
                    // A lower bundle code opens the store update popup, a higher one opens the
                    // error-and-quit popup, and equal values open neither; for example bundle 12
                    // against 13 prompts an update, while 14 against 13 quits.
                    if (PluginManager.BundleVersion_Code < ClientVersionValue)
                    {
                        // update
                        Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_StoreUpdate("최신 버전이 스토어에 있습니다.\n스토어로 이동합니다.",
                            "http://play.google.com/store/apps/details?id=com.example.game");
                    }

                    // Both comparisons run only when season info succeeded.
                    if (PluginManager.BundleVersion_Code > ClientVersionValue)
                    {
                        Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_ErrorAndQuit("서버 점검 중입니다");
                    }
                }
            }
            ));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Sends the version request with no parameter list and, on success, configures the processor
    /// and stores the server's values.
    /// </summary>
    private IEnumerator _CheckVersion(OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_CHECK_VERSION, null, false,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    // The processor's encryption key and server URL are set before any other value
                    // is read from this response.
                    _processor.SetEncryptKey();
                    _processor.SetServerURL();

                    // session_check_time is passed to PluginManager as the user token check
                    // interval.
                    int interval = _processor.RecvInfo.result.GetValue<int>("session_check_time");
                    Core.Presenter.Get<PluginManager>().SetUserTokenCheckTerm_Sec(interval);
                    
                    // version_no and item_version_no are kept as strings, while season_no is read
                    // as an int into ClientVersionValue for CheckVersion's comparison.
                    _version = _processor.RecvInfo.result.GetValue("version_no");
                    _itemVersion = _processor.RecvInfo.result.GetValue("item_version_no");
                    ClientVersionValue = _processor.RecvInfo.result.GetValue<int>("season_no");
                }
            }));

        onComplete(isSuccess);
    }
    #endregion

    #region 시즌 정보
    /// <summary>
    /// On success replaces SFManager.SeasonInfo with a new SeasonInfo filled from result row 0; on
    /// failure the existing SeasonInfo is left in place.
    /// </summary>
    public IEnumerator GetSeasonInfo(OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
            paramList.Clear();
            paramList.Add(40.ToString());

            yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_GET_SEASON_INFO, paramList, false,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    var manager = Core.Presenter.Get<SFManager>();
                    
                    manager.SeasonInfo = new SeasonInfo();
                    manager.SeasonInfo.SetData(_processor.RecvInfo.result, 0);
                }
            }
        ));

        onComplete(isSuccess);
    }
    #endregion

    #region 튜토리얼 인덱스 저장
    /// <summary>
    /// Saves index for the given usn and copies it into the current user's TutorialScene only after
    /// the server accepts it; the local value goes to GameRegistry's current User whichever usn was
    /// sent.
    /// </summary>
    public IEnumerator SaveTutorialIndex(long usn, int index, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        List<string> paramList = new List<string>();
            paramList.Clear();
            paramList.Add(49.ToString());
            paramList.Add(usn.ToString());
            paramList.Add(index.ToString());

            yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_SAVE_TUTORIALINDEX, paramList, false,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;

                if (isSuccess)
                {
                    Core.Singleton.Get<GameRegistry>().User.TutorialScene = index;
                }
            }
        ));

        onComplete(isSuccess);
    }
    #endregion

    #region PvP 랭키지 TOP 100
    /// <summary>
    /// Refills the static SFManager.rankingTop100_List with at most 100 rows of positive ranking,
    /// sorted ascending; bRank is sent as "1" or "0".
    /// </summary>
    public IEnumerator GetPvP_RankingTop100(bool bRank, OnProtocolComplete onComplete)
    {
        // Cleared before the request, so a failed send or a non-SUCCESS logic code leaves it
        // empty.
        SFManager.rankingTop100_List.Clear();

        bool isSuccess = false;
        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(127.ToString());
        paramList.Add(bRank == true ? "1" : "0");

        // Only this request and the top-league request here pass true as OnSend_Packet's third
        // argument.
        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_PVP_RANKING_TOP100, paramList, true,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    if (_processor.RecvInfo.logicErrorCode == eErrorCode.SUCCESS)
                    {
                        for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); ++i)
                        {
                            // As with the clan ranking, the 100 counts row indexes, so skipped
                            // rows still use up slots.
                            if (i >= 100)
                                break;

                            RankingUserInfo info = new RankingUserInfo();
                            info.SetData(_processor.RecvInfo.result, i);

                            if (info.ranking <= 0)
                                continue;

                            SFManager.rankingTop100_List.Add(info);
                        }

                        SFManager.rankingTop100_List.Sort(delegate (RankingUserInfo lhs, RankingUserInfo rhs)
                        {
                            return lhs.ranking.CompareTo(rhs.ranking);
                        });
                    }
                }
            }
        ));
        onComplete(isSuccess);
    }
    #endregion

    #region PvP 랭킹지
    /// <summary>
    /// Loads top-league ranking data for usn and stores it in PopPvPUserInfo.PvP_MyInfo when usn is
    /// the current user, otherwise in PvP_UserInfo; data is stored only when the logic error code
    /// is SUCCESS.
    /// </summary>
    public IEnumerator GetPvP_TopleagueRanking(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(54.ToString());
        paramList.Add(usn.ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_PVP_TOPLEAGUE_RANKING, paramList, true,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    if (_processor.RecvInfo.logicErrorCode == eErrorCode.SUCCESS)
                    {
                        User user = Core.Singleton.Get<GameRegistry>().User;
                        // user.USN is cast to long for the comparison with usn.
                        if (usn == (long)user.USN)
                        {
                            PopPvPUserInfo.PvP_MyInfo.SetTopleagueRankingData(_processor.RecvInfo.result);
                        }
                        else
                        {
                            PopPvPUserInfo.PvP_UserInfo.SetTopleagueRankingData(_processor.RecvInfo.result);
                        }
                    }
                }
            }
        ));
        onComplete(isSuccess);
    }
    #endregion

    #region 플레이어 PvP 정보
    /// <summary>
    /// Turns modeInfoIndex into a game type index before sending: the dfModeInfo from GameFactory
    /// supplies iFactoryIndex, which is cast to jalvoLiaMode and mapped by Util.GetGameTypeIndex.
    /// </summary>
    public IEnumerator GetPvPInfo(long usn, int modeInfoIndex, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        dfModeInfo modeInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfModeInfo>(modeInfoIndex);
        int gameTypeIndex = Util.GetGameTypeIndex((jalvoLiaMode)modeInfo.iFactoryIndex);

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(47.ToString());
        paramList.Add(usn.ToString());
        // gameTypeIndex is both sent to the server and passed to SetPvPInfoData, so the stored
        // data is tagged with the same game type that was requested.
        paramList.Add(gameTypeIndex.ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_GET_PVP_INFO, paramList, false,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    User user = Core.Singleton.Get<GameRegistry>().User;
                    // Same routing as the top-league request: the current user's data goes to
                    // PvP_MyInfo, anyone else's to PvP_UserInfo.
                    if (usn == (long)user.USN)
                    {
                        PopPvPUserInfo.PvP_MyInfo.SetPvPInfoData(_processor.RecvInfo.result, gameTypeIndex);
                    }
                    else
                    {
                        PopPvPUserInfo.PvP_UserInfo.SetPvPInfoData(_processor.RecvInfo.result, gameTypeIndex);
                    }
                }
            }
        ));
        onComplete(isSuccess);
    }
    #endregion

    #region 모드 오픈 알람 저장
    /// <summary>
    /// Saves alarm for usn; the callback stores nothing, so only the success flag comes back.
    /// </summary>
    public IEnumerator SaveModeOpenAlarm(long usn, int alarm, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(131.ToString());
        paramList.Add(usn.ToString());
        paramList.Add(alarm.ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_SAVE_MODE_OPEN_ALARM, paramList, false,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {

                }
            }
        ));
        onComplete(isSuccess);
    }
    #endregion

    #region 플랫폼 유저 USN 체크
    /// <summary>
    /// Sends the fixed code, the login type in the processor's string form, and the platform id, in
    /// that order; onComplete receives the success flag together with usn.
    /// </summary>
    public IEnumerator CheckPlatformUSN(eLoginType type, string id, Action<bool, long> onComplete)
    {
        bool isSuccess = false;
        long usn = -1;

        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(132.ToString());

        // The login type is taken from the type parameter.
        paramList.Add(_processor.GetLoginType(type));
        paramList.Add(id);

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_CHECK_PLATFORM_USN, paramList, false,

            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    
                }
            }
        ));
        onComplete(isSuccess, usn);
    }

    # region 카카오이니트


    
    /// <summary>
    /// Sends usn and uuid after the fixed code; nothing from the response is kept.
    /// </summary>
    public IEnumerator KakaoAddInviteCount(long usn, string uuid, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(133.ToString());

        paramList.Add(Convert.ToString(usn));
        paramList.Add(uuid);
        

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_KAKAO_ADD_INVITE_COUNT, paramList, false,

            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {

                }
            }
        ));
        onComplete(isSuccess);
    }

    /// <summary>
    /// Sends usn and index as strings through Convert.ToString; only the success flag is used.
    /// </summary>
    public IEnumerator KakaoRewardInvite(long usn, int index, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(134.ToString());

        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(index));
        

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_KAKAO_REWARD_INVITE, paramList, false,

            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {

                }
            }
        ));
        onComplete(isSuccess);
    }


    /// <summary>
    /// Sends only usn after the fixed code; the response rows are not read here.
    /// </summary>
    public IEnumerator GetKakaoInviteCountList(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(136.ToString());

        paramList.Add(Convert.ToString(usn));

        

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_GET_KAKAO_INVITE_LIST, paramList, false,

            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {

                }
            }
        ));
        onComplete(true);
    }

    # endregion

    #region 리뷰 카운트 저장
    /// <summary>
    /// Sends usn and cnt; the callback ignores the result.
    /// </summary>
    public IEnumerator Save_Review_Count(long usn, int cnt, OnProtocolComplete onComplete)
    {
        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(137.ToString());
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(cnt));
        


        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_SAVE_REVIEW_COUNT, paramList, false,

            delegate (bool bSuccess)
            {

            }
        ));
        onComplete(true);
    }
    #endregion

    #region 현재 진행중인(이벤트) 시간적 요인으로 발생하는 서버 변동 사항
    /// <summary>
    /// Replaces GameRegistry.hotTimeList with one stHotTime per result row.
    /// </summary>
    public IEnumerator Read_Hot_Time(OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(139.ToString());
        

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_READ_HOT_TIME, paramList, false,

            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;

                if (isSuccess)
                {
                    var gameReg = Core.Singleton.Get<GameRegistry>();
                    // Unlike the clan shop lists, this list is cleared inside the success branch,
                    // so a failed request leaves the previous hot-time entries in place.
                    gameReg.hotTimeList.Clear();

                    int listcnt = _processor.RecvInfo.result.GetIndexLength();

                    for (int i = 0; i < listcnt; i++)
                    {
                        var hotTime = new stHotTime();
                        hotTime.SetItem(_processor.RecvInfo.result, i);

                        gameReg.hotTimeList.Add(hotTime);
                    }
                }

            }
        ));
        onComplete(isSuccess);
    }
    #endregion


    #region 친구 리스트 최근 접속 시간 받아오기
    /// <summary>
    /// Asks the server for the last login times of every friend in the given tab and keeps, for
    /// each friend, the later of the stored and received time.
    /// </summary>
    public IEnumerator GetLastConnectDate(FriendTab tab, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        User user = Core.Singleton.Get<GameRegistry>().User;
        string usnlist = MakeUsnList(user.friendData[tab]);
        // An empty tab yields an empty usn list, so onComplete(false) is reported and no request
        // is sent.
        if(string.IsNullOrEmpty(usnlist))
        {
            onComplete(false);
            yield break;
        }

        List<string> paramList = new List<string>();

        paramList.Clear();
        paramList.Add(140.ToString());
        paramList.Add(usnlist);

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_GET_LAST_CONNECT_DATE, paramList, false,

            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    int count = _processor.RecvInfo.result.GetIndexLength();
                    // Maps usn to parsed login time; Dictionary.Add throws ArgumentException if
                    // the response holds the same usn twice.
                    var dic = new Dictionary<long, DateTime>();
                    dic.Clear();

                    for (int i = 0; i < count; ++i)
                    {
                        long id = 0;
                        string lastday;
                        DateTime t;

                        // Row i's usn and last_login_date are read by index, and the date string
                        // is parsed with UIUtil.StringToDateTime.
                        id = _processor.RecvInfo.result.GetValue<long>("usn", i);
                        lastday = _processor.RecvInfo.result.GetValue("last_login_date", i);
                        t = UIUtil.StringToDateTime(lastday);

                        dic.Add(id, t);
                    }

                    for(int i = 0; i<user.friendData[tab].Count; i++)
                    {
                        // Friends missing from the response keep their stored time.
                        if (dic.ContainsKey(user.friendData[tab][i].usn) == false)
                            continue;

                        long id = user.friendData[tab][i].usn;

                        // A stored time later than the server's is kept; an equal or earlier one
                        // is replaced by the server's time.
                        if (user.friendData[tab][i].last_login_date > dic[id])
                        {
                            user.friendData[tab][i].last_login_date = user.friendData[tab][i].last_login_date;
                        }
                        else
                        {
                            user.friendData[tab][i].last_login_date = dic[id];
                        }
                    }
                }
            }
        ));
        onComplete(isSuccess);
    }

    /// <summary>
    /// Joins the friends' usn values with commas; for example usns 11, 22 and 33 give "11,22,33".
    /// </summary>
    string MakeUsnList(List<stFriendInfo> flist)
    {
        // Returning early on an empty list also keeps the Remove below from being called with a
        // start index of -1.
        if (flist.Count <= 0)
            return string.Empty;

        StringBuilder builder = new StringBuilder();

        for(int i = 0; i<flist.Count;i++)
        {
            builder.Append(flist[i].usn);
            builder.Append(",");
        }

        // Each usn is followed by a comma, so removing the final character strips the trailing
        // one.
        builder.Remove(builder.Length - 1, 1);

        return builder.ToString();
    }
    #endregion

    #region 보내진 부대들 정보 가져오기
    /// <summary>
    /// Replaces the user's sendTroopData with one stSendTroopInfo per result row; on failure it
    /// calls SetErrorCode and leaves the previous list.
    /// </summary>
    public IEnumerator GetSendTroopList(long usn, OnProtocolComplete onComplete)
    {
        // The initial true is replaced by the callback's value once it runs.
        bool isSuccess = true;

        List<string> paramList = new List<string>();
            paramList.Clear();
            paramList.Add(301.ToString());
            paramList.Add(usn.ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_SENDTROOP_GETLIST, paramList, false,

            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    var user = Core.Singleton.Get<GameRegistry>().User;
                    user.sendTroopData.Clear();

                    int listcnt = _processor.RecvInfo.result.GetIndexLength();

                    for (int i = 0; i < listcnt; i++)
                    {
                        var sendTroop = new stSendTroopInfo();
                        sendTroop.SetItem(_processor.RecvInfo.result, i);

                        user.sendTroopData.Add(sendTroop);
                    }
                }
                else
                {
                    SetErrorCode();
                }
            }
        ));
        onComplete(isSuccess);
    }
    #endregion

    #region 보낼 부대 정보 셋팅
    /// <summary>
    /// Sends the troop setup for one slot as usn, slot_no, map_idx, char_isn and weapon_isn, in
    /// that order; only the success flag is used.
    /// </summary>
    public IEnumerator SetSendTroopInfo(long usn, int slot_no, int map_idx, long char_isn, long weapon_isn, OnProtocolComplete onComplete)
    {
        bool isSuccess = true;

        List<string> paramList = new List<string>();
            paramList.Clear();
            paramList.Add(302.ToString());
            paramList.Add(usn.ToString());
            paramList.Add(slot_no.ToString());
            paramList.Add(map_idx.ToString());
            paramList.Add(char_isn.ToString());
            paramList.Add(weapon_isn.ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_SENDTROOP_SETINFO, paramList, false,

            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
            }
        ));
        onComplete(isSuccess);
    }
    #endregion

    #region 보상 부대 파견
    /// <summary>
    /// Dispatches a reward troop with the same slot fields plus gacha_no and pass_f, and stores the
    /// resulting reward in SFManager.rewardDispatch.
    /// </summary>
    public IEnumerator RewardSendTroop(long usn, int slot_no, int map_idx, long char_isn, long weapon_isn, int gacha_no, bool pass_f, OnProtocolComplete onComplete)
    {
        bool isSuccess = true;

        List<string> paramList = new List<string>();
            paramList.Clear();
            paramList.Add(303.ToString());
            paramList.Add(usn.ToString());
            paramList.Add(slot_no.ToString());
            paramList.Add(map_idx.ToString());
            paramList.Add(char_isn.ToString());
            paramList.Add(weapon_isn.ToString());
            paramList.Add(gacha_no.ToString());
            // pass_f is sent as "Y" or "N", unlike the "1"/"0" flag of the PvP ranking request.
            paramList.Add(pass_f == true ? "Y" : "N");

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_SENDTROOP_REWARD, paramList, false,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                // A new reward object is made on every callback, so after a failure rewardDispatch
                // is replaced by an unfilled stRewardSendTroopInfo instead of keeping an older
                // reward.
                stRewardSendTroopInfo reward = new stRewardSendTroopInfo();
                if (isSuccess)
                {
                    reward.SetItem(_processor.RecvInfo.result);
                }
                Core.Presenter.Get<SFManager>().rewardDispatch = reward;
            }
        ));
        
        onComplete(isSuccess);
    }
    #endregion

    #region 이벤트 미션 리스트 받기
    /// <summary>
    /// Rebuilds GameRegistry.eventMissionList, keyed by mission_Key, from the result rows, keeping
    /// only those that MissionProc_Event.CheckEventInfo accepts.
    /// </summary>
    public IEnumerator GetEventMissionList(OnProtocolComplete onComplete)
    {
        bool isSuccess = true;

        List<string> paramList = new List<string>();
            paramList.Clear();
            paramList.Add(321.ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_EVENT_MISSION_LIST, paramList, false,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    // The event mission processor is looked up once per response and then screens
                    // every row.
                    var emProc = MissionCore.instance.Get(eMissionManager.EventMission) as MissionProc_Event;
                    GameRegistry gameReg = Core.Singleton.Get<GameRegistry>();

                    gameReg.eventMissionList.Clear();

                    int emListCount = _processor.RecvInfo.result.GetIndexLength();

                    for (int i = 0; i < emListCount; i++)
                    {
                        var em_info = new EventMissionInfo();
                        em_info.SetData(_processor.RecvInfo.result, i);

                        if (emProc.CheckEventInfo(em_info) == false)
                            continue;

                        // When two accepted rows share a mission_Key, the first one stays and
                        // later ones are dropped.
                        if (gameReg.eventMissionList.ContainsKey(em_info.mission_Key))
                            continue;

                        gameReg.eventMissionList[em_info.mission_Key] = em_info;
                    }
                }
                else
                {
                    // On failure SetErrorCode is called and the previous dictionary is left
                    // untouched, because the Clear happens only on success.
                    SetErrorCode();
                }

            }));

        onComplete(isSuccess);
    }
    #endregion

    #endregion

    /// <summary>
    /// Replaces the user's event mission progress with the server's rows.
    /// </summary>
    public IEnumerator GetEventMissionInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        // Here the leading code is the protocol enum's own integer value rather than a literal.
        paramList.Add(((int)eProtocol.PROTOCOL_EVENT_MISSION_INFO).ToString());
        paramList.Add(usn.ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_EVENT_MISSION_INFO, paramList, false,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    var list = Core.Singleton.Get<GameRegistry>().User.eventMissiondata;
                    // Cleared only after a successful send; a failure leaves the previous
                    // progress.
                    list.Clear();

                    for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++)
                    {
                        // Rows without event_idx are skipped rather than parsed.
                        if (!_processor.RecvInfo.result.ContainsKey("event_idx", i))
                            continue;

                        var data = new EventMissionData();
                        data.SetData(_processor.RecvInfo.result, i);
                        list.Add(data);
                    }
                }
            }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Sends event_idx, mission_idx and value for usn, in that order; no local data is changed
    /// here.
    /// </summary>
    public IEnumerator SaveEventMission(long usn, int event_idx, int mission_idx, int value, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Add(((int)eProtocol.PROTOCOL_EVENT_MISSION_SAVE).ToString());
        paramList.Add(usn.ToString());
        paramList.Add(event_idx.ToString());
        paramList.Add(mission_idx.ToString());
        paramList.Add(value.ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_EVENT_MISSION_SAVE, paramList, false,
            delegate (bool bSuccess) { isSuccess = bSuccess; }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Marks the mission as rewarded locally once the server has given the reward.
    /// </summary>
    public IEnumerator RewardEventMission(long usn, int event_idx, int mission_idx, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Add(((int)eProtocol.PROTOCOL_EVENT_MISSION_REWARD).ToString());
        paramList.Add(usn.ToString());
        paramList.Add(event_idx.ToString());
        paramList.Add(mission_idx.ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_EVENT_MISSION_REWARD, paramList, false,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    // Every entry matching both event_idx and mission_idx is flagged, not only the
                    // first; when nothing matches, nothing changes.
                    foreach (var data in Core.Singleton.Get<GameRegistry>().User.eventMissiondata)
                    {
                        if (data.event_idx == event_idx && data.mission_idx == mission_idx)
                            data.give_item_f = true;
                    }
                }
            }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Replaces the user's gun mission progress with the server's rows.
    /// </summary>
    public IEnumerator GetGunMissionInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Add(((int)eProtocol.PROTOCOL_GUNMISSION_INFO).ToString());
        paramList.Add(usn.ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_GUNMISSION_INFO, paramList, false,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    // As with event missions, the list is cleared only after a successful send.
                    var list = Core.Singleton.Get<GameRegistry>().User.gunMissionData;
                    list.Clear();

                    // The processor answers this protocol without a request, leaving rows without data.
                    for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++)
                    {
                        // Only rows carrying related_index become GunMissionData.
                        if (!_processor.RecvInfo.result.ContainsKey("related_index", i))
                            continue;

                        var data = new GunMissionData();
                        data.SetData(_processor.RecvInfo.result, i);
                        list.Add(data);
                    }
                }
            }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Sends related_index, mission_num and count for usn, in that order; only the success flag is
    /// used.
    /// </summary>
    public IEnumerator SaveGunMission(long usn, int related_index, int mission_num, int count, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Add(((int)eProtocol.PROTOCOL_GUNMISSION_SAVE).ToString());
        paramList.Add(usn.ToString());
        paramList.Add(related_index.ToString());
        paramList.Add(mission_num.ToString());
        paramList.Add(count.ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_GUNMISSION_SAVE, paramList, false,
            delegate (bool bSuccess) { isSuccess = bSuccess; }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Returns the reward rows through onComplete as an array instead of storing them; after a
    /// failure the array is empty.
    /// </summary>
    public IEnumerator RewardGunMission(long usn, int related_index, int mission_num, Action<bool, RewardGunMissionData[]> onComplete)
    {
        bool isSuccess = false;
        List<RewardGunMissionData> rewardData = new List<RewardGunMissionData>();

        List<string> paramList = new List<string>();
        paramList.Add(((int)eProtocol.PROTOCOL_GUNMISSION_REWARD).ToString());
        paramList.Add(usn.ToString());
        paramList.Add(related_index.ToString());
        paramList.Add(mission_num.ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_GUNMISSION_REWARD, paramList, false,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    // Every row is parsed here, with no key check like the one the info requests
                    // use.
                    for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++)
                    {
                        var data = new RewardGunMissionData();
                        data.SetData(_processor.RecvInfo.result, i);
                        rewardData.Add(data);
                    }
                }
            }));

        // ToArray copies the collected rows, so the caller's array is independent of the local
        // list.
        onComplete(isSuccess, rewardData.ToArray());
    }

    /// <summary>
    /// Replaces the user's per-weapon records with the server's rows.
    /// </summary>
    public IEnumerator GetGunRecordInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Add(((int)eProtocol.PROTOCOL_GUNRECORD_INFO).ToString());
        paramList.Add(usn.ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_GUNRECORD_INFO, paramList, false,
            delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (isSuccess)
                {
                    // Cleared only after a successful send, so a failure keeps the previous
                    // records.
                    var list = Core.Singleton.Get<GameRegistry>().User.gunRecordInfo;
                    list.Clear();

                    // The processor answers this protocol without a request, leaving rows without data.
                    for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++)
                    {
                        // Rows lacking title_info are skipped.
                        if (!_processor.RecvInfo.result.ContainsKey("title_info", i))
                            continue;

                        var data = new GunRecordInfo();
                        data.SetData(_processor.RecvInfo.result, i);
                        list.Add(data);
                    }
                }
            }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Sends title_info as given, then win, lose, kill, death, assist and headshot in that order;
    /// nothing local is updated.
    /// </summary>
    public IEnumerator SaveGunRecord(long usn, string title_info, int win, int lose, int kill, int death, int assist, int headshot, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        List<string> paramList = new List<string>();
        paramList.Add(((int)eProtocol.PROTOCOL_GUNRECORD_SAVE).ToString());
        paramList.Add(usn.ToString());
        paramList.Add(title_info);
        paramList.Add(win.ToString());
        paramList.Add(lose.ToString());
        paramList.Add(kill.ToString());
        paramList.Add(death.ToString());
        paramList.Add(assist.ToString());
        paramList.Add(headshot.ToString());

        yield return StartCoroutine(OnSend_Packet(eProtocol.PROTOCOL_GUNRECORD_SAVE, paramList, false,
            delegate (bool bSuccess) { isSuccess = bSuccess; }));

        onComplete(isSuccess);
    }
}
