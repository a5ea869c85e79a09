/*
 * Drives a two-page dispatch popup. The main page lists the user's dispatch slots, and the entry
 * page lets the player pick a map, a character and a weapon for one slot. EnterPopUp sizes the
 * main list from cached slot data, then reloads the list from the server and sizes it again.
 * Click_slot records the slot and opens the entry page; SelectMap, SelectWeapon and
 * SelectCharacter fill in the other choices, and each one rechecks whether the send button may be
 * pressed. Click_SendTroop submits the choices, and Click_Reward collects a finished dispatch and
 * reloads the user's data, with isProcess blocking slot clicks meanwhile.
 */
using System;
using System.Collections;
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
public class POP_SendTroopsMain : PopUpPage
{
    /// <summary>
    /// Indexes into weaponState and characterState: element 0 is the panel shown once an item is
    /// chosen, and element 1 is the placeholder shown before that.
    /// </summary>
    const int ACTIVE = 0;
    const int DEACTIVE = 1;
    /// <summary>
    /// Indexes into page; ActiveMainPage and ActiveEntryPage each leave exactly one of the two
    /// pages active.
    /// </summary>
    const int MAIN = 0;
    const int ENTRY = 1;

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other code reaches.
    /// </summary>
    public static POP_SendTroopsMain instance = null;
    /// <summary>
    /// True while _Reward runs; Click_slot ignores clicks while it is set.
    /// </summary>
    public bool isProcess { private set; get; }

    public GameObject[] page = null;
    public HM_ScrollView mainScrollview = null;
    public HM_ScrollView entryScrollview = null;

    public WH_WeaponItem weaponItem = null;
    public UISprite characterIcon = null;

    public UIButton uiSendTroopBtn = null;

    public GameObject[] weaponState = null;
    public GameObject[] characterState = null;

    /// <summary>
    /// Holds the entry page's map list and its selection; it is created on first entry and reset by
    /// mapState.Init in ActiveMainPage.
    /// </summary>
    private stSendTroopMapList mapState = null;

    /// <summary>
    /// 파견 시간 갱신용 타이머 변수
    /// </summary>
    private DateTime recodeTime;
    /// <summary>
    /// 500 milliseconds between updates of the slot timers on the main page.
    /// </summary>
    private TimeSpan refreshTime = new TimeSpan(0, 0, 0, 0, 500);

    /// <summary>
    /// SendTroopNum
    /// </summary>
    private int MAX_SENDTROOP_NUM = 0;

    /// <summary>
    /// UserSelect Value
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt selectSolt = -1;
    /// <summary>
    /// Together with selectSolt, these hold the entry-page choices, and -1 means nothing is chosen;
    /// CheckSendTroop needs the slot and the map at 0 or above and both ISNs above 0.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredLong selectCharacterISN = -1;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredLong selectWeaponISN = -1;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt selectmapIndex = -1;
    /// <summary>
    /// Passed unchanged to weaponItem.SetItem when a weapon is chosen.
    /// </summary>
    private int weaponClickType = 5;
    private void Awake()
    {
        instance = this;
    }

    #region popupPage override
    /// <summary>
    /// The main page is shown at once from cached slot data; the server callback then recounts the
    /// slots and reinitialises the list, so the list is sized twice.
    /// </summary>
    public override void EnterPopUp()
    {
        if (mapState == null)
        {
            mapState = new stSendTroopMapList();
        }
        isProcess = false;
        MAX_SENDTROOP_NUM = Core.Singleton.Get<GameRegistry>().User.sendTroopData.Count;
        mainScrollview.Init(MAX_SENDTROOP_NUM);
        StartCoroutine(Core.Presenter.Get<SFManager>().GetSendTroopList((bSuccess) =>
        {
            MAX_SENDTROOP_NUM = Core.Singleton.Get<GameRegistry>().User.sendTroopData.Count;
            
            RefreshMainPage();
        }));
        ActiveMainPage();
    }
    public override void ClosePopUp()
    {

        // Acts as a back button: from the entry page it returns to the main page, and only from
        // the main page does it close the popup.
        if (page[(int)MAIN].activeSelf == true)
        {
            base.ClosePopUp();
        }
        else if (page[(int)ENTRY].activeSelf == true)
        {
            ActiveMainPage();
        }

    }

