/*
 * Coroutines that send requests to the game server for a friend's characters, weapons, cartridges
 * and equipment, for cartridge upgrade and evolution, and for event missions and item rewards,
 * then store what comes back in GameRegistry, the User or SFManager. Each public method starts a
 * private coroutine, captures its bool through a lambda and passes that bool to onComplete. Each
 * private coroutine clears the error code and builds a string list that starts with the protocol
 * number and the usn. It then runs _processor.ReadyRequest followed by _processor.Request, and
 * reads reply rows by index from _processor.RecvInfo.result. Both stages report failure through
 * SetErrorCode and errorCode, which all of these coroutines share.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Interfaces;
using Assets.Scripts.User;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class WebProtocols : Presenter, IInitializer
{
    /// <summary>
    /// Fetches character inventory rows for usn and stores each row on a friend lobby player, keyed
    /// by that row's isn value.
    /// </summary>
    private IEnumerator _GetFriendCharacterInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        // Resets the shared error state before anything is sent, so an error left by an earlier
        // call is not read after this one.
        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        // The protocol number goes first and the usn second. The weapon, cartridge and equip
        // fetches below use the same two-entry layout.
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_CHARACTERINFO));
        paramList.Add(Convert.ToString(usn));
        // The lambda copies ReadyRequest's result into isSuccess. That value is read only after
        // the yield returns, so the check below sees this stage's outcome.
        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_CHARACTERINFO, paramList, 
            (bSuccess) => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            // SetErrorCode fills errorCode, which decides whether the log names a network failure
            // or prints the server's logicErrorCode.
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_GetFriendCharacterInfo() - Can't use network");
            }
            else
            {
                Debug.LogError("_GetFriendCharacterInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            // A failure at this stage returns at once, so neither Request nor EndRequest runs on
            // this path. Every method below exits the same way.
            onComplete(false);
            yield break;
        }

        // Performs the request readied above and overwrites isSuccess with its outcome.
        yield return StartCoroutine(_processor.Request(3, (bSuccess) => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_GetFriendCharacterInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            // One pass per result row. An empty result leaves every friend lobby player untouched
            // and still reports success.
            for (int n = 0; n < _processor.RecvInfo.result.GetIndexLength(); ++n)
            {
                LobbyPlayer lobbyPlayer = null;
                long iIsn = _processor.RecvInfo.result.GetValue<long>("isn", n);
                // An existing player for this isn is reused, otherwise one is created. If an isn
                // appears in two rows, the same player is updated twice and the later row is
                // applied last.
                lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetFriendLobbyPlayer(iIsn);
                if (lobbyPlayer == null)
                {
                    lobbyPlayer = Core.Singleton.Get<GameRegistry>().NewFriendLobbyPlayer(iIsn);
                }
                lobbyPlayer.SetCharacterInvenData(_processor.RecvInfo.result, n);
            }
        }

        // Reached after both success and failure of Request, so the processor is released before
        // the caller is told either way.
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    /// <summary>
    /// Runs the private fetch to completion and then forwards its bool. Every public method below
    /// has the same shape unless noted.
    /// </summary>
    public IEnumerator GetFriendWeaponInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_GetFriendWeaponInfo(usn, (bSuccess) => { isSuccess = bSuccess; }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Fetches weapon rows for usn and passes each one to GameRegistry.FriendUser. Nothing is kept
    /// per isn, so all rows go to that one user object.
    /// </summary>
    private IEnumerator _GetFriendWeaponInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_WEAPONINFO));
        paramList.Add(Convert.ToString(usn));
        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_WEAPONINFO, paramList, (bSuccess) => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_GetFriendWeaponInfo() - Can't use network");
            }
            else
            {
                Debug.LogError("_GetFriendWeaponInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => { isSuccess = bSuccess; }));
        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_GetFriendWeaponInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            Debug.Log("무기 조회 성공");
            for (int n = 0; n < _processor.RecvInfo.result.GetIndexLength(); ++n)
            {
                // The whole result goes in with the row index n, so SetWeaponInvenData reads that
                // row's fields itself.
                Core.Singleton.Get<GameRegistry>().FriendUser.SetWeaponInvenData(_processor.RecvInfo.result, n);
            }

        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    /// <summary>
    /// Wrapper for the cartridge fetch. It adds no work before or after the call.
    /// </summary>
    public IEnumerator GetFriendCartridgeInfo(long usn, WebProtocols.OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_GetFriendCartridgeInfo(usn, (bSuccess) => { isSuccess = bSuccess; }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// The same two-stage request as the weapon fetch, but for cartridges. Its log lines use the
    /// name _GetCartridgeInfo.
    /// </summary>
    private IEnumerator _GetFriendCartridgeInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_SEARCH_CARTRIDGE));
        paramList.Add(Convert.ToString(usn));
        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_SEARCH_CARTRIDGE, paramList, (bSuccess) => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_GetCartridgeInfo() - Can't use network");
            }
            else
            {
                Debug.LogError("_GetCartridgeInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => { isSuccess = bSuccess; }));
        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_GetCartridgeInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            Debug.Log("카트리지 정보 조회 성공");
            for (int n = 0; n < _processor.RecvInfo.result.GetIndexLength(); ++n)
            {
                // Each row is handed to FriendUser in reply order. An empty reply adds nothing.
                Core.Singleton.Get<GameRegistry>().FriendUser.SetCartridgeInvenData(_processor.RecvInfo.result, n);
            }
        }
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    /// <summary>
    /// Wrapper for the equipment fetch. The rebuilding of the friend lobby players happens inside
    /// the private coroutine.
    /// </summary>
    public IEnumerator GetFriendEquipInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        yield return StartCoroutine(_GetFriendEquipInfo(usn, (bSuccess) => { isSuccess = bSuccess; }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Fetches the friend's equipment and rebuilds the friend lobby players by slot: one master row
    /// and up to two mercenary rows.
    /// </summary>
    private IEnumerator _GetFriendEquipInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(((int)eProtocol.PROTOCOL_EQUIPINFO).ToString());
        paramList.Add(usn.ToString());
        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_EQUIPINFO, paramList, (bSuccess) => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("GetFriendEquipInfo() - Can't use network");
            }
            else
            {
                Debug.LogError("GetFriendEquipInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("GetFriendEquipInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            // Every friend lobby player is dropped before slots are filled. A slot missing from
            // this reply therefore stays empty instead of keeping a player from an earlier fetch.
            Core.Singleton.Get<GameRegistry>().ClearFriendLobbyPlayers();

            Assets.Scripts.User.User registerUser = Core.Singleton.Get<GameRegistry>().FriendUser;

            for (int n = 0; n < _processor.RecvInfo.result.GetIndexLength(); ++n)
            {
                WebProcessor.JSResult recvClass = _processor.RecvInfo.result;

                // Rows whose c_isn is 0 are skipped entirely, whatever their other fields hold.
                long iIsn = recvClass.GetValue<long>("c_isn", n);

                if (iIsn != 0)
                {
                    // helper_f equal to 'N' marks the master row. Any other character is treated
                    // as a mercenary row and placed by slot_no.
                    if(recvClass.GetValue<char>("helper_f", n) == 'N')
                    {
                        // The master slot uses FriendUser.lSelectedCharacterISN, not the row's
                        // c_isn. That same value is stored as EmployFriend_isn below.
                        iIsn = Core.Singleton.Get<GameRegistry>().FriendUser.lSelectedCharacterISN;
                        Core.Singleton.Get<GameRegistry>().SetFriendLobbyPlayer(UserSlotType.Master, iIsn);
                        // The player is fetched again and checked for null before equipment is
                        // applied, so a slot left empty by SetFriendLobbyPlayer is skipped.
                        if (Core.Singleton.Get<GameRegistry>().GetFriendLobbyPlayer(UserSlotType.Master) != null)
                        {
                            Core.Singleton.Get<GameRegistry>().GetFriendLobbyPlayer(UserSlotType.Master).SetEquipData(registerUser, _processor.RecvInfo.result, n);
                        }

                        //2019.07.23 친구 도우미 무기 고용 한방에 코드 추가
                        Core.Singleton.Get<GameRegistry>().EmployFriendEquipWeaponISN[0] = recvClass.GetValue<long>("a_isn", n);
                        // Both weapon ISNs are read from the master row n, wherever it appears
                        // in the result.
                        Core.Singleton.Get<GameRegistry>().EmployFriendEquipWeaponISN[1] = recvClass.GetValue<long>("b_isn", n);
                        // This holds the selected-character ISN taken from FriendUser, not c_isn.
                        Core.Singleton.Get<GameRegistry>().EmployFriend_isn = iIsn;
                    }
                    else
                    {
                        // Example: slot_no 1 fills Mercenary1 and slot_no 2 fills Mercenary2. Any
                        // other number, such as 0 or 3, skips the row through continue.
                        int slotNum = recvClass.GetValue<int>("slot_no", n);
                        UserSlotType slot;

                        if(slotNum == 1)
                        {
                            slot = UserSlotType.Mercenary1;
                        }
                        else if(slotNum == 2)
                        {
                            slot = UserSlotType.Mercenary2;
                        }
                        else
                        {
                            continue;
                        }

                        // A mercenary row uses its own c_isn, unlike the master row.
                        Core.Singleton.Get<GameRegistry>().SetFriendLobbyPlayer(slot, iIsn);
                        if(Core.Singleton.Get<GameRegistry>().GetFriendLobbyPlayer(slot) != null)
                        {
                            // registerUser is passed along with the row, so the equipment data is
                            // read against FriendUser.
                            Core.Singleton.Get<GameRegistry>().GetFriendLobbyPlayer(slot).SetEquipData(registerUser, _processor.RecvInfo.result, n);
                        }
                    }
                }
            }
        }

        // Runs whether or not Request succeeded, once the slots have been processed.
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    /// <summary>
    /// Wrapper for the cartridge upgrade. All eight values are passed through unchanged.
    /// </summary>
    public IEnumerator CartridgeUpgrade(long usn, long isn, string itemcode, long use_isn1, long use_isn2, long use_isn3, long use_isn4, long use_isn5, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_CartridgeUpgrade(usn, isn, itemcode, use_isn1, use_isn2, use_isn3, use_isn4, use_isn5, (bSuccess) => { isSuccess = bSuccess; }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Sends a cartridge upgrade for item isn. On success it only writes a log line and changes no
    /// local data.
    /// </summary>
    private IEnumerator _CartridgeUpgrade(long usn, long isn, string itemcode, long use_isn1, long use_isn2, long use_isn3, long use_isn4, long use_isn5, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        // Entries are added in the order protocol, usn, isn, itemcode, then use_isn1 to use_isn5,
        // nine entries in all.
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_CARTRIDGE_UPGRADE));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(isn));
        paramList.Add(itemcode);
        paramList.Add(Convert.ToString(use_isn1));
        paramList.Add(Convert.ToString(use_isn2));
        paramList.Add(Convert.ToString(use_isn3));
        paramList.Add(Convert.ToString(use_isn4));
        paramList.Add(Convert.ToString(use_isn5));
        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_CARTRIDGE_UPGRADE, paramList, (bSuccess) => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_CartridgeUpgrade() - Can't use network");
            }
            else
            {
                Debug.LogError("_CartridgeUpgrade() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => { isSuccess = bSuccess; }));
        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_CartridgeUpgrade - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            Debug.Log("_CartridgeUpgrade 성공!");
        }
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    /// <summary>
    /// Wrapper for cartridge evolution. It adds no work before or after the call.
    /// </summary>
    public IEnumerator CartridgeEvolution(long usn, long isn, string itemcode, long use_isn1, long use_isn2, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_CartridgeEvolution(usn, isn, itemcode, use_isn1, use_isn2, (bSuccess) => { isSuccess = bSuccess; }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Evolution request carrying two use_isn values, seven list entries in all. On success the
    /// reply rows replace the return data held by SFManager.
    /// </summary>
    private IEnumerator _CartridgeEvolution(long usn, long isn, string itemcode, long use_isn1, long use_isn2, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_CARTRIDGE_EVOLUTION));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(isn));
        paramList.Add(itemcode);
        paramList.Add(Convert.ToString(use_isn1));
        paramList.Add(Convert.ToString(use_isn2));
        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_CARTRIDGE_EVOLUTION, paramList, (bSuccess) => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_CartridgeEvolution() - Can't use network");
            }
            else
            {
                Debug.LogError("_CartridgeEvolution() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => { isSuccess = bSuccess; }));
        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_CartridgeEvolution - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            Debug.Log("_CartridgeEvolution 성공!");
            SFManager sfManager = Core.Presenter.Get<SFManager>();
            // The list is cleared first so SFManager holds only this evolution's rows. An empty
            // reply leaves it empty.
            sfManager.ClearCartridgeReturnDataInfo();

            for (int n = 0; n < _processor.RecvInfo.result.GetIndexLength(); ++n)
            {
                // A new CartridgeReturnData per row, so every stored entry is a separate object.
                CartridgeReturnData returnData = new CartridgeReturnData();
                returnData.SetData(_processor.RecvInfo.result, n);
                sfManager.SetClearCartridgeReturnDataInfo(returnData);
            }
            
        }
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    /// <summary>
    /// Loads event missions and then rebuilds the mission state when MissionManager.eventMission
    /// exists.
    /// </summary>
    public IEnumerator Load_Event_Mission(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_Load_Event_Mission(usn, (bSuccess) => { isSuccess = bSuccess; }));

        // SettingEventMission runs even if the fetch failed. In that case the User's EventMission
        // list has already been cleared and is empty.
        if (MissionManager.eventMission != null)
        {
            MissionManager.eventMission.SettingEventMission();
        }

        onComplete(isSuccess);
    }

    private IEnumerator _Load_Event_Mission(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_LOAD_EVENT_MISSION));
        paramList.Add(Convert.ToString(usn));

        Assets.Scripts.User.User registerUser = Core.Singleton.Get<GameRegistry>().User;
        // Cleared before ReadyRequest, so a failure at either stage leaves the list empty rather
        // than holding old entries.
        registerUser.EventMission.Clear();

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_LOAD_EVENT_MISSION, paramList, (bSuccess) => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_Read_Event_Mission() - Can't use network");
            }
            else
            {
                Debug.LogError("_Read_Event_Mission() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => { isSuccess = bSuccess; }));
        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_Read_Event_Mission - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            // Each row becomes a new stEventMissionInfo, appended in reply order.
            for (int n = 0; n < _processor.RecvInfo.result.GetIndexLength(); ++n)
            {
                stEventMissionInfo missionInfo = new stEventMissionInfo();
                missionInfo.SetData(_processor.RecvInfo.result, n);
                registerUser.EventMission.Add(missionInfo);
            }
        }
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    /// <summary>
    /// Wrapper for claiming an event mission reward. event_no and mission_no are passed through
    /// unchanged.
    /// </summary>
    public IEnumerator Reward_Event_Mission(long usn, int event_no, int mission_no, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_Reward_Event_Mission(usn, event_no, mission_no, (bSuccess) => { isSuccess = bSuccess; }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Claims a mission reward. On success it sets give_item_f on the local entries without
    /// reloading the list from the server.
    /// </summary>
    private IEnumerator _Reward_Event_Mission(long usn, int event_no, int mission_no, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_REWARD_EVENT_MISSION));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(event_no));
        paramList.Add(Convert.ToString(mission_no));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_REWARD_EVENT_MISSION, paramList, (bSuccess) => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_Reward_Event_Mission() - Can't use network");
            }
            else
            {
                Debug.LogError("_Reward_Event_Mission() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => { isSuccess = bSuccess; }));
        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_Reward_Event_Mission - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        else
        {
            Assets.Scripts.User.User registerUser = Core.Singleton.Get<GameRegistry>().User;
            // count is read once, which holds because the loop neither adds nor removes entries.
            int count = registerUser.EventMission.Count;
            for (int i = 0; i < count; ++i)
            {
                // Every entry matching both numbers is marked, not only the first. Example: with
                // entries (3,1) and (3,2), a call with 3 and 2 marks only the second entry. If
                // nothing matches, the list is unchanged.
                if (registerUser.EventMission[i].event_no == event_no && registerUser.EventMission[i].mission_no == mission_no)
                {
                    registerUser.EventMission[i].give_item_f = true;
                }
            }
        }
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    /// <summary>
    /// Wrapper for the free item request.
    /// </summary>
    public IEnumerator Free_Get_Item(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_Free_Get_Item(usn, (bSuccess) => { isSuccess = bSuccess; }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Sends only the protocol number and usn, and updates no local data. The outcome reaches the
    /// caller through onComplete and errorCode alone.
    /// </summary>
    private IEnumerator _Free_Get_Item(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_FREE_GET_ITEM));
        paramList.Add(Convert.ToString(usn));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_FREE_GET_ITEM, paramList, (bSuccess) => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_Free_Get_Item() - Can't use network");
            }
            else
            {
                Debug.LogError("_Free_Get_Item() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => { isSuccess = bSuccess; }));
        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_Free_Get_Item - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    /// <summary>
    /// Saves mission progress, but only after CheckEventToProgress has checked and possibly changed
    /// clear_value.
    /// </summary>
    public IEnumerator Save_Event_Mission(long usn, int event_no, int mission_no, int clear_value, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        // A negative result ends the call with false before any request is sent. ClearErrorCode
        // does not run on that path, so errorCode keeps its earlier value.
        clear_value = MissionManager.eventMission.CheckEventToProgress(event_no, mission_no, clear_value);
        if (clear_value < 0)
        {
            onComplete(false);
            yield break;
        }
            
        // The adjusted clear_value is sent, not the value the caller passed in.
        yield return StartCoroutine(_Save_Event_Mission(usn, event_no, mission_no, clear_value, (bSuccess) => { isSuccess = bSuccess; }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Five entries: protocol, usn, event_no, mission_no and clear_value. No local mission data
    /// changes on success; the local state is handled through eventMission.
    /// </summary>
    private IEnumerator _Save_Event_Mission(long usn, int event_no, int mission_no, int clear_value, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_SAVE_EVENT_MISSION));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(event_no));
        paramList.Add(Convert.ToString(mission_no));
        paramList.Add(Convert.ToString(clear_value));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_SAVE_EVENT_MISSION, paramList, (bSuccess) => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_Save_Event_Mission() - Can't use network");
            }
            else
            {
                Debug.LogError("_Save_Event_Mission() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => { isSuccess = bSuccess; }));
        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_Save_Event_Mission - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    /// <summary>
    /// Wrapper for the date item reward request.
    /// </summary>
    public IEnumerator Reward_DateItem(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_Reward_DateItem(usn, (bSuccess) => { isSuccess = bSuccess; }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Sends only the protocol number and usn and updates no local state. Success is reported
    /// through onComplete alone.
    /// </summary>
    private IEnumerator _Reward_DateItem(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();
        paramList.Add(Convert.ToString((int)eProtocol.PROTOCOL_REWARD_DATEITEM));
        paramList.Add(Convert.ToString(usn));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_REWARD_DATEITEM, paramList, (bSuccess) => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
            {
                Debug.LogError("_Reward_DateItem() - Can't use network");
            }
            else
            {
                Debug.LogError("_Reward_DateItem() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
            }
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, (bSuccess) => { isSuccess = bSuccess; }));
        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_Reward_DateItem - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
        }
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    /// <summary>
    /// Passes event_no through to the attendance request and forwards its bool to onComplete once
    /// that coroutine finishes.
    /// </summary>
    public IEnumerator GetAttendanceContinueInfo(long usn, int event_no, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_GetAttendanceContinueInfo(usn, event_no, (bSuccess) => { isSuccess = bSuccess; }));

        onComplete(isSuccess);
    }
}
