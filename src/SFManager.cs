/*
 * Holds shared lobby and session state for a Unity presenter and drives the coroutines that fetch
 * and save that state through a web protocol object. The main path is a lobby refresh:
 * RefreshLobbyData opens a wait UI and runs _RefreshLobbyData, which steps through
 * _stateLobbyRefresh one value at a time. Each step waits on a protocol coroutine whose callback
 * either advances the state or sets it to Error. PauseProtocol and ResumeProtocol let one step
 * wait on a plugin callback instead. The SaveEquipInfo overloads, the info wrappers and the iOS
 * purchase request all send through _protocol, so it must be assigned before any of them run.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Interfaces;
using Assets.Scripts.User;


using UnityEngine.SceneManagement;






using JsonFx.Json;
using Protocol;


public partial class SFManager : Assets.Scripts.Cores.Presenter, IInitializer
{
    #region [ Common Member Variable ] - Manager 공용변수
    [HideInInspector]
    public int iLastAttendanceDate;
    [HideInInspector]
    public int iLastAttendanceContinueDate;
    
    [HideInInspector]
    public int iUserAttendanceLevel;

    public bool IsNeedTutorial { get; set; }

    [HideInInspector]
    public SeasonInfo SeasonInfo { get; set; }

    [HideInInspector]
    public int iSeason_number { get { return SeasonInfo.season_no; } }

    [HideInInspector]
    public ESeasonResetStep SeasonResetProgress { get; set; }

    [HideInInspector]
    public bool IsRankUp { get; set; }

    private bool bActStep;
    private bool bNextStep;

    public TotalPointRate myPointRate;

    private ELobbyPage currentPage = ELobbyPage.None;
    private bool bProtocolEnd = true;

    #endregion

    [HideInInspector]
    private dfShopInfo SelectShopInfo;

    private stBuyInfo selectBuyInfo;

    int iBuyItemId;
    int iBuyItemCnt;
    /// <summary>
    /// Set together with iAreaCD while a purchase is prepared, and returned unchanged by
    /// GetBuyItemSelltype and GetBuyItemAreaCode.
    /// </summary>
    int iSellType;
    int iAreaCD;

    int    iClearRate;
    [HideInInspector] public long iSailItemIsn = 0;



    #region [ ProtocolData ]

    private List<StarCountData>         _starCountList = new List<StarCountData>();
    private List<AttendanceInfo>        _attendanceInfo = new List<AttendanceInfo>();
    private List<AttendanceInfo>        _attendanceContinueInfo = new List<AttendanceInfo>();

    private List<WeaponEvolutionInfo>   _weaponEvolutionInfo = new List<WeaponEvolutionInfo>();
    private Dictionary<int, ActPlayInfo> _actplayinfo        = new Dictionary<int, ActPlayInfo>();
    /// <summary>
    /// Fixed at two slots; each entry stays null until something assigns it, so readers must check
    /// for null.
    /// </summary>
    private PvPHistoryInfo[]             _pvpHistoryInfo     = new PvPHistoryInfo[2];

    private List<CartridgeReturnData>   _cartridgeReturnData = new List<CartridgeReturnData>();
    private List<NewItemInfo>           _gachaItemInfo = new List<NewItemInfo>();
    private List<stPackageInfo>       _packageItemInfo = new List<stPackageInfo>();
    
    public bool                         bUserUsnReady = false;
    public int                          iUserPrevLevel   = 0;
    public int                          iWeaponPrevLevel = 0;
    public int                          iMercenaryPrevLevel = 0;
    public int                          iMailPrevCount = 0;

    public List<CartridgeInven>         AllUserCartridgeList = new List<CartridgeInven>();

    #region [ FriendList ]
    bool                                isInitFriend = false;
    private List<long>                  _onlineFriendUSN_List = new List<long>();
    #endregion

    #region [ Attendance ]
    [HideInInspector]
    public bool bAttendanceFirst = true;
    [HideInInspector]
    public bool bAttendanceContinueFirst = true;
    #endregion


    public List<WeaponDisassembleInfo> _weapondDisassembleinfo = new List<WeaponDisassembleInfo>();

    [HideInInspector]
    public ESaleType   eSaleType = ESaleType.None;
    public int promotionID = -1;
    public int promotionIndex = -1;
    public List<stItemHistoryInfo> itemhistory = new List<stItemHistoryInfo>();
    
    // 확률형 아이템 리뉴얼
    public List<stPromotionItem> promotionlist = new List<stPromotionItem>();
    public List<stStoreInfo> storeInfo = new List<stStoreInfo>();
    #endregion
    public String Chat_WhisperUserNick = string.Empty;

    public string webviewLink = string.Empty;

    public bool isBuyPromotion = false;

    #region [ OTP ]
    [HideInInspector]
    public GameServerIP gameserverIP = new GameServerIP();
    #endregion

    #region [ Network to File texture ]
    // network에서 받아 온 file texture의 관리목록
    private List<stRQ_TextureInfo> rq_textureList = new List<stRQ_TextureInfo>();

    // network에서 요청 결과가 오면 갱신할 리스트 - 요청 결과가 오기 전까지 테이블로 표시
    private Dictionary<string, stRQ_ApplyUITextureInfo> rq_ApplyList = new Dictionary<string, stRQ_ApplyUITextureInfo>();
    #endregion

    #region [ Act Play Variable ] - ActPlay 공용변수
    GamePlayID _playid = new GamePlayID();
    public  GamePlayID GamePlayID { get { return _playid; } }
    public  GameServerIP GameServerInfo { get { return gameserverIP; } }

    public GameRewardData  InGameRewardData { get; set; }

    int iCurrentAct;
    #endregion

    #region [ Reward Troop Info ]
    public stRewardSendTroopInfo rewardDispatch;
    #endregion



    #region [ Refresh Lobby Data ]
    private eState_LobbyRefresh _stateLobbyRefresh = eState_LobbyRefresh.Start;
    /// <summary>
    /// While true, the refresh loop yields one frame per iteration and leaves the state alone, so
    /// the state can only move on through an outside callback.
    /// </summary>
    bool isPauseWebProtocol = false;
    /// <summary>
    /// Ends the refresh loop once set. It is set only on Error, Complete_Refresh or an unhandled
    /// state, and RefreshLobbyData clears it again before each run.
    /// </summary>
    bool isComplete_RefreshLobbyData = false;

    /// <summary>
    /// Starts as null, so every coroutine below that uses it needs it assigned first.
    /// </summary>
    private WebProtocols _protocol = null;

    /// <summary>
    /// Used by the UpdateGoogleInventory step to stop the refresh loop until the plugin reports
    /// back. Nothing in the loop clears it, so the flag stays set until a callback calls
    /// ResumeProtocol.
    /// </summary>
    public void PauseProtocol()
    {
        isPauseWebProtocol = true;
    }
    public void ResumeProtocol()
    {
        isPauseWebProtocol = false;
    }
    /// <summary>
    /// Replaces the current play id with a fresh GamePlayID, which the GamePlayID property returns
    /// from then on.
    /// </summary>
    public void InitializeGamePlayID()
    {
        _playid = new GamePlayID();
    }

    public int GetBuyItemSelltype()
    {
        return iSellType;
    }

    public int GetBuyItemAreaCode()
    {
        return iAreaCD;
    }

    #region Callback_IAB

    /// <summary>
    /// Plugin callback for the UpdateGoogleInventory step. On failure it moves the refresh to Error
    /// and logs the plugin code, Google code and message. On success one increment moves past
    /// UpdateGoogleInventory to the next step. Both paths end by resuming, because the loop spins
    /// on the pause flag until then and would never finish otherwise.
    /// </summary>
    public void OnComplete_IAB_UpdateConsumeFlow(stResult_IAB_Flow ret)
    {
        if (ret.bSuccess == false)
        {
            _stateLobbyRefresh = eState_LobbyRefresh.Error;

            StringBuilder sb = new StringBuilder();
            sb.Append("IAB_UpdateConsumeFlow 실패");
            sb.Append("Plugin Code: " + ret.nP2U_MsgNo);
            sb.Append("Google Code: " + ret.nGoogle_Code);
            sb.Append("Message: " + ret.strMsg);
            Debug.LogError(sb.ToString());
        }
        else
        {
            this._stateLobbyRefresh++;
        }

        this.ResumeProtocol();
    }
    #endregion

    /// <summary>
    /// Resets the completion flag and the state to Start, shows the wait UI, and waits for the step
    /// loop to finish. It then closes the UI and calls onComplete exactly once. The inner callback
    /// only records the result in bSuccess, so the caller hears about it after the UI has closed.
    /// </summary>
    public IEnumerator RefreshLobbyData(OnWebNetworkComplete onComplete)
    {
        isComplete_RefreshLobbyData = false;
        _stateLobbyRefresh = eState_LobbyRefresh.Start;
        bool bSuccess = false;
        RefreshLobbyDataWaitUIMsg_Start();
        yield return StartCoroutine(_RefreshLobbyData(
            (isSuccess) => 
            {
                if (!isSuccess)
                {
                    Debug.LogError( "RefreshLobbyData() Refresh Lobby Data Failed" );
                }

                bSuccess = isSuccess;
            }));
        RefreshLobbyDataWaitUIMsg_End();
        onComplete(bSuccess);
    }

    /// <summary>
    /// Handles one state per loop iteration. A step's callback changes _stateLobbyRefresh, and the
    /// next iteration acts on the new value. Moving on with ++ depends on the enum's declared order
    /// putting each step right after the one before it.
    /// </summary>
    private IEnumerator _RefreshLobbyData(OnWebNetworkComplete onComplete)
    {
        while(isComplete_RefreshLobbyData == false)
        {
            if(isPauseWebProtocol)  
            {
                yield return null;
                continue;
            }

            switch (_stateLobbyRefresh)
            {
                // Start does no work and only moves to the first real step within the same frame.
                case eState_LobbyRefresh.Start:
                    _stateLobbyRefresh++;
                    break;
                // A failed step's callback only sets Error. The failure is reported here on the
                // next iteration, which also ends the coroutine so no later step runs.
                case eState_LobbyRefresh.Error:
                    isComplete_RefreshLobbyData = true;
                    onComplete( false );
                    yield break;
                case eState_LobbyRefresh.Complete_Refresh:
                    isComplete_RefreshLobbyData = true;
                    onComplete( true );
                    yield break;
                // The pause comes first, so once this case breaks without yielding, the next
                // iteration finds the loop paused and waits frame by frame until
                // OnComplete_IAB_UpdateConsumeFlow changes the state and resumes.
                case eState_LobbyRefresh.UpdateGoogleInventory:
                    PauseProtocol();
                    Core.Presenter.Get<PluginManager>().IAB_UpdateConsumeFlow(OnComplete_IAB_UpdateConsumeFlow);
                    break;
                case eState_LobbyRefresh.GetUserInfo:
                    // Each fetching step bumps the progress text and then waits on the protocol
                    // coroutine. For example, the first call after RefreshLobbyDataWaitUIMsg_Start
                    // shows "(1/8)".
                    RefreshLobbyDataWaitUIMsg();
                    yield return StartCoroutine( _protocol.GetUserInfo( (long)Core.Singleton.Get<GameRegistry>().User.USN , (bSuccess)=>{
                        // Common step rule: on failure, log the state that failed and switch to
                        // Error, returning before the increment. On success, move one state
                        // forward.
                        if(bSuccess == false)
                        {
                            Debug.LogError("RefreshLobbyData() Refresh lobby data Failed. - Lobby state: " + _stateLobbyRefresh.ToString());
                            _stateLobbyRefresh = eState_LobbyRefresh.Error;
                            return;
                        }

                        _stateLobbyRefresh++;
                    }));
                    break;
                case eState_LobbyRefresh.GetCharacterInfo:
                    RefreshLobbyDataWaitUIMsg();
                    yield return StartCoroutine( _protocol.GetCharacterInfo( (long)Core.Singleton.Get<GameRegistry>().User.USN , (bSuccess)=>{
                        if(bSuccess == false)
                        {
                            Debug.LogError("RefreshLobbyData() Refresh lobby data Failed. - Lobby state: " + _stateLobbyRefresh.ToString());
                            _stateLobbyRefresh = eState_LobbyRefresh.Error;
                            return;
                        }

                        _stateLobbyRefresh++;
                    }));
                    break;
                case eState_LobbyRefresh.GetWeaponInfo:
                    RefreshLobbyDataWaitUIMsg();
                    yield return StartCoroutine( _protocol.GetWeaponInfo( (long)Core.Singleton.Get<GameRegistry>().User.USN , (bSuccess)=>{
                        if(bSuccess == false)
                        {
                            Debug.LogError("RefreshLobbyData() Refresh lobby data Failed. - Lobby state: " + _stateLobbyRefresh.ToString());
                            _stateLobbyRefresh = eState_LobbyRefresh.Error;
                            return;
                        }

                        _stateLobbyRefresh++;
                    }));
                    break;
                case eState_LobbyRefresh.GetInvenInfo:
                    RefreshLobbyDataWaitUIMsg();
                    // Unlike the other steps, this callback ignores bSuccess and always advances,
                    // so an inventory fetch failure never stops the refresh.
                    yield return StartCoroutine( _protocol.GetInvenInfo( (long)Core.Singleton.Get<GameRegistry>().User.USN , (bSuccess)=>{
                        
                            _stateLobbyRefresh++;

                            return;
                    }));
                    break;
                case eState_LobbyRefresh.GetStarPointInfo:
                    // This step does not call RefreshLobbyDataWaitUIMsg, so the progress counter
                    // does not move for it.
                    yield return StartCoroutine( _protocol.GetStarCountInfo( (long)Core.Singleton.Get<GameRegistry>().User.USN , (bSuccess)=>{
                        if(bSuccess == false)
                        {
                            Debug.LogError("RefreshLobbyData() Refresh lobby data Failed. - Lobby state: " + _stateLobbyRefresh.ToString());
                            _stateLobbyRefresh = eState_LobbyRefresh.Error;
                            return;
                        }

                        _stateLobbyRefresh++;
                    }));
                    break;
                case eState_LobbyRefresh.GetActPlayInfo:
                    RefreshLobbyDataWaitUIMsg();

                    yield return StartCoroutine( _protocol.GetActPlayInfo( (long)Core.Singleton.Get<GameRegistry>().User.USN , (bSuccess)=>{
                        if(bSuccess == false)
                        {
                            Debug.LogError("RefreshLobbyData() Refresh lobby data Failed. - Lobby state: " + _stateLobbyRefresh.ToString());
                            _stateLobbyRefresh = eState_LobbyRefresh.Error;
                            return;
                        }

                        _stateLobbyRefresh++;
                    }));

                    break;
                case eState_LobbyRefresh.GetMissionInfo:
                    RefreshLobbyDataWaitUIMsg();
                    
                    // With no MissionCore instance, the results are loaded through the protocol.
                    // Otherwise the existing mission manager refreshes itself. Both callbacks
                    // follow the same Error-or-advance rule.
                    if(MissionCore.instance == null)
                    {
                        yield return StartCoroutine(_protocol.LoadMissionResult( (long)Core.Singleton.Get<GameRegistry>().User.USN , (bSuccess)=>{
                            if(bSuccess == false)
                            {
                                Debug.LogError("RefreshLobbyData() Refresh lobby data Failed. - Lobby state: " + _stateLobbyRefresh.ToString());
                                _stateLobbyRefresh = eState_LobbyRefresh.Error;
                                return;
                            }

                            _stateLobbyRefresh++;
                        }));
                    }
                    else
                    {
                        yield return StartCoroutine(MissionCore.instance.Get(eMissionManager.Mission).Refresh(false, (bSuccess) =>
                        {
                            if (bSuccess == false)
                            {
                                Debug.LogError("RefreshLobbyData() Refresh lobby data Failed. - Lobby state: " + _stateLobbyRefresh.ToString());
                                _stateLobbyRefresh = eState_LobbyRefresh.Error;
                                return;
                            }

                            _stateLobbyRefresh++;
                        }));
                    }
                    break;

                case eState_LobbyRefresh.GetPvPInfo:
                    RefreshLobbyDataWaitUIMsg();

                    // Fetched through the SFManager registered with Core.Presenter rather than
                    // through this instance. Failure is only logged and the state still advances,
                    // so PvP data never aborts the refresh.
                    Assets.Scripts.User.User user = Core.Singleton.Get<GameRegistry>().User;

                    yield return StartCoroutine(Core.Presenter.Get<SFManager>().Get_PvPUserInfo((long)user.USN, delegate (bool bSuccess)
                    {
                        if (bSuccess == false)
                        {
                            Debug.LogError("RefreshLobbyData() Refresh lobby data Failed. - Lobby state: " + _stateLobbyRefresh.ToString());
                        }

                        _stateLobbyRefresh++;
                    }));
                    break;
                // Any state with no case of its own, including a value reached by incrementing
                // past the last listed step, ends the refresh as a failure.
                default:
                    isComplete_RefreshLobbyData = true;
                    Debug.LogError("RefreshLobbyData() Invalid state - State enum: " + _stateLobbyRefresh);
                    onComplete( false );
                    yield break;
            }
        }
    }
    /// <summary>
    /// Counts fetching steps in the current refresh for the wait UI. Both Start and End reset it to
    /// zero.
    /// </summary>
    int refreshLobbyDataCount = 0;
    public void RefreshLobbyDataWaitUIMsg_Start()
    {
        Core.Presenter.Get<UI_BeforeLoadBundle>().RefreshLobbyData_Loading = true;
        refreshLobbyDataCount = 0;
    }
    /// <summary>
    /// Seven steps call this in one pass (user, character, weapon, inventory, act play, mission,
    /// PvP), so the text ends at "(7/8)".
    /// </summary>
    public void RefreshLobbyDataWaitUIMsg()
    {
        refreshLobbyDataCount++;
        // Caps the shown count at 8. A ninth call in the same refresh still shows "(8/8)".
        refreshLobbyDataCount = Math.Min(8, refreshLobbyDataCount);
        Core.Presenter.Get<UI_BeforeLoadBundle>().SetMsg_LoadWaitUI(5002, "(" + refreshLobbyDataCount.ToString() + "/" + 8.ToString() + ")", true);
    }
    /// <summary>
    /// Closes the wait UI and clears the loading flag set by RefreshLobbyDataWaitUIMsg_Start.
    /// RefreshLobbyData calls it whether the refresh succeeded or failed.
    /// </summary>
    public void RefreshLobbyDataWaitUIMsg_End()
    {
        Core.Presenter.Get<UI_BeforeLoadBundle>().End_LoadWaitUI();
        Core.Presenter.Get<UI_BeforeLoadBundle>().RefreshLobbyData_Loading = false;
        refreshLobbyDataCount = 0;
    }
    /// <summary>
    /// Fetches for the registry user's USN. A failure is logged, but the result is always passed on
    /// to onComplete, so the caller decides what to do.
    /// </summary>
    public IEnumerator GetUserInfo(OnWebNetworkComplete onComplete)
    {
        yield return StartCoroutine( _protocol.GetUserInfo( (long)Core.Singleton.Get<GameRegistry>().User.USN , (bSuccess)=>{
            if(bSuccess == false)
            {
                Debug.LogError("GetUserInfo(OnWebNetworkComplete onComplete) Error.");
            }

            onComplete(bSuccess);
        }));
    }
    /// <summary>
    /// Same pattern as GetUserInfo, applied to the inventory request.
    /// </summary>
    public IEnumerator GetInvenInfo(OnWebNetworkComplete onComplete)
    {
        yield return StartCoroutine( _protocol.GetInvenInfo( (long)Core.Singleton.Get<GameRegistry>().User.USN , (bSuccess)=>{
            if(bSuccess == false)
            {
                Debug.LogError("GetInvenInfo(OnWebNetworkComplete onComplete) Error.");
            }

            onComplete(bSuccess);
        }));
    }
    /// <summary>
    /// Same pattern as GetUserInfo, applied to the character request.
    /// </summary>
    public IEnumerator GetCharacterInfo(OnWebNetworkComplete onComplete)
    {
        yield return StartCoroutine( _protocol.GetCharacterInfo( (long)Core.Singleton.Get<GameRegistry>().User.USN , (bSuccess)=>{
            if(bSuccess == false)
            {
                Debug.LogError("GetUserInfo(OnWebNetworkComplete onComplete) Error.");
            }

            onComplete(bSuccess);
        }));
    }
    /// <summary>
    /// Sends slot, items, stats, cartridges and helper flag from the given data, but always takes
    /// the USN from the Master lobby player's equip data.
    /// </summary>
    public IEnumerator SaveEquipInfo(EquipData data, OnWebNetworkComplete onComplete)
    {
        Assets.Scripts.User.LobbyPlayer user = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer( Assets.Scripts.User.UserSlotType.Master );

        yield return StartCoroutine( _protocol.SaveEquipInfo( (long)user.EquipData.usn, (int)data.slot_no, data.a_itemcode, (long)data.a_isn, data.b_itemcode, (long)data.b_isn, data.damage_p, data.defense_p, data.a_cartridge,data.b_cartridge, (long)data.a_cartridge_isn, (long)data.b_cartridge_isn, (long)data.c_isn, data.helper_f, (bSuccess)=>{
            if(bSuccess == false)
            {
                Debug.LogError("SaveEquipInfo(UserSlotType type, OnWebNetworkComplete onComplete) Error.");
            }

            onComplete(bSuccess);
        }));
    }
    /// <summary>
    /// Sends the Master lobby player's current equip data exactly as it is held locally.
    /// </summary>
    public IEnumerator SaveEquipInfo(OnWebNetworkComplete onComplete)
    {
        Assets.Scripts.User.LobbyPlayer user = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer( Assets.Scripts.User.UserSlotType.Master );

        yield return StartCoroutine( _protocol.SaveEquipInfo( (long)user.EquipData.usn, (int)user.EquipData.slot_no, user.EquipData.a_itemcode, (long)user.EquipData.a_isn, user.EquipData.b_itemcode, (long)user.EquipData.b_isn, user.EquipData.damage_p, user.EquipData.defense_p, user.EquipData.a_cartridge, user.EquipData.b_cartridge, (long)user.EquipData.a_cartridge_isn, (long)user.EquipData.b_cartridge_isn, (long)user.EquipData.c_isn, user.EquipData.helper_f, (bSuccess)=>{
            if(bSuccess == false)
            {
                Debug.LogError("SaveEquipInfo(OnWebNetworkComplete onComplete) Error.");
            }

            onComplete(bSuccess);
        }));
    }
    /// <summary>
    /// Sends only the given items and helper. Damage and defense go as 0, cartridge codes as empty
    /// strings, and cartridge ISNs as 0.
    /// </summary>
    public IEnumerator SaveEquipInfo(long usn, int slot, string a_itemcode, long a_isn, string b_itemcode, long b_isn, long c_isn, char helper, OnWebNetworkComplete onComplete)
    {
        yield return StartCoroutine( _protocol.SaveEquipInfo( usn, slot, a_itemcode, a_isn, b_itemcode, b_isn, 0, 0, string.Empty, string.Empty, 0, 0, c_isn, helper,(bSuccess)=>{
            if(bSuccess == false)
            {
                Debug.LogError("SaveEquipInfo(OnWebNetworkComplete onComplete) Error.");
            }

            onComplete(bSuccess);
        }));
    }
    /// <summary>
    /// Same as the Master overload, but reads the lobby player for the given slot type, including
    /// its USN.
    /// </summary>
    public IEnumerator SaveEquipInfo(Assets.Scripts.User.UserSlotType type, OnWebNetworkComplete onComplete)
    {
        Assets.Scripts.User.LobbyPlayer user = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer( type );

        yield return StartCoroutine( _protocol.SaveEquipInfo( (long)user.EquipData.usn, (int)user.EquipData.slot_no, user.EquipData.a_itemcode, (long)user.EquipData.a_isn, user.EquipData.b_itemcode, (long)user.EquipData.b_isn, user.EquipData.damage_p, user.EquipData.defense_p, user.EquipData.a_cartridge,user.EquipData.b_cartridge, (long)user.EquipData.a_cartridge_isn, (long)user.EquipData.b_cartridge_isn, (long)user.EquipData.c_isn, user.EquipData.helper_f, (bSuccess)=>{
            if(bSuccess == false)
            {
                Debug.LogError("SaveEquipInfo(UserSlotType type, OnWebNetworkComplete onComplete) Error.");
            }

            onComplete(bSuccess);
        }));
    }
    /// <summary>
    /// First records isn in the registry for the slot, cast straight to UserSlotType, so slot must
    /// be a valid value of that enum. The request then clears both item codes and ISNs, keeps the
    /// Master's stats and cartridges, sends isn as c_isn, and forces the helper flag to 'Y'.
    /// </summary>
    public IEnumerator SaveEquipInfo(int slot, long isn, OnWebNetworkComplete onComplete)
    {
        Core.Singleton.Get<GameRegistry>().SetLobbyPlayer( (Assets.Scripts.User.UserSlotType)slot, isn );

        Assets.Scripts.User.LobbyPlayer user = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer( Assets.Scripts.User.UserSlotType.Master );

        yield return StartCoroutine( _protocol.SaveEquipInfo( (long)user.EquipData.usn, slot, string.Empty, 0, string.Empty, 0, user.EquipData.damage_p, user.EquipData.defense_p, user.EquipData.a_cartridge, user.EquipData.b_cartridge, (long)user.EquipData.a_cartridge_isn, (long)user.EquipData.b_cartridge_isn, isn, 'Y', (bSuccess)=>{
            if(bSuccess == false)
            {
                Debug.LogError("SaveEquipInfo(int slot, long isn, OnWebNetworkComplete onComplete) Error.");
            }

            onComplete(bSuccess);
        }));
    }
    /// <summary>
    /// Updates the local skill data before the server call, so the local change stays even when the
    /// request fails. The local edit always targets skill set 0, while saveSkillIndex is passed
    /// only to the server.
    /// </summary>
    public IEnumerator SaveSkillEquipInfo(int saveSkillIndex, string skillCD1, string skillCD2, string skillCD3, OnWebNetworkComplete onComplete)
    {
        GameRegistry registry = Core.Singleton.Get<GameRegistry>();

        Assets.Scripts.User.LobbyPlayer lPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer( Assets.Scripts.User.UserSlotType.Master );

        EquipItemSkill equipItemSkill = lPlayer.EquipData.GetItemSkillData(0);


        long skillISN1 = 0;
        long skillISN2 = 0;
        long skillISN3 = 0;

        ItemInven inven = null;

        // Each skill code is looked up in the user's inventory. A code with no item keeps ISN 0,
        // which is the value both stored and sent.
        inven = registry.User.GetItemFromItemcode(skillCD1);
        if(inven != null)
            skillISN1 = inven.isn;

        inven = registry.User.GetItemFromItemcode(skillCD2);
        if(inven != null)
            skillISN2 = inven.isn;

        inven = registry.User.GetItemFromItemcode(skillCD3);
        if(inven != null)
            skillISN3 = inven.isn;

        if(equipItemSkill != null)
        {
            equipItemSkill.skill_01 = skillCD1;
            equipItemSkill.skill_isn_01 = skillISN1;

            equipItemSkill.skill_02 = skillCD2;
            equipItemSkill.skill_isn_02 = skillISN2;
            
            equipItemSkill.skill_03 = skillCD3;
            equipItemSkill.skill_isn_03 = skillISN3;    

            // The factory index is refreshed only for non-empty codes. An empty code clears the
            // code and ISN but keeps the old index.
            if(!string.IsNullOrEmpty(skillCD1))
                equipItemSkill.skill_index_01 = GetFactoryIndexFromItemCode(skillCD1);

            if(!string.IsNullOrEmpty(skillCD2))
                equipItemSkill.skill_index_02 = GetFactoryIndexFromItemCode(skillCD2);

            if(!string.IsNullOrEmpty(skillCD3))
                equipItemSkill.skill_index_03 = GetFactoryIndexFromItemCode(skillCD3);

            // Rebuilds the user's item skills from the edited data so local state matches the new
            // setup before the server replies. This runs only when skill set 0 exists.
            Core.Singleton.Get<GameRegistry>().InitUserItemSkill( registry.User, registry.ModeInfo, false);
        }

        yield return StartCoroutine( _protocol.SaveSkillEquipInfo( (long)Core.Singleton.Get<GameRegistry>().User.USN, saveSkillIndex, skillCD1, skillISN1, skillCD2, skillISN2, skillCD3, skillISN3, (bSuccess)=>{
            if(bSuccess == false)
            {
                Debug.LogError("SaveSkillEquipInfo() Error.");
            }

            onComplete(bSuccess);
        }));
    }
    #endregion
    #region [ Request Purchase Item ] - iOS 결제용
    /// <summary>
    /// Stores onComplete in a field that holds one callback at a time, so a later call overwrites
    /// it. A transaction id is requested first, then the store purchase is started with it, and a
    /// successful purchase goes on to server verification.
    /// </summary>
    public IEnumerator RequestPurchaseItem_iOS(stBuyInfo reqData, OnComplete_iOS_purchase onComplete)
    {
        _callback_iOS_Purchase = onComplete;

        bool isSuccess = false;
        string TID = string.Empty;

        // The item index is sent as a string, and the fourth argument is always 0.
        yield return StartCoroutine(_protocol.CreateGoogleTID(reqData.strProductID, Convert.ToString(reqData.iItemIndex), reqData.iSellPrice, 0, (bSuccess, tID) =>
            {
                isSuccess = bSuccess;
                TID = tID;
            }));

        // Without a transaction id the purchase never reaches the plugin. The caller gets false,
        // the message, and zero or empty values for everything else.
        if (isSuccess == false)
        {
            Debug.LogError("TID 요청 실패");
            _callback_iOS_Purchase(false, 0, "TID 요청 실패", string.Empty, 0, 0, string.Empty, string.Empty, string.Empty);
            yield break;
        }

        PluginManager pMgr = Core.Presenter.Get<PluginManager>();

        // Keeps the request in the plugin's purchase data so the later steps can reach the
        // original buy info.
        pMgr.GetPurchaseData().iInfo = reqData;
        
        Core.Presenter.Get<PluginManager>().iOS_Purchase(reqData.strProductID, TID, (bSuccess, errorCode, errorMessage, tID, TransactionIdentifier, ProductIdentifier, Receipt) => 
            {
                // Failures are passed straight to the stored callback with the plugin's error code
                // and message. Successes go to verification instead, with item index and count
                // taken from the original request.
                if(bSuccess == false)
                {
                    _callback_iOS_Purchase(bSuccess, errorCode, errorMessage, tID, reqData.iItemIndex, reqData.iItemCount, TransactionIdentifier, ProductIdentifier, Receipt);
                }
                else
                {
                    callback_iOS_Purchase(tID, reqData.iItemIndex, reqData.iItemCount, TransactionIdentifier, ProductIdentifier, Receipt);              
                }
            });
    }

    private OnComplete_iOS_purchase _callback_iOS_Purchase;

    private Delegate_IAB_Flow onComplete_PurchaseItem = null;

    /// <summary>
    /// Only starts the verification coroutine and returns at once. The stored callback is expected
    /// to be called from there.
    /// </summary>
    private void callback_iOS_Purchase(string tID, int itemIndex, int itemCount, string TransactionIdentifier, string ProductIdentifier, string Receipt)
    {
        StartCoroutine(Verify_iOS_Purchase(tID, itemIndex, itemCount, TransactionIdentifier, ProductIdentifier, Receipt));
    }
    #endregion
}
