/*
 * Sends equipment, skill, star count, nickname, item use and purchase requests to the game server
 * as coroutines, and writes the replies into GameRegistry and SFManager. Most private coroutines
 * follow one sequence on the shared _processor: clear the error code, build a string parameter
 * list that starts with a fixed number and the user's usn, call ReadyRequest with a protocol
 * value, then Request, then EndRequest, and report a bool to the callback. A failed ReadyRequest
 * returns at once, so Request and EndRequest are not reached. Each public wrapper starts its
 * private coroutine, keeps the reported result in a local, and calls its own callback only after
 * that coroutine has finished. MakeEquipInfo builds default equipment for the lobby players from
 * the user's weapon inventory.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Interfaces;
using Assets.Scripts.User;
using Assets.Scripts.Network;
using Assets.Scripts.Utility;
using System;
using System.Text;

public partial class WebProtocols : Presenter, IInitializer
{
    /// <summary>
    /// Sends one slot's equipment as positional strings: the leading number, usn, slot, both weapon
    /// codes with their isns, damage, armor, both cartridge codes and then their isns, the
    /// character isn, and the helper flag. Numbers go through Convert.ToString, so a zero isn is
    /// sent as "0" and is not left out.
    /// </summary>
    private IEnumerator _SaveEquipInfo(long usn, int slot, string itemcode_a, long isn_a, string itemcode_b, long isn_b, int damage, int armor, string cartridge_a, string cartridge_b, long cartridge_a_isn, long cartridge_b_isn, long main_character_isn, char helper_f, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        // Error state is reset before the request, and SetErrorCode is called below only when a
        // step fails.
        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Add(Convert.ToString(18));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(slot));

        // The entries carry no names, so reordering these Add calls changes which value lands in
        // which position of the request.
        paramList.Add(itemcode_a);
        paramList.Add(Convert.ToString(isn_a));
        paramList.Add(itemcode_b);
        paramList.Add(Convert.ToString(isn_b));

        paramList.Add(Convert.ToString(damage));
        paramList.Add(Convert.ToString(armor));
        paramList.Add(cartridge_a);
        paramList.Add(cartridge_b);
        paramList.Add(Convert.ToString(cartridge_a_isn));
        paramList.Add(Convert.ToString(cartridge_b_isn));
        paramList.Add(Convert.ToString(main_character_isn));

        // helper_f is a single char, so Convert.ToString turns 'N' into "N". MakeEquipInfo uses
        // 'N' for the master and 'Y' for the mercenary.
        paramList.Add(Convert.ToString(helper_f));

        // If preparing the request fails, the method reports false and stops inside the block
        // below, so Request and EndRequest are not reached on that path.
        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_SAVE_EQUIP, paramList, 
            (bSuccess) => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            // errorCode holds the value SetErrorCode has just filled. ERR_CANT_USE_NETWORK gets
            // its own log line, and any other code logs the processor's logicErrorCode.
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_SaveEquipInfo() - Can't use network");
            else
                Debug.LogError("_SaveEquipInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode);

            onComplete(false);
            yield break;
        }

        // Request runs only after a successful ReadyRequest. Its result overwrites isSuccess,
        // which then becomes the callback value.
        yield return StartCoroutine(_processor.Request(3, (bSuccess) => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_GetInvenInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode);
        }

        // EndRequest runs whether Request succeeded or failed, and always before the callback.
        _processor.EndRequest();

        onComplete(isSuccess);
    }

    #region MakeEquipInfo
    /// <summary>
    /// Builds initial equipment for each lobby player whose character item code has 'Z' or 'Y' as
    /// its second character, and saves it through SaveEquipInfo. For the master it also saves the
    /// skin and nine skill slots. Players with any other second character are skipped. Any failed
    /// save ends the coroutine early with false.
    /// </summary>
    public IEnumerator MakeEquipInfo(OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        var mgr = Core.Presenter.Get<SFManager>();
        var user = Core.Singleton.Get<GameRegistry>().User;

        var lPlayers = Core.Singleton.Get<GameRegistry>().GetAllLobbyPlayers();
        LobbyPlayer lPlayer = null;

        // Having fewer than three weapon entries only logs a warning. Setup continues with
        // whatever FindWeaponEquipInfo leaves in the three WeaponInven objects.
        if( user.WeaponInvenData.Count < 3 )
        {
            Debug.LogWarning("MakeEquipInfo() WeaponData Wrong");
        }

        // New WeaponInven objects are passed by ref so FindWeaponEquipInfo can fill or replace
        // them. Their itemcode and isn become the weapons saved below.
        WeaponInven master1 = new WeaponInven();
        WeaponInven master2 = new WeaponInven();

        WeaponInven mercenary1 = new WeaponInven();        

        mgr.FindWeaponEquipInfo(user.WeaponInvenData, ref master1, ref master2, ref mercenary1);


        foreach (var iter in lPlayers)
        {
            // The second character of the character item code picks the role: 'Z' is handled as
            // the master and 'Y' as the first mercenary. The player is registered in GameRegistry
            // under its slot type before any save runs.
            if (iter.Value.GetCharacterItemCode()[1] == 'Z') // Master
            {
                lPlayer = iter.Value;
                Core.Singleton.Get<GameRegistry>().SetLobbyPlayer(UserSlotType.Master, lPlayer.CharacterInvenData.isn);

                long[] eqIsn = new long[3];
                string[] eqCode = new string[2];
                char helper = 'N';

                // eqIsn holds the two weapon isns at indexes 0 and 1 and the character isn at
                // index 2. eqCode holds the matching weapon codes.
                eqIsn[2] = lPlayer.CharacterInvenData.isn;

                eqIsn[0] = master1.isn;
                eqIsn[1] = master2.isn;

                eqCode[0] = master1.itemcode;
                eqCode[1] = master2.itemcode;

                // The master is saved to slot 0 with helper flag 'N', both master weapons and no
                // cartridges. The result sets isSuccess, and a failure stops setup before the skin
                // save runs.
                yield return StartCoroutine(SaveEquipInfo((long)Core.Singleton.Get<GameRegistry>().User.USN, 0, eqCode[0], eqIsn[0], eqCode[1], eqIsn[1], 0, 0, String.Empty, String.Empty, 0, 0, eqIsn[2], helper,
                    (bSuccess) =>
                    {
                        isSuccess = bSuccess;
                    }));

                if (!isSuccess)
                {
                    Debug.LogError("MakeEquipInfo() Failed. - SaveEquipInfo() Check Error Code");
                    onComplete(false);
                    yield break;
                }

                // equipflag starts false, so a SaveSkinEuqip callback that never sets it counts as
                // a failure.
                bool equipflag = false;


                yield return StartCoroutine(Core.Presenter.Get<SFManager>().SaveSkinEuqip(lPlayer.CharacterInvenData.isn, (bSuccess) => {
                    equipflag = bSuccess;

            }));


                // A failed skin save reports false without logging here, unlike the equipment save
                // above.
                if (equipflag == false)
                {
                    onComplete(false);
                    yield break;
                }

                // Skill slots 1 to 9 each get the same two skill codes and an empty third code.
                // equipflag holds the result of each save in turn, and the loop stops at the first
                // failed save, which is then checked after the loop.
                for (int i = 1; i < 10; ++i)
                {

                    yield return StartCoroutine(Core.Presenter.Get<SFManager>().SaveSkillEquipInfo(i, "KZ200002", "KZ200001", string.Empty, (bSuccess) => {
                        equipflag = bSuccess;

                    }));

                    if (equipflag == false)
                        break;

                }
                // This check sees the result of the last save that was attempted. For example, if
                // slot 4 fails, slots 5 to 9 are not saved and false is reported.
                if (equipflag == false)
                {
                    onComplete(false);
                    yield break;
                }
            }
            else if (iter.Value.GetCharacterItemCode()[1] == 'Y')  // Mercenary1
            {
                // The mercenary goes to slot 1 with helper 'Y' and only one weapon: the second
                // code is empty and its isn is 0.
                lPlayer = iter.Value;
                Core.Singleton.Get<GameRegistry>().SetLobbyPlayer(UserSlotType.Mercenary1, lPlayer.CharacterInvenData.isn);

                long[] eqIsn = new long[3];
                string[] eqCode = new string[2];
                char helper = 'Y';

                eqIsn[2] = lPlayer.CharacterInvenData.isn;
                eqIsn[0] = mercenary1.isn;
                eqIsn[1] = 0;

                eqCode[0] = mercenary1.itemcode;
                eqCode[1] = String.Empty;
                
                yield return StartCoroutine(SaveEquipInfo((long)Core.Singleton.Get<GameRegistry>().User.USN, 1, eqCode[0], eqIsn[0], eqCode[1], eqIsn[1], 0, 0, String.Empty, String.Empty, 0, 0, eqIsn[2], helper,
                    (bSuccess) =>
                    {
                        isSuccess = bSuccess;
                    }));

                // isSuccess is false here, so this branch reports false, as the master branch
                // does.
                if (!isSuccess)
                {
                    Debug.LogError("MakeEquipInfo() Failed. - SaveEquipInfo() Check Error Code");
                    onComplete(isSuccess);
                    yield break;
                }
            }
        }

        // This line is reached only when every save that ran succeeded. isSuccess holds the last
        // SaveEquipInfo result, so it is true once either role was saved and stays false when no
        // lobby player matched.
        onComplete(isSuccess);        
    }
    #endregion

    /// <summary>
    /// Runs _GetEquipInfo to completion and forwards its result, so onComplete is called after the
    /// registry has been rebuilt or the request has failed.
    /// </summary>
    public IEnumerator GetEquipInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_GetEquipInfo(usn, (bSuccess) => { isSuccess = bSuccess; }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Fetches the equipment rows for usn and, on success, rebuilds the lobby players and equip
    /// data in GameRegistry from them. Both are cleared only after Request succeeds, so on any
    /// failure the previous registry contents stay as they were.
    /// </summary>
    private IEnumerator _GetEquipInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();

        paramList.Add(17.ToString());
        paramList.Add(usn.ToString());

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_EQUIPINFO, paramList, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_GetEquipInfo() - Can't use network");
            else
                Debug.LogError("_GetEquipInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode);

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3,
            (bSuccess) =>
            {
                isSuccess = bSuccess;
            }));

        if( !isSuccess )
        {
            SetErrorCode();
            Debug.LogError("_GetEquipInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode);
        }
        else
        {
            var gameRegistry = Core.Singleton.Get<GameRegistry>();

            gameRegistry.ClearLobbyPlayers();

            gameRegistry.ClearEquipData();

            var user = Core.Singleton.Get<GameRegistry>().User;

            // Each row is routed by c_isn, helper_f and slot_no. Examples: helper_f 'N' with
            // slot_no 0 sets the Master; helper_f 'Y' with slot_no 2 sets Mercenary2; helper_f 'Y'
            // with slot_no 5 is stored as a standalone EquipData; helper_f 'N' with slot_no 1 is
            // read but nothing is stored.
            for( int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); ++i )
            {
                long isn = 0;

                // 0: master 1 : helper

                var result = _processor.RecvInfo.result;

                // Rows with a c_isn of 0 carry no character and are skipped entirely, whatever
                // their slot.
                isn = result.GetValue<long>("c_isn", i);

                // 캐릭터 데이터가 있다. ( ex, null )
                if ( isn != 0 )
                {
                    var helperF = result.GetValue<char>("helper_f", i);                

                    if (helperF == 'N')
                    {
                        var slotNo = result.GetValue<int>("slot_no", i);

                        if (slotNo == 0)
                        {
                            // master
                            gameRegistry.SetLobbyPlayer(UserSlotType.Master, isn);

                            // SetLobbyPlayer runs before GetLobbyPlayer, so the equip data from
                            // row i goes to the player just registered with this isn.
                            gameRegistry.GetLobbyPlayer(UserSlotType.Master).SetEquipData(user, _processor.RecvInfo.result, i);
                            continue;
                        }
                    }
                    else
                    {
                        var slotNo = result.GetValue<int>("slot_no", i);

                        // Slots 1 and 2 map to the two mercenary slot types. Any other slot number
                        // takes the else branch and continues, so the Mercenary1 starting value is
                        // never used for it.
                        UserSlotType type = UserSlotType.Mercenary1;
                        if (slotNo == 1)
                        {
                            type = UserSlotType.Mercenary1;
                        }
                        else if (slotNo == 2)
                        {
                            type = UserSlotType.Mercenary2;
                        }
                        else
                        {
                            // These rows get no lobby player, and their data is kept only as an
                            // EquipData entry in GameRegistry.
                            EquipData data = new EquipData();
                            data.SetData(_processor.RecvInfo.result, i);

                            gameRegistry.SaveEquipData(data);
                            continue;
                        }

                        gameRegistry.SetLobbyPlayer(type, isn);
                        gameRegistry.GetLobbyPlayer(type).SetEquipData(user, _processor.RecvInfo.result, i);
                    }
                }
            }
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }


    /// <summary>
    /// Runs _GetSkillEquipInfo and forwards its result once it has finished.
    /// </summary>
    public IEnumerator GetSkillEquipInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;
        yield return StartCoroutine(_GetSkillEquipInfo(usn, (bSuccess) => { isSuccess = bSuccess; }));
        onComplete(isSuccess);
    }

    /// <summary>
    /// Fetches skill equipment rows and writes each one into the Master lobby player's EquipData,
    /// keyed by the row's playtype. The Master is looked up only after Request succeeds, so it must
    /// already be registered, as _GetEquipInfo and MakeEquipInfo do.
    /// </summary>
    private IEnumerator _GetSkillEquipInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();

        paramList.Add(Convert.ToString(31));
        paramList.Add(Convert.ToString(usn));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_SKILL_EQUIPINFO, paramList, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_GetSkillEquipInfo() - Can't use network");
            else
                Debug.LogError("_GetSkillEquipInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode);

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3,
        (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_GetSkillEquipInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode);
        }
        else
        {
            // The EquipData is fetched once, and every row is applied to it in reply order, each
            // with its own playtype.
            EquipData equip = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master).EquipData;

            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); ++i)
            {
                int playType = _processor.RecvInfo.result.GetValue<int>("playtype", i);
                
                equip.SetItemSkillData(_processor.RecvInfo.result, playType, i);
            }
        }

        _processor.EndRequest();

        onComplete(isSuccess);

    }

    /// <summary>
    /// Runs _GetStarCountInfo and forwards its result, which is also true when the server reports
    /// no data.
    /// </summary>
    public IEnumerator GetStarCountInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_GetStarCountInfo(usn, (bSuccess) => { isSuccess = bSuccess; }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Fetches star counts for usn and, when rows come back, replaces the star count list held by
    /// SFManager.
    /// </summary>
    private IEnumerator _GetStarCountInfo(long usn, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();

        paramList.Add(Convert.ToString(29));
        paramList.Add(Convert.ToString(usn));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_STARCOUNTINFO, paramList, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (!isSuccess)
        {
            SetErrorCode();
            if(errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_GetStarCountInfo() - Can't use network");
            else
                Debug.LogError("_GetStarCountInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode);

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, 
        (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        // ERR_NO_DATA from Request counts as success: the callback gets true, SetErrorCode is not
        // called, and the star counts in SFManager are not cleared.
        if (!isSuccess)
        {
            if (_processor.RecvInfo.logicErrorCode == eErrorCode.ERR_NO_DATA)
            {
                isSuccess = true;
            }
            else
            {
                SetErrorCode();
                Debug.LogError("_GetStarPointInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode);
            }
        }
        else
        {
            var sf = Core.Presenter.Get<SFManager>();

            // Clearing happens only on a reply that has data. Each row then becomes a new
            // StarCountData, added in reply order.
            sf.ClearStarCount();

            for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); ++i)
            {
                StarCountData data = new StarCountData();
                data.SetData(_processor.RecvInfo.result, i);

                sf.SetStarCount(data);
            }
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }


    /// <summary>
    /// Passes three values to onComplete: success, a code and a string. errorCode starts at -1 and
    /// strno starts empty, and both are replaced by whatever _SetNickName reports.
    /// </summary>
    public IEnumerator SetNickName(long usn,string nick, Action<bool,int, string> onComplete)
    {
        bool isSuccess = false;
        int errorCode = -1;
        string strno = string.Empty;

        yield return StartCoroutine(_SetNickName(usn, nick, (bSuccess, _errorCode, _strno) => { isSuccess = bSuccess; errorCode = _errorCode; strno = _strno; }));

        onComplete(isSuccess, errorCode, strno);
    }

    /// <summary>
    /// Sends the nickname in percent-encoded form and reports success, a code and an optional slang
    /// value. On success the code is 1; on failure it is the processor's logicErrorCode cast to
    /// int.
    /// </summary>
    private IEnumerator _SetNickName(long usn, string nick, Action<bool, int, string> onComplete)
    {
        bool isSuccess = false;
        string _strno = string.Empty;

        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();

        paramList.Add(Convert.ToString(16));
        paramList.Add(Convert.ToString(usn));

        //EncodeUTF - > "IP가 차단 되었습니다" -> %EC%95%84%EC%9D%B4%ED%94%BC%EA%B0%80%20%EC%B0%A8%EB%8B%A8%20%EB%90%98%EC%97%88%EC%8A%B5%EB%8B%88%EB%8B%A4 
        byte[] enutf8 = Encoding.UTF8.GetBytes(nick);        
        // Every UTF-8 byte is written as '%' followed by its value in uppercase hex, plain ASCII
        // included. For example, "Aé" gives the bytes 0x41, 0xC3 and 0xA9 and becomes "%41%C3%A9".
        StringBuilder ennick = new StringBuilder();
        
        foreach (byte a in enutf8)
        {
            ennick.Append("%" + string.Format("{0:X}", a));
        }

        paramList.Add(ennick.ToString());

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_NICKNAME, paramList, (bSuccess) => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();

            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_SetNickName() - Can't use network");
            else
                Debug.LogError("_SetNickName() - Error Code: " + _processor.RecvInfo.logicErrorCode);

            // On a failed ReadyRequest the code still comes from logicErrorCode, and the slang
            // string is empty.
            onComplete(false,(int)_processor.RecvInfo.logicErrorCode, String.Empty);

            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, 
            (bSuccess) => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();

            // Only a banned nickname returns text: the slang field of row 0 is copied when it is
            // present, and otherwise the third value stays empty.
            if(_processor.RecvInfo.logicErrorCode == eErrorCode.ERR_BAN_NICKNAME)
            {
                if (_processor.RecvInfo.result.ContainsKey("slang", 0))
                {
                    _strno = _processor.RecvInfo.result.GetValue("slang", 0);

                }
            }           

            // Here onComplete runs before EndRequest, unlike most requests in this class. The
            // SetNickName wrapper still calls its own callback only after this coroutine ends.
            onComplete(false, (int)_processor.RecvInfo.logicErrorCode, _strno);

            Debug.LogError("_SetNickName() - Error Code: " + _processor.RecvInfo.logicErrorCode);
        }
        else
        {
            onComplete(isSuccess, 1, _strno);
        }

        _processor.EndRequest();
    }

    /// <summary>
    /// Runs _UseItem and forwards its success flag once it has finished.
    /// </summary>
    public IEnumerator UseItem(long usn, string itemCode, long isn, int useCount, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_UseItem(usn, itemCode, isn, useCount, (bSuccess) => { isSuccess = bSuccess; }));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Reports the use of useCount of one item, identified by itemCode and isn.
    /// Util.GetSaveSkillIndex is read before anything else and sent as the third parameter. No
    /// reply data is read; only success is reported.
    /// </summary>
    private IEnumerator _UseItem(long usn, string itemCode, long isn, int useCount, OnProtocolComplete onComplete)
    {
        int saveSkillIndex = Util.GetSaveSkillIndex();

        bool isSuccess = false;

        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();

        paramList.Add(Convert.ToString(33));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(saveSkillIndex));
        paramList.Add(itemCode);
        paramList.Add(Convert.ToString(isn));
        paramList.Add(Convert.ToString(useCount));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_USE_ITEM, paramList, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_UseItem() - Can't use network");
            else
                Debug.LogError("_UseItem() - Error Code: " + _processor.RecvInfo.logicErrorCode);

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3,
            (bSuccess) =>
            {
                isSuccess = bSuccess;
            }));

        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_UseItem() - Error Code: " + _processor.RecvInfo.logicErrorCode);
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    /// <summary>
    /// Forwards both the success flag and the item from _GetBuyItemInfo. itemInfo is null after a
    /// failed ReadyRequest and a NewItemInfo object otherwise.
    /// </summary>
    public IEnumerator GetBuyItemInfo(long usn, int itemid, int cnt, Action<bool, NewItemInfo> onComplete)
    {
        bool isSuccess = false;
        NewItemInfo itemInfo = null;

        yield return StartCoroutine(_GetBuyItemInfo(usn, itemid, cnt, (bSuccess, data) => { isSuccess = bSuccess; itemInfo = data; }));

        onComplete(isSuccess, itemInfo);
    }

    /// <summary>
    /// Buys cnt of itemid for usn and returns the first row of the reply as a NewItemInfo.
    /// </summary>
    private IEnumerator _GetBuyItemInfo(long usn, int itemid, int cnt, Action<bool, NewItemInfo> onComplete)
    {
        bool isSuccess = false;
        // The object is created before the request, so a failed Request still hands back this
        // object unfilled, while a failed ReadyRequest hands back null.
        NewItemInfo data = new NewItemInfo();

        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();

        paramList.Add(Convert.ToString(6));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(itemid));
        paramList.Add(Convert.ToString(cnt));
        Debug.Log(itemid);
        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_BUYITEM, paramList, (bSuccess) => { isSuccess = bSuccess; }));

        if (!isSuccess)
        {
            SetErrorCode();

            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_GetBuyItemInfo() - Can't use network");
            else
                Debug.LogError("_GetBuyItemInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode);

            onComplete(false, null);

            yield break;
        }

        yield return StartCoroutine(_processor.Request(3,
            (bSuccess) =>
            {
                isSuccess = bSuccess;
            }));

        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_GetBuyItemInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode);
        }
        else
        {
            // Only row 0 is read, from the RecvInfo of the WebProcessor presenter.
            data.SetData(Core.Presenter.Get<WebProcessor>().RecvInfo.result, 0);
        }

        _processor.EndRequest();

        onComplete(isSuccess, data);
    }

    /// <summary>
    /// Check_WeaponCount with the Gacha type runs after the purchase whether it succeeded or not,
    /// with a null callback. onComplete waits for it to finish.
    /// </summary>
    public IEnumerator GetBuyMaterialItem(long usn, int area_cd, int itemid, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_GetBuyMaterialItem(usn, area_cd, itemid, (bSuccess) => { isSuccess = bSuccess; }));

        yield return StartCoroutine(Check_WeaponCount(WeaponCountType.Gacha,  null));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Draws one item for area_cd and itemid. On success the gacha info in SFManager is cleared and
    /// replaced by row 0 of the reply; on failure the existing gacha info is left unchanged.
    /// </summary>
    private IEnumerator _GetBuyMaterialItem(long usn, int area_cd, int itemid, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();

        paramList.Add(Convert.ToString(11));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(area_cd));
        paramList.Add(Convert.ToString(itemid));

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_PULLOUT_ITEMMATERIAL, paramList, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_GetBuyMaterialItem() - Can't use network");
            else
                Debug.LogError("_GetBuyMaterialItem() - Error Code: " + _processor.RecvInfo.logicErrorCode);

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3,
            (bSuccess) =>
            {
                isSuccess = bSuccess;
            }));

        if (!isSuccess)
        {
            SetErrorCode();
            Debug.LogError("_GetBuyMaterialItem() - Error Code: " + _processor.RecvInfo.logicErrorCode);
        }
        else
        {
            var sf = Core.Presenter.Get<SFManager>();

            sf.ClearGachaItemInfo();

            NewItemInfo data = new NewItemInfo();
            data.SetData(_processor.RecvInfo.result, 0);

            sf.SetGachaItemInfo(data);
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }


    /// <summary>
    /// Same order as GetBuyMaterialItem: the multi purchase, then the Gacha weapon count check
    /// regardless of the result, then the callback.
    /// </summary>
    public IEnumerator GetBuyMaterialItemMulti(long usn, int area_cd, int itemid, int count, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_GetBuyMaterialItemMulti(usn, area_cd, itemid, count, (bSuccess) => { isSuccess = bSuccess; }));

        yield return StartCoroutine(Check_WeaponCount(WeaponCountType.Gacha,  null));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Works like _GetBuyMaterialItem with an extra count parameter, but stores every row. For
    /// example, a reply of 10 rows clears the gacha info and then adds 10 NewItemInfo entries in
    /// reply order.
    /// </summary>
    private IEnumerator _GetBuyMaterialItemMulti(long usn, int area_cd, int itemid, int count, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        ClearErrorCode();

        List<string> paramList = new List<string>();
        paramList.Clear();

        paramList.Add(Convert.ToString(34));
        paramList.Add(Convert.ToString(usn));
        paramList.Add(Convert.ToString(area_cd));
        paramList.Add(Convert.ToString(itemid));
        paramList.Add(Convert.ToString(count));
        

        yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_PULLOUT_MULTI_ITEMMATERIAL, paramList, 
        (bSuccess) => 
        {
            isSuccess = bSuccess;
        }));

        if (!isSuccess)
        {
            SetErrorCode();
            if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
                Debug.LogError("_GetBuyMaterialItemMulti() - Can't use network");
            else
                Debug.LogError("_GetBuyMaterialItemMulti() - Error Code: " + _processor.RecvInfo.logicErrorCode);

            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_processor.Request(3, 
        (bSuccess) => 
        {
            isSuccess = bSuccess;
        }));


        if( !isSuccess )
        {
            SetErrorCode();
            Debug.LogError("_GetBuyMaterialItemMulti() - Error Code: " + _processor.RecvInfo.logicErrorCode);
        }
        else
        {
            var sf = Core.Presenter.Get<SFManager>();

            sf.ClearGachaItemInfo();

            Debug.Log(_processor.RecvInfo.result.GetIndexLength());

            for ( int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); ++i )
            {
                NewItemInfo data = new NewItemInfo();
                data.SetData(_processor.RecvInfo.result, i);

                sf.SetGachaItemInfo(data);
            }
        }

        _processor.EndRequest();

        onComplete(isSuccess);
    }

    /// <summary>
    /// Runs _GetBuyGachaMulti, then Check_WeaponCount for Gacha regardless of the result, and only
    /// then reports the purchase result.
    /// </summary>
    public IEnumerator GetBuyGachaMulti(long usn, int area_cd, int itemid, int select_area_cd, OnProtocolComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_GetBuyGachaMulti(usn, area_cd, itemid, select_area_cd, (bSuccess) => { isSuccess = bSuccess; }));

        yield return StartCoroutine(Check_WeaponCount(WeaponCountType.Gacha,  null));

        onComplete(isSuccess);
    }
   
}
