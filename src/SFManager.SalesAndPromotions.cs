/*
 * Handles the client side of item sales, mail pull-outs, daily rewards, online-friend tracking and
 * promotion popup selection for SFManager. The network methods are coroutines that wait on a
 * _protocol request and report through onComplete. Several of them, once the request succeeds,
 * clear the local item and weapon inventories and then refetch inventory, weapon and user info in
 * that order. The friend methods compare _onlineFriendUSN_List against the user's friendData tabs.
 * CheckFriend sorts online USNs into known and new friends, may reload the friend list from the
 * server, and ends in UpdateFriendUI, which syncs online flags and refreshes the lobby. The
 * promotion methods read promotionlist and the promotionID field, and GetShowPromotionPopup picks
 * one entry through store, purchase-record, jewel and random-rate checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Apps;
using Assets.Scripts.Cores.Interfaces;
using Assets.Scripts.Quest;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;

public partial class SFManager : Presenter, IInitializer
{
    ///protocol
    /// <summary>
    /// 수동지급 보상아이템 수령
    /// </summary>
    /// <param name="cID"></param>
    /// <param name="onComplete"></param>
    /// <returns></returns>
    public IEnumerator Reward_ConpunItem(string cID, Action<bool, string> onComplete)
    {
        var user = Core.Singleton.Get<GameRegistry>().User;
        bool isSuccess = false;
        string _msg = string.Empty;
        // The callback only copies the server's flag and message into locals, and onComplete runs
        // once after the protocol coroutine has finished. If the protocol never invokes its
        // callback, the caller still gets false and an empty message.
        yield return StartCoroutine(_protocol.Reward_ConpunItem(user.USN, cID, (bSuccess, msg) => {
            if (!bSuccess && !bSuccess) {
                Debug.LogError("Reward_ConpunItem() Error.");
            }
            isSuccess = bSuccess;
            _msg = msg;
        }));
        onComplete(isSuccess, _msg);
    }

    /// <summary>
    /// usn으로 친구 유형 반환
    /// </summary>
    /// <param name="usn"></param>
    /// <returns></returns>
    FriendTab[] GetFriendState(long usn)
    {
        var user = Core.Singleton.Get<GameRegistry>().User;
        // Eight tabs are searched, starting at FriendTab.Normal and stepping one enum value at a
        // time. The result has one entry per tab that holds this usn, so an empty array means the
        // user is in none of them.
        int tabCount = 8;
        FriendTab tabNum = FriendTab.Normal;
        List<FriendTab> state = new List<FriendTab>();
        int idx = -1;
        for (int i = 0; i < tabCount; i++) {
            idx = user.friendData[tabNum].FindIndex(_user => _user.usn == usn);
            if (idx >= 0) {
                // The recorded value is (FriendTab)i, the loop position cast to the enum, while
                // the search used tabNum, which is FriendTab.Normal plus i.
                state.Add((FriendTab)i);
            }
            tabNum += 1;
        }
        return state.ToArray();
    }

    /// <summary>
    /// Every online USN is checked against the user's friendData: USNs missing from
    /// FriendTab.AllFriendList count as new, the rest as known. Either group then drops any USN
    /// whose GetFriendState result includes None, Kakao or AllFriendList. With no new USN left,
    /// only the UI is refreshed; otherwise the Normal friend list is reloaded first. isDeleteFriend
    /// true skips every list change in that reload callback and only refreshes the UI.
    /// </summary>
    public void CheckFriend(bool isDeleteFriend = false)
    {
        var user = Core.Singleton.Get<GameRegistry>().User;

        int onLineFriendCount = _onlineFriendUSN_List.Count;
        int idx = -1;
        FriendTab[] stateArr = null;
        List<long> newFriendList = new List<long>();
        List<long> normalFriendList = new List<long>();
        long targetUSN = -1;
        GameRegistry reg = Core.Singleton.Get<GameRegistry>();
        newFriendList.Clear();
        normalFriendList.Clear();
        // 친구 분류
        for (int i = 0; i < onLineFriendCount; i++) {
            targetUSN = _onlineFriendUSN_List[i];
            // This is one linear search of AllFriendList per online USN.
            idx = reg.User.friendData[FriendTab.AllFriendList].FindIndex(_info => _info.usn == targetUSN);
            if (idx < 0) {
                newFriendList.Add(targetUSN);
            } else {
                normalFriendList.Add(targetUSN);
            }
        }
        // targetTab and idx are also used by the removal loops inside the reload callback below.
        FriendTab targetTab = FriendTab.None;
        // 정상친구 검증
        for (int i = 0; i < normalFriendList.Count; i++) {
            stateArr = GetFriendState(normalFriendList[i]);
            for (int j = 0; j < stateArr.Length; j++) {
                if (stateArr[j] == FriendTab.None ||
                    stateArr[j] == FriendTab.Kakao ||
                    stateArr[j] == FriendTab.AllFriendList) {
                    // RemoveAt followed by i-- keeps the element that shifts into slot i from
                    // being skipped. break stops checking the removed USN's remaining states.
                    normalFriendList.RemoveAt(i);
                    i--;
                    break;
                }
            }
        }
        // 플레이어를 찾지못했으나 겹치는 친구가 있는 경우
        for (int i = 0; i < newFriendList.Count; i++) {
            // New USNs are filtered with the same three excluded states as known friends.
            stateArr = GetFriendState(newFriendList[i]);
            for (int j = 0; j < stateArr.Length; j++) {
                if (stateArr[j] == FriendTab.None ||
                stateArr[j] == FriendTab.Kakao ||
                stateArr[j] == FriendTab.AllFriendList) {
                    newFriendList.RemoveAt(i);
                    i--;
                    break;
                }
            }
        }
        // 신규 친구 추가
        if (newFriendList.Count > 0) {
            // FriendList is started without being waited on, so CheckFriend returns before the
            // callback runs. The lists are captured by the lambda and read only when the reload
            // finishes.
            StartCoroutine(
                FriendList(FriendTab.Normal, (bSuccess) => {
                    // bSuccess is not read here, so the same steps run whether the reload worked
                    // or not.
                    if (!isDeleteFriend) {
                        //  정상친구 리스트에서 정보를 찾지 못한 경우에만 리스트에 추가
                        for (int i = 0; i < newFriendList.Count; i++) {
                            // After the reload, a new USN that is still absent from AllFriendList
                            // is dropped, so only USNs now listed as friends continue.
                            idx = user.friendData[FriendTab.AllFriendList].FindIndex(_info => _info.usn == newFriendList[i]);
                            if (idx < 0) {
                                newFriendList.RemoveAt(i);
                                i--;
                            }
                        }
                        // 신규 친구 리스트에 추가
                        if (newFriendList.Count > 0) {
                            // bIsAddFriend is set and both addFriendList tabs are emptied only
                            // when at least one USN remains. Otherwise the earlier addFriendList
                            // contents stay untouched.
                            reg.bIsAddFriend = true;
                            reg.ClearAddFriend(FriendTab.Normal);
                            reg.ClearAddFriend(FriendTab.Kakao);
                            // A USN present in both the Normal and Kakao tabs is added to both
                            // addFriendList entries.
                            for (int i = 0; i < newFriendList.Count; i++) {
                                idx = user.friendData[FriendTab.Normal].FindIndex(_info => _info.usn == newFriendList[i]);
                                if (idx >= 0) {
                                    reg.addFriendList[FriendTab.Normal].Add(newFriendList[i]);
                                }
                                idx = user.friendData[FriendTab.Kakao].FindIndex(_info => _info.usn == newFriendList[i]);
                                if (idx >= 0) {
                                    reg.addFriendList[FriendTab.Kakao].Add(newFriendList[i]);
                                }
                            }
                        }
                        // 기존친구 삭제
                        for (int i = 0; i < normalFriendList.Count; i++) {
                            // Each known friend's entry is removed from every tab its state names,
                            // except None, Kakao and AllFriendList. GetFriendState is called again
                            // here rather than reusing the earlier stateArr.
                            stateArr = GetFriendState(normalFriendList[i]);
                            for (int j = 0; j < stateArr.Length; j++) {
                                if (stateArr[j] == FriendTab.None ||
                                    stateArr[j] == FriendTab.Kakao ||
                                    stateArr[j] == FriendTab.AllFriendList) {
                                    continue;
                                }
                                targetTab = stateArr[j];
                                idx = reg.User.friendData[targetTab].FindIndex(_infO => _infO.usn == normalFriendList[i]);
                                if (idx >= 0) {
                                    reg.User.friendData[targetTab].RemoveAt(idx);
                                }
                            }
                        }
                        // 신규친구 삭제
                        for (int i = 0; i < newFriendList.Count; i++) {
                            // New friends get the same removal, so their entries leave every tab
                            // except None, Kakao and AllFriendList once they are recorded in
                            // addFriendList.
                            stateArr = GetFriendState(newFriendList[i]);
                            for (int j = 0; j < stateArr.Length; j++) {
                                if (stateArr[j] == FriendTab.None ||
                                    stateArr[j] == FriendTab.Kakao ||
                                    stateArr[j] == FriendTab.AllFriendList) {
                                    continue;
                                }
                                targetTab = stateArr[j];
                                idx = reg.User.friendData[targetTab].FindIndex(_infO => _infO.usn == newFriendList[i]);
                                if (idx >= 0) {
                                    reg.User.friendData[targetTab].RemoveAt(idx);
                                }
                            }
                        }
                    }
                    // This runs whether isDeleteFriend is true or false, after any list changes.
                    UpdateFriendUI();
                })
            );
        } else {
            UpdateFriendUI();
        }
    }

    /// <summary>
    /// 현재 온라인인 친구 접속 상태를 업데이트함
    /// </summary>
    void UpdateFriendUI()
    {
        UpdateOnlineFriend();
        // The lobby calls happen only when the active scene presenter is a LobbyScene; in any
        // other scene only the online flags change.
        var scene = Core.ScenePresenter as LobbyScene;
        if (scene != null) {
            if (LobbyUI.instance != null) {
                LobbyUI.instance.CheckNewFriend();
            }
            scene.ReflashOnlineFriend();
        }
    }

    public void UpdateOnlineFriend()
    {
        // Each AllFriendList entry is set online exactly when its usn appears in
        // _onlineFriendUSN_List, so entries that dropped out are set offline. The cost is one
        // linear search per friend.
        var user = Core.Singleton.Get<GameRegistry>().User;
        int len = user.friendData[FriendTab.AllFriendList].Count;
        for (int i = 0; i < len; i++) {
            int idx = _onlineFriendUSN_List.FindIndex(_friend => _friend == user.friendData[FriendTab.AllFriendList][i].usn);
            user.friendData[FriendTab.AllFriendList][i].SetOnline(idx >= 0);
        }
    }

    public bool isOnlineFriend(long usn)
    {
        // This searches only _onlineFriendUSN_List and does not consult friendData, so any usn in
        // the online list counts, friend or not.
        bool isOnline = false;
        int idx = _onlineFriendUSN_List.FindIndex(_friend => _friend == usn);
        isOnline = idx >= 0;
        return isOnline;
    }

    /// <summary>
    /// 뽑기결과를 클라이언트에게 보냅니다
    /// </summary>
    /// <param name="itemcode"></param>
    /// <param name="grade"></param>
    /// <param name="type"></param>
    public void BroadCastGettingItem(string itemcode, int grade, int type)
    {
        // Two conditions must both hold: the presenter's object name equals the LobbyScene type
        // name, and the presenter casts to LobbyScene. If either fails, the announcement is
        // dropped without any log.
        if (Core.ScenePresenter != null &&
            typeof(LobbyScene).Name.Equals(Core.ScenePresenter.name)) {
            // grade and type are cast to byte. Outside a checked context, values above 255 wrap,
            // so 300 becomes 44.
            if (null != Core.ScenePresenter as LobbyScene) {
                (Core.ScenePresenter as LobbyScene).ItemGetAnnouncementReq(itemcode, (byte)grade, (byte)type);
            }
        }
    }

    //--------------------------------------------------------------------------
    // GetInvenInfo() 조합
    //--------------------------------------------------------------------------
    /// <summary>
    /// 재료메일만 꺼냄
    /// </summary>
    /// <returns></returns>
    public IEnumerator PullOutMaterialMail(int area_cd, OnWebNetworkComplete onComplete)
    {
        // The wrapper waits for the whole sequence, so a caller yielding on it resumes only after
        // onComplete has run.
        yield return StartCoroutine(_PullOutMaterialMail(area_cd, onComplete));
    }

    /// <summary>
    /// Material mail is pulled on the server, then local item and weapon inventories and user info
    /// are rebuilt. On the first counted failure, onComplete(false) is called once and the
    /// coroutine stops. True is reported only when the pull, the weapon fetch and the user info
    /// fetch all succeed.
    /// </summary>
    IEnumerator _PullOutMaterialMail(int area_cd, OnWebNetworkComplete onComplete)
    {
        var user = Core.Singleton.Get<GameRegistry>().User;
        bool isSuccess = false;
        yield return StartCoroutine(_protocol.PullOutMaterialMail(user.USN, area_cd, (bSuccess) => {
            if (!bSuccess && !bSuccess) {
                Debug.LogError("_PullOutMaterialMail() Error.");
            }
            isSuccess = bSuccess;
        }));
        // 프로토콜이 성공적으로 이루어지지 않은 경우
        if (!isSuccess) {
            onComplete(false);
            yield break;
        }
        // 데이터 정리
        Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_ItemInven);
        Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_WeaponInven);
        // 인벤정보 가져옮
        yield return StartCoroutine(_protocol.GetInvenInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) => {
            if (!bSuccess) {
                Debug.LogError("_PullOutMaterialMail() - _PullOutMaterialMail() Error.");
            }
        }));
        // 무기 정보 가져옮
        yield return StartCoroutine(_protocol.GetWeaponInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) => {
            if (!bSuccess) {
                Debug.LogError("_PullOutMaterialMail() - _PullOutMaterialMail() Error.");
            }
            isSuccess = bSuccess;
        }));
        if (!isSuccess) {
            onComplete(false);
            yield break;
        }
        yield return StartCoroutine(_protocol.GetUserInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) => {
            if (!bSuccess) {
                Debug.LogError("_PullOutMaterialMail() Error.");
            }
            isSuccess = bSuccess;
        }));
        // 유저정보 가져옮
        if (!isSuccess) {
            onComplete(false);
            yield break;
        }
        onComplete(isSuccess);
    }

    public IEnumerator PullOutGachaMail(int area_cd, int itemindex, int multi_count, long main_box_seq, OnWebNetworkComplete onComplete)
    {
        yield return StartCoroutine(_PullOutGachaMail(area_cd, itemindex, multi_count, main_box_seq, onComplete));
    }

    /// <summary>
    /// Gacha mail for the given area, item index, count and box sequence is pulled, then the mail
    /// list is reloaded with ReadMailList. Inventories and user info are not touched.
    /// </summary>
    IEnumerator _PullOutGachaMail(int area_cd, int itemindex, int multi_count, long main_box_seq, OnWebNetworkComplete onComplete)
    {
        var user = Core.Singleton.Get<GameRegistry>().User;
        bool isSuccess = false;
        yield return StartCoroutine(_protocol.PullOutGachaMail(user.USN, area_cd, itemindex, multi_count, main_box_seq, (bSuccess) => {
            if (!bSuccess && !bSuccess) {
                Debug.LogError("_PullOutMaterialMail() Error.");
            }
            isSuccess = bSuccess;
        }));

        // 프로토콜이 성공적으로 이루어지지 않은 경우
        if (!isSuccess) {
            onComplete(false);
            yield break;
        }
        // 우편정보 재발급
        yield return StartCoroutine(_protocol.ReadMailList(Core.Singleton.Get<GameRegistry>().User.USN, false, (bSuccess) => {
            if (!bSuccess) {
                Debug.LogError("_PullOutGachaMail() - _PullOutGachaMail() Error.");
            }
            isSuccess = bSuccess;
        }));
        if (!isSuccess) {
            onComplete(false);
            yield break;
        }
        // 프로토콜이 성공적으로 이루어지지 않은 경우
        if (!isSuccess) {
            onComplete(false);
            yield break;
        }
        onComplete(isSuccess);
    }

    public IEnumerator ItemSaleOneRoutine(string itemcode, long isn, OnWebNetworkComplete onComplete)
    {
        yield return StartCoroutine(_ItemSaleOneRoutine(itemcode, isn, onComplete));
    }

    /// <summary>
    /// One item is sold by itemcode and isn, and the request's result is reported directly. No
    /// refresh follows, unlike _ItemSale, which sends the same ItemSale request.
    /// </summary>
    IEnumerator _ItemSaleOneRoutine(string itemcode, long isn, OnWebNetworkComplete onComplete)
    {
        var user = Core.Singleton.Get<GameRegistry>().User;
        bool isSuccess = false;
        yield return StartCoroutine(_protocol.ItemSale(user.USN, itemcode, isn, (bSuccess) => {
            if (!bSuccess && !bSuccess) {
                Debug.LogError("_ItemSale() Error.");
            }
            isSuccess = bSuccess;
        }));
        // 프로토콜이 성공적으로 이루어지지 않은 경우
        if (!isSuccess) {
            onComplete(false);
            yield break;
        }
        onComplete(isSuccess);
    }

    /// <summary>
    /// A single disassemble request is sent and its result reported; local inventories are left as
    /// they are.
    /// </summary>
    public IEnumerator WeaponDisassembleOneRoutine(long isn, string itemcode, OnWebNetworkComplete onComplete)
    {
        bool isSuccess = false;
        yield return StartCoroutine(_protocol.GetWeaponDissassemble(Core.Singleton.Get<GameRegistry>().User.USN, isn, itemcode, (bSuccess) => {
            if (!bSuccess) {
                Debug.LogError("UpgradeWeapon() - GetWeaponUpgradeInfo() Error.");
            }
            isSuccess = bSuccess;
        }));
        // 프로토콜이 성공적으로 이루어지지 않은 경우
        if (!isSuccess) {
            onComplete(false);
            yield break;
        }
        onComplete(isSuccess);
    }

    /// <summary>
    /// 유저 정보관련 배치
    /// </summary>
    /// <param name="onComplete"></param>
    /// <returns></returns>
    public IEnumerator UpdateUserBatchProcess(OnWebNetworkComplete onComplete)
    {
        yield return StartCoroutine(_UpdateUserBatchProcess(onComplete));
    }

    /// <summary>
    /// This runs the clear-and-refetch sequence without any preceding request. The clears run
    /// before any fetch, and nothing restores them if the weapon or user info fetch fails. Only
    /// those two fetches decide the reported result.
    /// </summary>
    IEnumerator _UpdateUserBatchProcess(OnWebNetworkComplete onComplete)
    {
        bool isSuccess = false;
        // 데이터 정리
        Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_ItemInven);
        Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_WeaponInven);
        // 인벤
        yield return StartCoroutine(_protocol.GetInvenInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) => {
            if (!bSuccess) {
                Debug.LogError("_UpdateUserBatchProcess() - _UpdateUserBatchProcess() Error.");
            }
        }));
        // 무기 정보 
        yield return StartCoroutine(_protocol.GetWeaponInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) => {
            if (!bSuccess) {
                Debug.LogError("_UpdateUserBatchProcess() - _UpdateUserBatchProcess() Error.");
            }
            isSuccess = bSuccess;
        }));
        if (!isSuccess) {
            onComplete(false);
            yield break;
        }
        // 유저정보
        yield return StartCoroutine(_protocol.GetUserInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) => {
            if (!bSuccess) {
                Debug.LogError("_UpdateUserBatchProcess() Error.");
            }
            isSuccess = bSuccess;
        }));
        if (!isSuccess) {
            onComplete(false);
            yield break;
        }
        onComplete(isSuccess);
    }


    public IEnumerator ItemSale(string itemcode, long isn, OnWebNetworkComplete onComplete)
    {
        yield return StartCoroutine(_ItemSale(itemcode, isn, onComplete));
    }

    /// <summary>
    /// One item is sold, then the same clear-and-refetch as _UpdateUserBatchProcess runs. The
    /// caller sees true only if the sale, the weapon fetch and the user info fetch all succeed.
    /// </summary>
    IEnumerator _ItemSale(string itemcode, long isn, OnWebNetworkComplete onComplete)
    {
        var user = Core.Singleton.Get<GameRegistry>().User;
        bool isSuccess = false;
        yield return StartCoroutine(_protocol.ItemSale(user.USN, itemcode, isn, (bSuccess) => {
            if (!bSuccess && !bSuccess) {
                Debug.LogError("_ItemSale() Error.");
            }
            isSuccess = bSuccess;
        }));
        // 프로토콜이 성공적으로 이루어지지 않은 경우
        if (!isSuccess) {
            onComplete(false);
            yield break;
        }
        // 데이터 정리
        Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_ItemInven);
        Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_WeaponInven);
        // 인벤정보 가져옮~!
        yield return StartCoroutine(_protocol.GetInvenInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) => {
            if (!bSuccess) {
                Debug.LogError("_ItemSale() - _ItemSale() Error.");
            }
        }));
        // 무기 정보 가져옮~!
        yield return StartCoroutine(_protocol.GetWeaponInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) => {
            if (!bSuccess) {
                Debug.LogError("_ItemSale() - _ItemSale() Error.");
            }
            isSuccess = bSuccess;
        }));
        if (!isSuccess) {
            onComplete(false);
            yield break;
        }
        // 유저정보 가져옮~!
        yield return StartCoroutine(_protocol.GetUserInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) => {
            if (!bSuccess) {
                Debug.LogError("_ItemSale() Error.");
            }
            isSuccess = bSuccess;
        }));
        if (!isSuccess) {
            onComplete(false);
            yield break;
        }
        onComplete(isSuccess);
    }

    public IEnumerator ItemSaleCount(string itemcode, long isn, int cnt, OnWebNetworkComplete onComplete)
    {
        yield return StartCoroutine(_ItemSaleCount(itemcode, isn, cnt, onComplete));
    }

    /// <summary>
    /// This matches _ItemSale except that the request is ItemSaleCount and carries cnt.
    /// </summary>
    IEnumerator _ItemSaleCount(string itemcode, long isn, int cnt, OnWebNetworkComplete onComplete)
    {
        var user = Core.Singleton.Get<GameRegistry>().User;
        bool isSuccess = false;
        yield return StartCoroutine(_protocol.ItemSaleCount(user.USN, itemcode, isn, cnt, (bSuccess) => {
            if (!bSuccess && !bSuccess) {
                Debug.LogError("_ItemSale() Error.");
            }
            isSuccess = bSuccess;
        }));
        // 프로토콜이 성공적으로 이루어지지 않은 경우
        if (!isSuccess) {
            onComplete(false);
            yield break;
        }
        // 데이터 정리
        Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_ItemInven);
        Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_WeaponInven);
        // 인벤정보 가져옮~!
        yield return StartCoroutine(_protocol.GetInvenInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) => {
            if (!bSuccess) {
                Debug.LogError("_ItemSaleCount() - _ItemSaleCount() Error.");
            }
        }));
        // 무기 정보 가져옮~!
        yield return StartCoroutine(_protocol.GetWeaponInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) => {
            if (!bSuccess) {
                Debug.LogError("_ItemSaleCount() - _ItemSaleCount() Error.");
            }
            isSuccess = bSuccess;
        }));
        if (!isSuccess) {
            onComplete(false);
            yield break;
        }
        // 유저정보 가져옮~!
        yield return StartCoroutine(_protocol.GetUserInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) => {
            if (!bSuccess) {
                Debug.LogError("_ItemSaleCount() Error.");
            }
            isSuccess = bSuccess;
        }));
        if (!isSuccess) {
            onComplete(false);
            yield break;
        }
        onComplete(isSuccess);
    }

    public IEnumerator GetDailyBuyInfo(OnWebNetworkComplete onComplete)
    {
        // The request's result is discarded, and onComplete always receives true.
        yield return StartCoroutine(_protocol.GetDailyBuyInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) => {
        }));
        onComplete(true);
        yield break;
    }

    public IEnumerator GetCartridgeAllUser(List<long> cartridge_isn_list, OnWebNetworkComplete onComplete)
    {
        // The ISN list is passed straight through without the user's USN. As with GetDailyBuyInfo,
        // onComplete always receives true.
        yield return StartCoroutine(_protocol.GetCartridgeAllUser(cartridge_isn_list, (bSuccess) => {
        }));
        onComplete(true);
        yield break;
    }
    /// <summary>
    /// 일일Vip보상을 요청함
    /// </summary>
    /// <param name="onComplete"></param>
    /// <returns></returns>
    public IEnumerator GetDailyVIPReward(OnWebNetworkComplete onComplete)
    {
        bool isSuccess = false;
        yield return StartCoroutine(_protocol.GetDailyVIPReward(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) => {
            isSuccess = bSuccess;
        }));
        // Only the reward request can make this report false. After it succeeds, the user info
        // result is stored but not checked. The item inventory, but not the weapon inventory, is
        // then cleared and refetched, and true is reported.
        if (!isSuccess) {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_protocol.GetUserInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) => {
            isSuccess = bSuccess;
        }));
        Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_ItemInven);
        yield return StartCoroutine(_protocol.GetInvenInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) => {
        }));

        onComplete(true);
        yield break;
    }

    public IEnumerator GetItemHistory(OnWebNetworkComplete onComplete)
    {
        bool isSuccess = false;

        // The request's own result is reported, and no local data is cleared or refetched.
        yield return StartCoroutine(_protocol.GetItemHistory(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) => {
            isSuccess = bSuccess;
        }));
        onComplete(isSuccess);
        yield break;
    }

    //사용자가가진 팀원의 레벨을 가저오는 함수 
    public int GetMercLevel()
    {
        // Both slots are converted with EExpType.Character1, and an empty slot counts as level 0.
        // The result is the higher level, so 12 and 9 give 12, and 0 comes back when neither slot
        // is filled.
        int MercLevel1 = 0;
        int MercLevel2 = 0;
        var myMercInfo = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Mercenary1);
        if (myMercInfo != null) {
            MercLevel1 = GetLevelFromExp(EExpType.Character1, myMercInfo.PlayerEXP);
        }
        var mySupportMerc = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Mercenary2);
        if (mySupportMerc != null) {
            MercLevel2 = GetLevelFromExp(EExpType.Character1, mySupportMerc.PlayerEXP);
        }
        return MercLevel1 >= MercLevel2 ? MercLevel1 : MercLevel2;
    }

    //아이템 합성프로토콜
    public IEnumerator GetItemSelect(int itemid, int give_itemid, int effect, int gun_star, OnWebNetworkComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_protocol.GetItemSelect(Core.Singleton.Get<GameRegistry>().User.USN, itemid, give_itemid, effect, gun_star, (bSuccess) => {
            isSuccess = bSuccess;
        }));
        // A failed select request returns false before the quest update and before any inventory
        // change.
        if (!isSuccess) {
            onComplete(false);
            yield break;
        }

        //무기 수집
        if (MissionCore.instance != null) {
            MissionCore.instance.UpdateQuestInfo(new Quest_CountData(
                Assets.Scripts.Quest.ENewCondition.WeaponCollect, 1));
        }

        // 데이터 정리
        Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_ItemInven);
        Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_WeaponInven);
        // 인벤정보 가져옮~!
        yield return StartCoroutine(_protocol.GetInvenInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) => {
            if (!bSuccess) {
                Debug.LogError("_ItemSaleCount() - _ItemSaleCount() Error.");
            }
            isSuccess = bSuccess;
        }));
        if (!isSuccess) {
        onComplete(false);
            yield break;
        }
        yield return StartCoroutine(_protocol.GetWeaponInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) => {
            if (!bSuccess) {
                Debug.LogError("_ItemSaleCount() - _ItemSaleCount() Error.");
            }
            isSuccess = bSuccess;
        }));
        if (!isSuccess) {
            onComplete(false);
            yield break;
        }
        onComplete(isSuccess);
        yield break;
    }

    public void RecodePromotionID(bool isWin)
    {
        // promotionID ends as 1 after a PVP win, 2 after a PVP loss and -1 outside PVP.
        // GetShowPromotionPopup returns -1 at once for a negative ID.
        int tempID = -1;

        if (Util.IsPVPModePlay()) {
            if (isWin) {
                tempID = 1;
            } else {
                tempID = 2;
            }
        }
        promotionID = tempID;
    }

    /// <summary>
    /// Returns the promotionlist index of the first entry, in list order, whose view_type is
    /// _promotionID and which passes every check, or -1 when none does. Because of the random roll,
    /// two calls on the same data can give different answers.
    /// </summary>
    public int GetShowPromotionPopup(int _promotionID)
    {
        int promotionIndex = -1;
        bool checkCondition = false;    // 각종 조건들을 모두 통과했는지

        if (_promotionID < 0) {
            return -1;
        }

        _promotionID = Mathf.Max(_promotionID, 0);

        List<int> promotionIndexList = GetPromotionList(_promotionID);

        if (promotionIndexList.Count <= 0) {
            return -1;
        }

        for (int idx = 0; idx < promotionIndexList.Count; idx++) {
            // Entries come in promotionlist order, so the earliest entry that passes wins even
            // when a later one would also pass.
            var pitem = promotionlist[promotionIndexList[idx]];

            // The store lookup uses the entry's itemid with 1 as the second argument; an entry
            // without store info is skipped.
            var storeInfo = GetStoreInfo(pitem.itemid, 1);

            if (storeInfo == null) {
                continue;
            }

            // In iOS review mode, the first entry with store info is returned before the buy,
            // purchase-record, jewel and random checks.
            if (PluginManager.Is_iOS_Review == true) {
                return promotionIndexList[idx];         // 딱 첫번째 것만 보여줘야 함..
            }

            // 구매할 수 없는 상품은 보여주지 말자.
            if (Util.CheckCanBuyItem(storeInfo) <= 0) {
                continue;
            }
            // 한번이라도 구매를 한 상품은 보여주지 말자.
            var rec = Core.Singleton.Get<PromotionData>();

            if (pitem.valid_f == false) {
                continue;
            }

            // The record holds one item and date per promotion ID. The same item is eligible only
            // once the current time reaches the stored date, parsed with Convert.ToDateTime; a
            // different item is eligible at once.
            if (rec.PromotionLists.ContainsKey(_promotionID)) {
                if (rec.PromotionLists[_promotionID].itemid == pitem.itemid) {
                    checkCondition = DateTime.Now >= Convert.ToDateTime(rec.PromotionLists[_promotionID].date);
                } else {
                    checkCondition = true;
                }
            } else {
                // A promotion ID with no record gets one, holding the store item's id and
                // default(DateTime), the earliest DateTime value, and the entry is treated as
                // eligible.
                rec.InputData(_promotionID, storeInfo.itemid, default(DateTime));
                checkCondition = true;
            }

            if (checkCondition == false) {
                continue;
            }

            // An entry is shown only to users whose JEWEL is below view_limit_jewel. For example,
            // with a limit of 500, a user holding 500 jewels skips it.
            checkCondition = (Core.Singleton.Get<GameRegistry>().User.JEWEL >= pitem.view_limit_jewel);

            if (checkCondition == true) {
                continue;
            }
            // Random.Range with ints excludes 10000, so the roll is 0 to 9999 and the modulo gives
            // 0 to 99. view_rate therefore acts as a percent chance: 30 passes about 30 calls in
            // 100, 100 or more always passes, and 0 or less never does.
            checkCondition = (UnityEngine.Random.Range(0, 10000) % 100) < pitem.view_rate;

            if (checkCondition) {
                promotionIndex = promotionIndexList[idx];
                break;
            }
        }
        return promotionIndex;
    }

    /// <summary>
    /// Collects promotionlist indexes, not entries, in list order wherever view_type equals
    /// promotionID and valid_f is true. An empty result means no match.
    /// </summary>
    public List<int> GetPromotionList(int promotionID)
    {
        List<int> promotionIndexList = new List<int>();
        promotionIndexList.Clear();

        for (int idx = 0; idx < promotionlist.Count; idx++) {
            if (promotionlist[idx].view_type != promotionID) {
                continue;
            }

            if (promotionlist[idx].valid_f == false) {
                continue;
            }
            promotionIndexList.Add(idx);
        }
        return promotionIndexList;
    }

    public int GetPromotionID(int _promotionIndex)
    {
        // This maps an index such as one from GetShowPromotionPopup back to the view_type it was
        // chosen under.
        return promotionlist[_promotionIndex].view_type;
    }

    public IEnumerator<stPromotionItem> GetPromotionEnumerator()
    {
        // Returns null rather than an empty enumerator when promotionlist is null, so callers must
        // check before calling MoveNext.
        if (promotionlist == null) {
            return null;
        }
        return promotionlist.GetEnumerator();
    }
}