    private void Update()
    {
        // Pressing W redraws the main list in place without reinitialising it.
        if (Input.GetKeyDown(KeyCode.W))
        {
            RefreshMainPage(false);
        }
        if (page[(int)MAIN].activeSelf == true)
        {
            // Throttles the timer update: with refreshTime at 500 ms, the slot timers update at
            // most twice a second, and only while the main page is shown.
            if (DateTime.Now <= recodeTime)
                return;
            UpdateRefreshTimer();
            UpdateTimerUI();
        }
    }
    #endregion

    /// <summary>
    /// 메인 페이지의 스크롤 뷰를 초기화/갱신 하는 함수
    /// </summary>
    /// <param name="isInit"></param>
    private void RefreshMainPage(bool isInit = true)
    {
        if (isInit == true)
        {
            mainScrollview.Init(MAX_SENDTROOP_NUM);
        }
        else
        {
            mainScrollview.Refresh(MAX_SENDTROOP_NUM);
        }
    }

    private void UpdateRefreshTimer()
    {
        // Sets the next timer update to refreshTime from now; Update skips frames until that
        // moment has passed.
        recodeTime = DateTime.Now + refreshTime;
    }

    private void UpdateTimerUI()
    {
        // Only active SendTroopItem children are found, because includeInactive is left at its
        // default of false.
        SendTroopItem[] list = mainScrollview.transform.GetComponentsInChildren<SendTroopItem>();
        for (int i = 0; i < list.Length; ++i)
        {
            list[i].UpdateTimer();
        }
    }

    /// <summary>
    /// main 페이지의 Resist 버튼을 클릭했을 때 호출되는 함수
    /// 클릭한 슬롯의 값을 변경하고 Entry 페이지를 활성화 한다.
    /// </summary>
    /// <param name="slot_index">슬롯 번호</param>
    public void Click_slot(int slot_index)
    {
        // Clicks are ignored while a reward is being collected, so the slot data is not read while
        // it is being updated.
        if (isProcess == true)
            return;
        // slot_index is a position in sendTroopData; the value later sent to the server is the
        // slot's own slotNum, not this position.
        stSendTroopInfo sendtroop = Core.Singleton.Get<GameRegistry>().User.sendTroopData[(int)slot_index];
        selectSolt = sendtroop.slotNum;
        ActiveEntryPage();
    }
    public void Click_Reward(int slot_index, bool pass_f)
    {
       StartCoroutine(_Reward(slot_index, pass_f));
    }

