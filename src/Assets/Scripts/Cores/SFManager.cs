/*
 * Network-facing coroutines for the current user: each reads the user's USN from GameRegistry,
 * starts a `_protocol` request, waits for it, logs failures, and reports the outcome through an
 * `OnWebNetworkComplete` callback or only through the log. Several flows chain requests in a fixed
 * order and clear local inventories just before reloading them, as in the mercenary flows
 * (character, weapons, items, user and equipment). Besides the network work, it keeps a
 * duplicate-free list of online friend USNs, routes incoming chat to the chat popup, mini chat and
 * clan window, and builds the hire list with its own sort order. Some public void wrappers start
 * coroutines by their name string, so those private coroutine names must stay exactly as written.
 */
using Assets.Scripts.User;
using Assets.Scripts.Clan;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Quest;
using Interfaces = Assets.Scripts.Cores.Interfaces;
using Quest = Assets.Scripts.Quest;
using User = Assets.Scripts.User;
using Utility = Assets.Scripts.Utility;
using Apps = Assets.Scripts.Cores.Apps;

    public partial class SFManager : Presenter, Interfaces.IInitializer
    {
        #region Use Inven Item

        /// <summary>
        /// Ends without any request when the isn is not in the user's inventory or its factory
        /// index is a practice skill; otherwise sends one use request with `useCount` (default 1).
        /// The caller gets no result, and a failure shows only in the log.
        /// </summary>
        private IEnumerator _UseItem(long isn, int useCount = 1)
        {
            User.User user = Core.Singleton.Get<GameRegistry>().User;
            ItemInven inven = user.GetItemFromIsn(isn);

            if (inven == null)
                yield break;

            // `factoryIndex` is cast to int before the practice-skill check.
            if (Utility.Util.IsPracticeSkill((int)inven.factoryIndex))
                yield break;
            
            // protocol call
            yield return StartCoroutine(_protocol.UseItem(user.USN, inven.itemCode, isn, useCount, delegate (bool bSuccess)
                {
                    if (!bSuccess)
                    Debug.LogError("_UseItem() - _UseItem() Error.");
                }));
        }

        #endregion

        #region Tutorial

        /// <summary>
        /// Fire-and-forget: the coroutine is started by its name string with `index` as its single
        /// argument, so renaming `_SaveTutorialIndex` breaks this call at runtime, not at compile
        /// time.
        /// </summary>
        public void SaveTutorialIndex(int index)
        {
            StartCoroutine("_SaveTutorialIndex", index);
        }

        private IEnumerator _SaveTutorialIndex(int index)
        {
            User.User user = Core.Singleton.Get<GameRegistry>().User;

            // protocol call
            yield return StartCoroutine(_protocol.SaveTutorialIndex(user.USN, index, delegate (bool bSuccess)
                {
                if (!bSuccess)
                    Debug.LogError("_SaveTutorialIndex() - _SaveTutorialIndex() Error.");
                }));
        }

        #endregion

        #region Attendance
        /// <summary>
        /// Fire-and-forget; the outcome of the started coroutine is only logged.
        /// </summary>
        public void GetAttendanceReward()
        {
            StartCoroutine("_GetAttendanceReward");
        }

        public void GetAttendanceContinueReward()
        {
            StartCoroutine("_GetAttendanceContinueReward");
        }

        /// <summary>
        /// Sends the `iUserAttendanceLevel` and `iLastAttendanceDate` fields as they stand when the
        /// coroutine starts, since nothing is yielded before the request.
        /// </summary>
        private IEnumerator _GetAttendanceReward()
        {
            User.User user = Core.Singleton.Get<GameRegistry>().User;

            // protocol call
            yield return StartCoroutine(_protocol.GetAttendanceReward(user.USN, iUserAttendanceLevel, iLastAttendanceDate, delegate (bool bSuccess)
                {
                    if (bSuccess)
                    {
                        // On success, adds one to the Daily_Count quest condition across all
                        // mission layers, so quest progress follows a granted attendance reward.
                        MissionCore.instance.UpdateQuestInfo(new Assets.Scripts.Quest.Quest_Data[] { new Quest_CountData(ENewCondition.Daily_Count, 1, eMissionLayer.ALL) });
                    }
                    else
                        Debug.LogError("_GetAttendanceReward() - _UseItem() Error.");
                }));
        }

        /// <summary>
        /// Parameterless form that reads its values from fields and the user's
        /// `attendance_event_no` (cast to int). The overload further down takes the same values as
        /// arguments and reports through a callback.
        /// </summary>
        private IEnumerator _GetAttendanceContinueReward()
        {
            User.User user = Core.Singleton.Get<GameRegistry>().User;

            // protocol call
            yield return StartCoroutine(_protocol.GetAttendanceContinueReward(user.USN, (int)user.attendance_event_no, iUserAttendanceLevel, iLastAttendanceContinueDate, delegate (bool bSuccess)
                {
                    if (!bSuccess)
                        Debug.LogError("_GetAttendanceContinueReward() - _UseItem() Error.");
                }));
        }
        #endregion _Attendance

        #region Act Play

        /// <summary>
        /// Clears the local act play data before fetching it, so a failed fetch leaves it empty
        /// rather than stale. Callers must yield on this method, because the fetch runs as a
        /// name-started child coroutine.
        /// </summary>
        public IEnumerator GetActPlayInfo()
        {
            ClearActPlayInfo();
            yield return StartCoroutine("_GetActPlayInfo");
        }

        private IEnumerator _GetActPlayInfo()
        {
            // protocol call
            yield return StartCoroutine(_protocol.GetActPlayInfo(Core.Singleton.Get<GameRegistry>().User.USN, delegate (bool bSuccess)
                {
                if (!bSuccess)
                    Debug.LogError("_GetActPlayInfo() - _GetActPlayInfo() Error.");
                }));
        }

        /// <summary>
        /// Runs three requests in order: the reset, then a reload of act play info, then a reload
        /// of user info. The reloads run even when the reset fails, and `onComplete` receives only
        /// the reset's result, not the reloads'.
        /// </summary>
        public IEnumerator RequestActPlayReset(int play_type, OnWebNetworkComplete onComplete)
        {
            bool Success = false;

            yield return StartCoroutine(_protocol.RequestActPlayReset(Core.Singleton.Get<GameRegistry>().User.USN, play_type,
                                                                      delegate(bool bSuccess)
                                                                     {
                                                                      // The lambda writes to the captured local, so its
                                                                      // value is the server result by the time the next
                                                                      // request starts.
                                                                      Success = bSuccess;
                                                                      if (!bSuccess)
                                                                          Debug.LogError("RequestActPlayReset() - _GetActPlayInfo() Error.");
                                                                     }));
            yield return StartCoroutine(_protocol.GetActPlayInfo(Core.Singleton.Get<GameRegistry>().User.USN, 
                                                                 delegate(bool bSuccess)
                                                                 {
                                                                  if (!bSuccess)
                                                                      Debug.LogError("RequestActPlayReset() - _GetActPlayInfo() Error.");
                                                                 }));
            yield return StartCoroutine(_protocol.GetUserInfo(Core.Singleton.Get<GameRegistry>().User.USN, 
                                                              delegate(bool bSuccess)
                                                              {
                                                               if (!bSuccess)
                                                                   Debug.LogError("RequestActPlayReset() - GetUserInfo() Error.");
                                                              }));
            onComplete(Success);
            yield break;
        }

        #endregion Act Play

        #region Hiring Item

        /// <summary>
        /// Fire-and-forget entry point; the loaded friend data is used, but the completion result
        /// is discarded.
        /// </summary>
        public void GetEmployFriendInfo(long usn, string nickName)
        {
            StartCoroutine(__GetEmployFriendInfo(usn, nickName, delegate (bool bSuccess) {
            }));
        }

        /// <summary>
        /// Waits for the shared hiring flow and passes its result straight on to `onComplete`.
        /// </summary>
        public IEnumerator _GetEmployFriendInfo(long usn, string nickName, int dindex, OnWebNetworkComplete onComplete)
        {
            yield return StartCoroutine(__GetEmployFriendInfo(usn, nickName, delegate (bool bSuccess)
            {
                onComplete(bSuccess);
            }));
        }

        /// <summary>
        /// Resets any previous hire, then loads the friend's character, user, equipment and weapon
        /// data in that order. Each result is ignored, so the flow always finishes by marking the
        /// friend as employed and reporting true.
        /// </summary>
        public IEnumerator __GetEmployFriendInfo(long usn, string nickName, OnWebNetworkComplete onComplete)
        {
            Core.Singleton.Get<GameRegistry>().EmployFriend_isn = 0;
            if (Core.Singleton.Get<GameRegistry>().FriendUser != null)
                Core.Singleton.Get<GameRegistry>().FriendUser.lSelectedCharacterISN = 0;
            Core.Singleton.Get<GameRegistry>().FriendUser.Clear(InvenDataClearType.Clear_All);
            // Lobby players of the previous friend are removed so they are not shown alongside the
            // newly hired one.
            Core.Singleton.Get<GameRegistry>().ClearFriendLobbyPlayers();

            // protocol call
            // 친구정보 획득은 실패해도 게임은 진행되게 함
            yield return (StartCoroutine(_protocol.GetEmployCharacterInfo(usn, delegate (bool bSuccess)
                {
                })));

            yield return (StartCoroutine(_protocol.GetFriendUserInfo(usn, delegate (bool bSuccess)
            {
            })));

            yield return (StartCoroutine(_protocol.GetFriendEquipInfo(usn, delegate (bool bSuccess)
            {
            })));

            yield return (StartCoroutine(_protocol.Get_Friend_WeaponInfo(usn, delegate (bool bSuccess)
            {
            })));

            // These flags are set only after all four requests have finished, so readers of
            // `IsEmployFriend` see the new friend's data already loaded.
            Core.Singleton.Get<GameRegistry>().IsEmployFriend = true;
            Core.Singleton.Get<GameRegistry>().EmployFriend_nickName = nickName;
            Core.Singleton.Get<GameRegistry>().EmployFriend_Usn = usn;

            onComplete(true);
        }

        #endregion Hiring Item

        #region Online Friend

        /// <summary>
        /// Does nothing when the list has not been created, and ignores a USN that is already
        /// present, so each USN appears at most once. Example: with [5, 9], adding 9 finds index 1
        /// and returns, while adding 7 gives [5, 9, 7].
        /// </summary>
        public void AddOnlineFriendUSN(long usn)
        {
            if (null == _onlineFriendUSN_List)
                return;

            int index = _onlineFriendUSN_List.FindIndex(delegate (long _fusn) {
                return (_fusn == usn);
            });
            
            if (index >= 0)
                return;

            // ADD
            _onlineFriendUSN_List.Add(usn);
        }

        /// <summary>
        /// Returns early when the list is null, empty, or lacks the USN. Because adding never
        /// creates duplicates, `Remove` takes out the only entry.
        /// </summary>
        public void DeleteOnlineFriendUSN(long usn)
        {
            if (null == _onlineFriendUSN_List)
                return;

            if (_onlineFriendUSN_List.Count <= 0)
                return;

            int index = _onlineFriendUSN_List.FindIndex(delegate (long _data) {
                return (_data == usn);
            });

            if (index < 0)
                return;

            // DELETE
            _onlineFriendUSN_List.Remove(usn);
        }

        /// <summary>
        /// Empties the list in place; a null list is left as it is.
        /// </summary>
        public void ClearOnlineFriendUSN()
        {
            if (null == _onlineFriendUSN_List)
                return;

            // CLEAR
            _onlineFriendUSN_List.Clear();
        }

        #endregion Online Friend

        #region 채팅 메시지
        /// <summary>
        /// Chat of type 0 is dropped when the chatting option is off. Each line also goes to the lobby's
        /// mini chat, and type 1 to the clan window while it exists.
        /// </summary>
        public void SetChattingMsg(int type, string id, string text, int level, long profileid)
        {
            // When the Option app cannot be found, no filtering is done and every chat type passes
            // through.
            if (Core.Singleton.Get<Apps.Option>() != null)
            {
                if (!Core.Singleton.Get<Apps.Option>().Chatting)
                {
                    if (type == 0)
                        return;
                }
            }
            // Opening and then closing the chat popup gives `PopChat.instance` a value before it
            // is used just below. This relies on `PopUpClick` setting the instance before it
            // returns.
            if (PopChat.instance == null)
            {
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Chat);
                PopChat.instance.ClosePopUp();
            }
            PopChat.instance.SetChattingMsg(type, id, text, level, profileid);
            // The int type is cast to `EChatType`, and the mini chat is looked up in the scene for
            // every message.
            FindObjectOfType<MiniChatting>().AddSimpleChatData((EChatType)type, id, text);
            if (MainClan.instance != null && type == 1)
            {
                MainClan.instance.OnRecv_Chat(id, text);
            }
        }

        #endregion

        #region 아이템 분해
        /// <summary>
        /// Public entry that waits for the private request; no result is returned to the caller.
        /// </summary>
        public IEnumerator GetWeaponDissassembleInfo(long isn, string itemcode)
        {
            yield return (StartCoroutine(_GetWeaponDissassembleInfo(isn, itemcode)));
        }
    
        /// <summary>
        /// The server result is only logged; callers learn nothing of success or failure.
        /// </summary>
        private IEnumerator _GetWeaponDissassembleInfo(long isn, string itemcode)
        {
            User.User user = Core.Singleton.Get<GameRegistry>().User;

            // protocol call
            yield return StartCoroutine(_protocol.GetWeaponDissassemble(user.USN, isn, itemcode, delegate (bool bSuccess)
                {
                if (!bSuccess)
                    Debug.LogError("_GetWeaponDissassembleInfo() Error.");
                }));
        }
        #endregion
        /// <summary>
        /// `isSuccess` starts false, so `onComplete` reports failure unless the callback reports
        /// success.
        /// </summary>
        public IEnumerator Load_Event_Mission(OnWebNetworkComplete onComplete)
        {
            bool isSuccess = false;
            yield return StartCoroutine(_protocol.Load_Event_Mission(Core.Singleton.Get<GameRegistry>().User.USN, delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (!bSuccess)
                    Debug.LogError("Load_Event_Mission() Error.");
            }));
            onComplete(isSuccess);
        }

        /// <summary>
        /// Before claiming the reward, saves progress to the next mission of the same event if one
        /// exists, then claims the reward, then reloads event missions. Example: `mission_no` 3
        /// looks for a slot with `iMissionNum` 4, and if one is found saves (`event_no`, 4, clear
        /// value 0). `isSuccess` starts true, so when there is no event mission data or no next
        /// mission, the flow goes straight to the reward.
        /// </summary>
        public IEnumerator Reward_Event_Mission(int event_no, int mission_no, OnWebNetworkComplete onComplete)
        {
            bool isSuccess = true;

            if (MissionManager.eventMission != null)
            {
                EventMissionMng mission = MissionManager.eventMission;

                int nextmission = mission_no + 1;
                int find = mission.eventInfo[event_no].FindIndex(delegate (stEvtQuestSlot _info)
                {
                    return _info.factoryitem.iMissionNum == nextmission;
                });

                if (find >= 0)
                {
                    yield return StartCoroutine(_protocol.Save_Event_Mission(Core.Singleton.Get<GameRegistry>().User.USN, event_no, nextmission, 0, delegate (bool bSuccess)
                    {
                        isSuccess = bSuccess;
                        if (!bSuccess)
                            Debug.LogError("Reward_Event_Mission() Error.");
                    }));
                }
            }

            // A failed save stops the flow before the reward is requested.
            if (!isSuccess)
            {
                onComplete(isSuccess);
                yield break;
            }

            yield return StartCoroutine(_protocol.Reward_Event_Mission(Core.Singleton.Get<GameRegistry>().User.USN, event_no, mission_no, delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (!bSuccess)
                    Debug.LogError("Reward_Event_Mission() Error.");
            }));

            if (!isSuccess)
            {
                onComplete(isSuccess);
                yield break;
            }

            // The reload's result is only logged; `onComplete` below reflects the reward request.
            yield return StartCoroutine(_protocol.Load_Event_Mission(Core.Singleton.Get<GameRegistry>().User.USN, delegate (bool bSuccess)
            {
                if (!bSuccess)
                    Debug.LogError("Reward_Event_Mission() Error.");
            }));

            onComplete(isSuccess);
        }

        /// <summary>
        /// Reports the server result directly; `isSuccess` stays false unless the callback
        /// succeeds.
        /// </summary>
        public IEnumerator Free_Get_Item(OnWebNetworkComplete onComplete)
        {
            bool isSuccess = false;

            yield return StartCoroutine(_protocol.Free_Get_Item(Core.Singleton.Get<GameRegistry>().User.USN, delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (!bSuccess)
                    Debug.LogError("Free_Get_Item() Error.");
            }));

            onComplete(isSuccess);
        }
        /// <summary>
        /// Forwards the given clear value unchanged and reports the server result.
        /// </summary>
        public IEnumerator Save_Event_Mission(int event_no, int mission_no, int clear_value, OnWebNetworkComplete onComplete)
        {
            bool isSuccess = false;
            yield return StartCoroutine(_protocol.Save_Event_Mission(Core.Singleton.Get<GameRegistry>().User.USN, event_no, mission_no, clear_value, delegate (bool bSuccess)
            {
                if (!bSuccess)
                    Debug.LogError("Save_Event_Mission() Error.");
                isSuccess = bSuccess;
            }));
            onComplete(isSuccess);
        }
        /// <summary>
        /// The item inventory is cleared and refetched whatever the reward outcome. Because
        /// `isSuccess` is overwritten by the inventory fetch, the reported result is that fetch's
        /// result. Example: the reward fails and the refetch succeeds, so `onComplete(true)`.
        /// </summary>
        public IEnumerator Reward_DateItem(OnWebNetworkComplete onComplete)
        {
            bool isSuccess = false;
            yield return StartCoroutine(_protocol.Reward_DateItem(Core.Singleton.Get<GameRegistry>().User.USN, delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (!bSuccess)
                    Debug.LogError("Reward_DateItem() Error.");
            }));
            Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_ItemInven);
            yield return StartCoroutine(_protocol.GetInvenInfo(Core.Singleton.Get<GameRegistry>().User.USN, delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
                if (!bSuccess)
                    Debug.LogError("Reward_DateItem() - GetInvenInfo  Error.");
            }));
            onComplete(isSuccess);
        }
        /// <summary>
        /// Loads attendance-continue info for one event and passes the server result to
        /// `onComplete`.
        /// </summary>
        public IEnumerator GetAttendanceContinueInfo(int event_no, OnWebNetworkComplete onComplete)
        {
            bool isSuccess = false;
            yield return StartCoroutine(_protocol.GetAttendanceContinueInfo(Core.Singleton.Get<GameRegistry>().User.USN, event_no, delegate (bool bSuccess)
            {
                if (!bSuccess)
                {
                    Debug.LogError("Load_Stretch_Appearance() Error.");
                }
                isSuccess = bSuccess;
            }));
            onComplete(isSuccess);
        }
        
        /// <summary>
        /// Takes the event, level and count as arguments instead of fields, and reports through a
        /// callback instead of only logging.
        /// </summary>
        public IEnumerator GetAttendanceContinueReward(int event_no, int user_level, int attendence_count, OnWebNetworkComplete onComplete)
        {
            bool isSuccess = false;
            yield return StartCoroutine(_protocol.GetAttendanceContinueReward(Core.Singleton.Get<GameRegistry>().User.USN, event_no, user_level, attendence_count, delegate (bool bSuccess)
            {
                if (!bSuccess)
                {
                    Debug.LogError("Reward_Stretch_Attendence() Error.");
                }
                isSuccess = bSuccess;
            }));
            onComplete(isSuccess);
        }

        /// <summary>
        /// The only request here that sends no user USN.
        /// </summary>
        public IEnumerator Load_Popup_ShopItems(OnWebNetworkComplete onComplete)
        {
            bool isSuccess = false;
            yield return StartCoroutine(_protocol.Load_Popup_ShopItems(delegate (bool bSuccess)
            {
                if (!bSuccess)
                {
                    Debug.LogError("Load_Popup_ShopItems() Error.");
                }
                isSuccess = bSuccess;
            }));
            onComplete(isSuccess);
        }

        /// <summary>
        /// Public wrapper that waits for the equipment fetch and relays its result.
        /// </summary>
        public IEnumerator GetEquipInfo(OnWebNetworkComplete onComplete)
        {
            yield return StartCoroutine(_GetEquipInfo(onComplete));
        }
        private IEnumerator _GetEquipInfo(OnWebNetworkComplete onComplete)
        {
            User.User user = Core.Singleton.Get<GameRegistry>().User;
            bool isSuccess = false;

            // protocol call
            yield return StartCoroutine(_protocol.GetEquipInfo(user.USN, delegate (bool bSuccess)
                {
                if (!bSuccess)
                    Debug.LogError("_GetEquipInfo() Error.");
                isSuccess = bSuccess;
                }));
            onComplete(isSuccess);
        }

        /// <summary>
        /// Picks one recommended guest nickname into `reg.guestNick`. A guest who is already a
        /// friend is dropped. A remaining guest is kept without any request, reporting true.
        /// Otherwise, fetches recommendations for the user's level computed from EXP, removes the
        /// previous guest so it is not chosen again, and takes the best-sorted candidate.
        /// </summary>
        public IEnumerator GetGuestUser(OnWebNetworkComplete onComplete)
        {
            User.User user = Core.Singleton.Get<GameRegistry>().User;
            GameRegistry reg = Core.Singleton.Get<GameRegistry>();
            int userlevel = Core.Presenter.Get<SFManager>().GetLevelFromExp(EExpType.User, (int)user.UserEXP);
            bool isSuccess = true;
            int isFriend = -1;
            // Compares nicknames with culture-sensitive `CompareTo`; a result of 0 means the guest
            // is already among all friends.
            isFriend = user.friendData[FriendTab.AllFriendList].FindIndex(delegate (stFriendInfo _info)
            {
                return _info.nick.CompareTo(reg.guestNick) == 0;
            });
            if (isFriend >= 0)
            {
                Core.Singleton.Get<GameRegistry>().guestNick = string.Empty;
            }

            if (!string.IsNullOrEmpty(reg.guestNick))
            {
                onComplete(true);
                yield break;
            }
            // Even if this request fails, selection goes on with whatever the LikeFriend list now
            // holds; the failure only reaches `onComplete` at the end.
            yield return StartCoroutine(_protocol.Get_RecommandList(user.USN, userlevel, delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
            }));
            // Removes only the first entry matching the previous guest, then stops.
            for (int i = 0; i < user.friendData[FriendTab.LikeFriend].Count; i++)
            {
                if (user.friendData[FriendTab.LikeFriend][i].nick.CompareTo(reg.prevGuestNick) == 0)
                {
                    reg.prevGuestNick = string.Empty;
                    user.friendData[FriendTab.LikeFriend].RemoveAt(i);
                    break;
                }
            }
            // With no candidates left, reports false and leaves `guestNick` empty.
            if (user.friendData[FriendTab.LikeFriend].Count <= 0)
            {
                onComplete(false);
                yield break;
            }
            // After sorting, the first entry is the preferred candidate under
            // `_HireFriendSorting`: one that is not on a timer and has the highest fire point.
            user.friendData[FriendTab.LikeFriend].Sort(_HireFriendSorting);
            reg.guestNick = user.friendData[FriendTab.LikeFriend][0].nick;
            onComplete(isSuccess);

        }


        /// <summary>
        /// Loads the normal friend list once, until `isInitFriend` is set, then rebuilds `hireList`
        /// from all friends plus the guest, if one is chosen. Once the friend list is available,
        /// `onComplete` always receives true; the guest lookup's result is stored but not reported.
        /// </summary>
        public IEnumerator GetHireList(OnWebNetworkComplete onComplete)
        {
            bool isSuccess = true;
            if (!isInitFriend)
            {
                yield return StartCoroutine(_protocol.GetFriendList(Core.Singleton.Get<GameRegistry>().User.USN, FriendTab.Normal, delegate (bool bSuccess)
                {
                    isSuccess = bSuccess;
                    if (isSuccess)
                        isInitFriend = true;
                }));
            }
            if (!isSuccess)
            {
                onComplete(false);
                yield break;
            }
            User.User user = Core.Singleton.Get<GameRegistry>().User;
            GameRegistry reg = Core.Singleton.Get<GameRegistry>();
            // Cleared before refilling, so repeated calls do not pile up entries.
            reg.hireList.Clear();

            for (int i = 0; i < user.friendData[FriendTab.AllFriendList].Count; i++)
            {
                reg.hireList.Add(user.friendData[FriendTab.AllFriendList][i]);
            }
            yield return StartCoroutine(GetGuestUser(delegate (bool bSuccess)
            {
                isSuccess = bSuccess;
            }));
            if (!string.IsNullOrEmpty(Core.Singleton.Get<GameRegistry>().guestNick))
            {
                string findstr = Core.Singleton.Get<GameRegistry>().guestNick;
                for (int i = 0; i < user.friendData[FriendTab.LikeFriend].Count; i++)
                {
                    // Substring match on the nickname; only the first matching LikeFriend entry is
                    // added.
                    if (user.friendData[FriendTab.LikeFriend][i].nick.Contains(findstr))
                    {
                        reg.hireList.Add(user.friendData[FriendTab.LikeFriend][i]);
                        break;
                    }
                }
            }
            Core.Singleton.Get<GameRegistry>().SelectHireFriendState(eFriendHireState.None);
            reg.hireList.Sort(_HireFriendSorting);
            onComplete(true);
        }

        /// <summary>
        /// Orders the hire list. Entries with the same usn compare equal. When both are on a timer,
        /// the earlier `hire_datetime` comes first, then the higher fire point, then the higher
        /// defence point. A timer entry always sorts after a non-timer one. Two non-timer entries
        /// sort by higher fire point, then higher defence point. Example: fire 100 vs fire 80, both
        /// non-timer, gives `80.CompareTo(100)` = -1, so the 100 comes first.
        /// </summary>
        private int _HireFriendSorting(stFriendInfo a, stFriendInfo b)
        {
            if (a.usn == b.usn)
            {
                return 0;
            }
            int ret = 0;
            if (a.hireState == eFriendHireState.Timer && b.hireState == eFriendHireState.Timer)
            {
                ret = a.hire_datetime.CompareTo(b.hire_datetime);
                if (ret == 0)
                {
                    ret = b.fire_point.CompareTo(a.fire_point);
                    if (ret == 0)
                    {
                        return b.defence_point.CompareTo(a.defence_point);
                    }
                }
                return ret;
            }
            if (a.hireState == eFriendHireState.Timer)
                return 1;
            else if (b.hireState == eFriendHireState.Timer)
                return -1;
            else
            {
                ret = b.fire_point.CompareTo(a.fire_point);
                if (ret == 0)
                {
                    return b.defence_point.CompareTo(a.defence_point);
                }
                return ret;
            }
        }
        /// <summary>
        /// Takes a mercenary from a mail item, then refreshes characters, weapons, items and
        /// equipment in that order. It stops with false if the mail, character or weapon step
        /// fails. The item and equipment refreshes do not affect the reported result.
        /// </summary>
        public IEnumerator RequestMercenaryByPost(long mail_box_seq, OnWebNetworkComplete onComplete)
        {
            bool isSuccess = false;

            NewItemInfo data = null;

            yield return (StartCoroutine(_protocol.GetMailResult(Core.Singleton.Get<GameRegistry>().User.USN, mail_box_seq, delegate (bool bSuccess)
            {
                if (!bSuccess)
                    Debug.LogError("RequestMercenaryByPost() - GetMailResult() Error.");
                isSuccess = bSuccess;
                // Read inside the callback, once the mail response has been handled, taking the
                // gacha entry at index 0.
                data = Core.Presenter.Get<SFManager>().GetGachaItemInfo(0);
            })));

            if (!isSuccess || data == null)
            {
                onComplete(false);
                yield break;
            }
            // Fills the item data from WebProcessor's last received result; it is done right after
            // the mail call and before any further request is made.
            data.SetData(Core.Presenter.Get<WebProcessor>().RecvInfo.result);

            yield return StartCoroutine(_protocol.GetCharacterInfo(Core.Singleton.Get<GameRegistry>().User.USN, delegate (bool bSuccess)
            {
                if (!bSuccess)
                    Debug.LogError("RequestMercenaryByPost() - GetCharacterInfo() Error.");
                isSuccess = bSuccess;
            }));
            // The weapon inventory is emptied just before `GetWeaponInfo` refills it, so a failed
            // refill leaves it empty.
            Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_WeaponInven);

            yield return StartCoroutine(_protocol.GetWeaponInfo(Core.Singleton.Get<GameRegistry>().User.USN, delegate (bool bSuccess)
            {
                if (!bSuccess)
                    Debug.LogError("RequestMercenaryByPost() - GetWeaponInfo() Error.");
                // Both the character and the weapon fetch must succeed for the flow to continue.
                isSuccess = isSuccess && bSuccess;
            }));

            if (!isSuccess)
            {
                onComplete(false);
                yield break;
            }

            Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_ItemInven);
            yield return (StartCoroutine(_protocol.GetInvenInfo(Core.Singleton.Get<GameRegistry>().User.USN, delegate (bool bSuccess)
            {
                if (!bSuccess)
                    Debug.LogError("RequestMercenaryByPost() - GetInvenInfo() Error.");
            })));

            yield return (StartCoroutine(GetEquipInfo(delegate (bool bSuccess)
            {
            })));

            if (!isSuccess)
            {
                onComplete(false);
                yield break;
            }

            onComplete(true);
        }

        /// <summary>
        /// Buys `iBuyItemCnt` of item `iBuyItemId`, then refreshes characters, weapons, items, user
        /// info and equipment in that order. It stops with false when the purchase, the character
        /// or weapon fetch, or the user info fetch fails. The item and equipment refresh results do
        /// not change the outcome.
        /// </summary>
        public IEnumerator RequestBuyMercenary(OnWebNetworkComplete onComplete)
        {
            bool isSuccess = false;
            NewItemInfo data = null;

            yield return (StartCoroutine(_protocol.GetBuyItemInfo(Core.Singleton.Get<GameRegistry>().User.USN, iBuyItemId, iBuyItemCnt, delegate (bool bSuccess, NewItemInfo itemInfo)
            {
                if (!bSuccess)
                    Debug.LogError("RequestBuyMercenary() - GetBuyItemInfo() Error.");
                isSuccess = bSuccess;
                // The item data comes from the callback argument rather than a lookup, and is
                // filled from WebProcessor's last result below.
                data = itemInfo;
            })));

            if (!isSuccess || data == null)
            {
                onComplete(false);
                yield break;
            }
            data.SetData(Core.Presenter.Get<WebProcessor>().RecvInfo.result);

            yield return StartCoroutine(_protocol.GetCharacterInfo(Core.Singleton.Get<GameRegistry>().User.USN, delegate (bool bSuccess)
            {
                if (!bSuccess)
                    Debug.LogError("RequestBuyMercenary() - GetCharacterInfo() Error.");
                isSuccess = bSuccess;
            }));
            Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_WeaponInven);

            yield return StartCoroutine(_protocol.GetWeaponInfo(Core.Singleton.Get<GameRegistry>().User.USN, delegate (bool bSuccess)
            {
                if (!bSuccess)
                    Debug.LogError("RequestBuyMercenary() - GetWeaponInfo() Error.");
                isSuccess = isSuccess && bSuccess;
            }));

            if (!isSuccess)
            {
                onComplete(false);
                yield break;
            }

            Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_ItemInven);
            yield return (StartCoroutine(_protocol.GetInvenInfo(Core.Singleton.Get<GameRegistry>().User.USN, delegate (bool bSuccess)
            {
                if (!bSuccess)
                    Debug.LogError("RequestBuyMercenary() - GetInvenInfo() Error.");
            })));

            yield return (StartCoroutine(_protocol.GetUserInfo(Core.Singleton.Get<GameRegistry>().User.USN, delegate (bool bSuccess)
            {
                if (!bSuccess)
                    Debug.LogError("RequestBuyMercenary() - GetUserInfo() Error.");
                // Overwrites the earlier result, so this step alone decides whether the flow goes
                // on to the equipment fetch.
                isSuccess = bSuccess;
            })));

            if (!isSuccess)
            {
                onComplete(false);
                yield break;
            }

            yield return (StartCoroutine(GetEquipInfo(delegate (bool bSuccess)
            {
            })));

            if (!isSuccess)
            {
                onComplete(false);
                yield break;
            }

            onComplete(true);
        }

        /// <summary>
        /// Public entry that waits for the skin save and relays its result.
        /// </summary>
        public IEnumerator SaveSkinEuqip(long skin_isn, OnWebNetworkComplete onComplete)
        {
            yield return StartCoroutine(_SaveSkinEuqip(skin_isn, onComplete));
        }

        /// <summary>
        /// Sends the chosen skin isn and reports the server result; no local data is refreshed
        /// here.
        /// </summary>
        private IEnumerator _SaveSkinEuqip(long skin_isn, OnWebNetworkComplete onComplete)
        {
            User.User user = Core.Singleton.Get<GameRegistry>().User;
            bool isSuccess = false;

            // protocol call
            yield return StartCoroutine(_protocol.SaveSkin(user.USN, skin_isn, delegate (bool bSuccess)
            {
                if (!bSuccess)
                {
                    Debug.LogError("_SaveSkinEuqip() Error.");
                }
                isSuccess = bSuccess;
            }));
            onComplete(isSuccess);
        }
    }