    private IEnumerator _Reward(int slot_index, bool pass_f)
    {
        // Marks a reward in progress; both ways out of the coroutine, including the early exit
        // below, clear it again.
        isProcess = true;
        stSendTroopInfo slot = Core.Singleton.Get<GameRegistry>().User.sendTroopData[(int)slot_index];
        // The added-reward value comes from the map's factory entry; with no entry for
        // slot.mapNum, nothing is requested.
        dfSendTroopInfo mapInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSendTroopInfo>((int)slot.mapNum);
        if (mapInfo == null)
        {
            isProcess = false;
            yield break;
        }

        // A blocking overlay stays up through the reward request and the four reloads, and it is
        // closed before the result popup opens.
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_AlphaStop);
        bool success = false;
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().RewardSendTroop((int)slot.slotNum, (int)slot.mapNum, (long)slot.c_isn, (long)slot.g_isn, (int)mapInfo.iAddReward, pass_f, (bSuccess) =>
        {
            success = bSuccess;
        }));

        // Whether the reward succeeded or not, all cached inventory is cleared and characters,
        // weapons, inventory and user info are fetched again, one after another; their results are
        // not checked.
        Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_All);
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetCharacterInfo((bSuccess) =>
        {
            
        }));
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetWeaponInfo((bSuccess) =>
        {
            
        }));
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetInvenInfo((bSuccess) =>
        {
            
        }));
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetUserInfo((bSuccess) =>
        {
            
        }));
        GlobalUI.instance.PopUpClose();
        // On success the reward popup receives the slot index; otherwise a failure message from
        // the language table is shown.
        if (success == true)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_RewardSendTroop, (int)slot_index);
        }
        else
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7040));
        }
        
        
        // Resets the local slot and redraws at once, then redraws again when the fresh slot list
        // arrives from the server.
        slot.Init( (int)slot.slotNum );
        RefreshMainPage(false);
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetSendTroopList((bSuccess) =>
        {
            if (!bSuccess)
                Debug.LogError("SetSendTroopInfo() -> GetSendTroopList() Error.");
            
        }));
        RefreshMainPage(false);
        isProcess = false;

        if (pass_f)
        {
            // Only when pass_f is set is the mission's notification cancelled; it uses the map's
            // factory index as the offset, as AddLocalPush does.
            DeleteLocalPush( (int)(mapInfo.iFactoryIndex - 1) );
        }
        yield break;
    }

    /// <summary>
    /// Wraps the reward's single item ID in a new list.
    /// </summary>
    private System.Collections.Generic.List<int> GetRewardList(stRewardSendTroopInfo info)
    {
        System.Collections.Generic.List<int> itemIDs = new System.Collections.Generic.List<int>();
        itemIDs.Clear();
        itemIDs.Add((int)info.itemID);

        return itemIDs;
    }

    public void UpdateInfo()
    {
        // Reloads the slot list from the server and redraws the main list in place, whatever the
        // callback reports.
        StartCoroutine(Core.Presenter.Get<SFManager>().GetSendTroopList((bSuccess) =>
        {            
            RefreshMainPage(false);
        }));
    }

    #region Page Option Function
    /// <summary>
    /// Opens the entry page with both pickers showing their placeholders and the map, character and
    /// weapon cleared; selectSolt is kept, because Click_slot sets it just before.
    /// </summary>
    public void ActiveEntryPage()
    {
        DeActiveCharacterInfo();
        DeActiveWeaponInfo();

        page[MAIN].SetActive(false);
        page[ENTRY].SetActive(true);
        ClearSelectValue();
        RefreshEntryPage();
    }

    private void RefreshEntryPage(bool isInit = true)
    {
        if (isInit == true)
        {
            // Sizes the map list from mapState.list and hands mapState to the scroll view.
            entryScrollview.Init<stSendTroopMapList>(mapState.list.Count, mapState);
        }
        else
        {
            entryScrollview.Refresh();
        }
    }

    /// <summary>
    /// Unlike ClearSelectValue alone, this also drops the chosen slot and resets mapState; it then
    /// restarts the throttle, so the first timer update comes 500 ms later.
    /// </summary>
    public void ActiveMainPage()
    {
        selectSolt = -1;
        mapState.Init();
        page[MAIN].SetActive(true);
        page[ENTRY].SetActive(false);
        ClearSelectValue();
        UpdateRefreshTimer();
        RefreshMainPage(true);       
    }

    private void ClearSelectValue()
    {
        selectCharacterISN = -1;
        selectWeaponISN = -1;
        selectmapIndex = -1;
        // Clearing the choices always disables the send button until CheckSendTroop enables it
        // again.
        UIUtil.SetButtonActive(uiSendTroopBtn, false);
    }

    public void Click_SelectWeapon()
    {
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_SelectWeapon);
        
        
    }

    public void Click_SelectCharacter()
    {
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_SelectCharacter);

        
    }

    /// <summary>
    /// Sends the chosen slot, map, character and weapon; the button is only enabled once
    /// CheckSendTroop finds all four set.
    /// </summary>
    public void Click_SendTroop()
    {
        //파견 임무 요청 리소스를 변경하고        
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_AlphaStop);
        StartCoroutine(Core.Presenter.Get<SFManager>().SetSendTroopInfo((int)selectSolt, (int)selectmapIndex, (long)selectCharacterISN, (long)selectWeaponISN, (bSuccess) =>
        {
            GlobalUI.instance.PopUpClose();
            if (bSuccess == true)
            {
                //로컬 알림을 등록한 다음, 
                AddLocalPush();
                //성공 메시지 팝업
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7034));
                //메인 페이지를 활성화한다.
                ActiveMainPage();
            }
            else
            {
                // The failure reason is read from the last web error code: a character or a weapon
                // already on dispatch each gets its own message, and any other error gets a
                // general one.
                eErrorCode errorCode = Core.Presenter.Get<WebProtocols>().ErrorCode;
                switch (errorCode)
                {
                    case eErrorCode.ERR_DISPATCH_USING_CHARACTER:
                        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7136));
                        break;
                    case eErrorCode.ERR_DISPATCH_USING_WEAPON:
                        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7137));
                        break;
                    default:
                        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7035));
                        break;
                }
            }            
        }));        
    }

    private void AddLocalPush()
    {
        // selectmapIndex holds the map ID passed to SelectMap, which is used here as the factory
        // key.
        dfSendTroopInfo map = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSendTroopInfo>((int)selectmapIndex);
        if (map == null)
        {
            return;
        }

        // Each map factory index has its own notification ID; for example, iFactoryIndex 3 gives
        // SENDTROOP_FACTORY_1 plus 2.
        eLocalPushIDs pushid = (eLocalPushIDs)(eLocalPushIDs.SENDTROOP_FACTORY_1 + map.iFactoryIndex -1);
        string mapName = Util.GetIntLanguageTable(map.iMapNameLanguageTable);
        string content = Util.GetIntLanguageTable(7038, mapName);
        
        // Cancelling first leaves only one pending notification per ID when the same map is
        // dispatched again.
        Core.Presenter.Get<PluginManager>().CancelLocalPush( pushid );
        // The notification is scheduled with the map's iTimeCost.
        Core.Presenter.Get<PluginManager>().AddLocalPush(pushid, "SFP", content, map.iTimeCost);
    }
    private void DeleteLocalPush(int slot_index)
    {
        Core.Presenter.Get<PluginManager>().CancelLocalPush((eLocalPushIDs)(eLocalPushIDs.SENDTROOP_FACTORY_1 + slot_index));
    }

    #endregion
    #region Page Control Function

    /// <summary>
    /// index is the row in mapState and mapID is the map's ID; when mapState rejects the row, the
    /// map choice is cleared and the button rechecked, so the earlier map does not stay selected.
    /// </summary>
    public bool SelectMap( int index,int mapID )
    {
        bool success = mapState.SelectMap(index);
        if (!success)
        {
            selectmapIndex = -1;
            CheckSendTroop();
            return false;
        }

        selectmapIndex = mapID;

        CheckSendTroop();
        return success;
    }

    /// <summary>
    /// Fills the weapon panel, closes the popup on top through PopUpClose, then rechecks the send
    /// button.
    /// </summary>
    public void SelectWeapon( long isn )
    {
        ActiveWeaponInfo();
        selectWeaponISN = isn;
        weaponItem.SetItem(isn, weaponClickType);
        GlobalUI.instance.PopUpClose();

        CheckSendTroop();
    }

    /// <summary>
    /// 캐릭터를 선택하면 호출되며 캐릭터는 셋팅만 하면 된다.
    /// </summary>
    /// <param name="isn"></param>
    public void SelectCharacter( long isn )
    {
        ActiveCharacterInfo();
        selectCharacterISN = isn;

        // The icon is looked up from the lobby player data for the chosen ISN, using the Slot
        // variant of the character icon.
        LobbyPlayer target = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(selectCharacterISN);
        characterIcon.spriteName = UIUtil.GetCharIcon(target.CharacterInvenData.itemcode, "Slot");
        GlobalUI.instance.PopUpClose();

        CheckSendTroop();
    }



    public void DeActiveWeaponInfo()
    {
        weaponState[ACTIVE].SetActive(false);
        weaponState[DEACTIVE].SetActive(true);                
    }

    public void ActiveWeaponInfo()
    {
        weaponState[ACTIVE].SetActive(true);
        weaponState[DEACTIVE].SetActive(false);        
    }

    public void DeActiveCharacterInfo()
    {
        characterState[ACTIVE].SetActive(false);
        characterState[DEACTIVE].SetActive(true);
    }

    public void ActiveCharacterInfo()
    {
        characterState[ACTIVE].SetActive(true);
        characterState[DEACTIVE].SetActive(false);        
    }

    /// <summary>
    /// Example: after ClearSelectValue all four values are -1, so the button is off; slot 0, map 2
    /// and two ISNs above 0 turn it on. Slot and map accept 0, but the ISNs must be above 0.
    /// </summary>
    private bool CheckSendTroop()
    {
        bool enable = (selectSolt>=0) &&
                      (selectmapIndex>=0) &&
                      (selectCharacterISN>0) &&
                      (selectWeaponISN>0);

        UIUtil.SetButtonActive(uiSendTroopBtn, enable);
        return enable;
    }
    #endregion
}
