/*
 * Shows items the player has just received and reveals them one at a time. EnterPopUp decodes its
 * type number, picks one of several window layouts and resets their slots; AddItem then queues
 * items, and can merge items that share an item code. OpenUI starts the reveal, after which Update
 * reveals each queued item 200 ms after the one before. A weapon pauses the sequence and opens a
 * separate weapon popup, whose close callback shows the held slot and resumes the sequence.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Sound;
using Assets.Scripts.Utility;

//아이템 획득 팝업
public class Pop_SingleGetWnd : PopUpPage
{
    /// <summary>
    /// One received item; uiindex is the slot it is drawn in, and it equals the item's position in
    /// data when the item is added.
    /// </summary>
    private class MailRewardItem
    {
        public string itemcode;
        public int cnt;
        public int uiindex;
        public ItemType itemtype;
        public long isn;
    }

    private enum ItemType
    {
        Normal = 0,
        Cartridge,
        Weapon,
    }

    public GameObject[] objGetWndType;
    public UIButton[] bt_ok;
    private UIGrid objselectGrid;
    private List<MailRewardItem> data = new List<MailRewardItem>();
    private List<PopMailRewardItem> ui = new List<PopMailRewardItem>();

    
    /// <summary>
    /// Earliest time at which the next queued item may be revealed.
    /// </summary>
    private System.DateTime showTextTimer;
    private System.TimeSpan waitSecond = new System.TimeSpan(0, 0, 0, 0, 200);
    /// <summary>
    /// Queue of data indices still to be revealed, front first.
    /// </summary>
    private List<int> showUIPool = new List<int>();
    /// <summary>
    /// True while waiting for OpenUI to start the reveal; Update does nothing while it is set.
    /// </summary>
    private bool canEvent;
    private int GetWndType;
    private int Btntype;
    private bool isOverlap;
    /// <summary>
    /// Set while the weapon popup is open, which pauses Update.
    /// </summary>
    private bool bCheckFx;

    #region popupPage override
    public override void EnterPopUp(int _type) 
    {
        base.EnterPopUp(_type);

        ClearGetterText();
        bCheckFx = false;
        // Decodes the three digits of _type: for 321 the window is 3 - 1 = 2, the button type is
        // 21 / 10 = 2, and the last digit 1 turns on merging.
        GetWndType = _type / 100 - 1;
        Btntype = _type % 100 / 10;
        isOverlap = _type % 10 == 1;

        InitGetWindow();
        // All OK buttons start hidden, because -1 is out of range for ShowButton.
        ShowButton(-1);
    }
    public override void ClosePopUp() 
    {
        base.ClosePopUp();
    }
    #endregion

    #region 아이템 추가 함수

    /// <summary>
    /// 보상 인벤토리에 아이템을 추가한다, 이 함수는 리스트에 아이템을 추가하는 함수이다. 
    /// PopUpClick을 사용하지 않는다.
    /// </summary>
    public void AddItem(string itemCode, int itemcnt, long isn)
    {       
        
        MailRewardItem item = new MailRewardItem();
        item.itemcode = itemCode;
        item.cnt = itemcnt;
        item.isn = isn;
        // With merging on, an item code seen before only adds to the earlier count, and nothing
        // new is drawn or queued.
        bool doNext = CheckAddOverlap(item);
        if (false == doNext)
            return;

        item.itemtype = ItemType.Normal;
        ItemType type = GetItemType(item.itemcode);
        item.itemtype = type;

        // Expects fewer items than the chosen window has child slots, since ui holds one entry per
        // child.
        ui[item.uiindex].gameObject.SetActive(true);
        if (objselectGrid != null)
            objselectGrid.Reposition();

        data.Add(item);        
        showUIPool.Add( item.uiindex );
        RefreshUI(data.Count);
    }

    bool CheckAddOverlap(MailRewardItem reward)
    {
        if (!isOverlap)
        {
            reward.uiindex = data.Count;
            return true;
        }

        // Looks for an earlier item with the same item code.
        int exitIndex = data.FindIndex((_reward) => _reward.itemcode.CompareTo(reward.itemcode) == 0);
        if ( exitIndex < 0 ) // 겹치는게 없다면
        {
            reward.uiindex = data.Count;
            return true;
        }
        else // 겹치는게 있다면
        {
            data[exitIndex].cnt += reward.cnt;
        }
        return false;
    }
    ItemType GetItemType(string itemcode)
    {
        ItemType rtn = ItemType.Normal;

        // The RR check comes before A, so the order of the prefix checks decides; codes that match
        // neither count as normal.
        if (itemcode.StartsWith("RR"))
        {
            rtn = ItemType.Cartridge;
        }
        else if (itemcode.StartsWith("A"))
        {
            rtn = ItemType.Weapon;
        }

        return rtn;
    }
    private void InitGetWindow()
    {
        ShowWindow((int)GetWndType);
        
        ui.Clear();
        data.Clear();
        // The chosen window's children become the slot list, each closed and hidden until items
        // arrive; the grid, if there is one, repositions them as they appear.
        objselectGrid = objGetWndType[GetWndType].GetComponent<UIGrid>();
        for (int i = 0, max = objGetWndType[GetWndType].transform.childCount; i < max; i++)
        {
            ui.Add( objGetWndType[GetWndType].transform.GetChild(i).GetComponent<PopMailRewardItem>() );
            ui[i].CloseUI();
            ui[i].gameObject.SetActive(false);
        }
    }

    void RefreshUI( int _drawCount )
    {
        int uiCnt = ui.Count;
        int drawCount = _drawCount;
        for (int i = 0; i < uiCnt; i++)
        {
            // Slots from _drawCount onward are closed and hidden, and the ones below it are shown.
            if (i >= drawCount)
            {                
                ui[i].CloseUI();
                ui[i].gameObject.SetActive(false);
            }
            else
            {
                ui[i].gameObject.SetActive(true);
            }            
        }
    }

    void PauseLineEffect()
    {
        for (int i = 0, max = objGetWndType[GetWndType].transform.childCount; i < max; i++)
        {
            ui[i].PauseLineEffect();
        }
    }

    void ResumeLineEffect()
    {
        for (int i = 0, max = objGetWndType[GetWndType].transform.childCount; i < max; i++)
        {
            ui[i].ResumeLineEffect();
        }
    }

    void ShowWindow(int type)
    {
        for (int i = 0; i < objGetWndType.Length; i++)
        {
            objGetWndType[i].gameObject.SetActive(false);
        }
        if (type < 0 || type >= objGetWndType.Length)
            return;
        objGetWndType[type].gameObject.SetActive(true);
    }

    public void ShowButton(int type)
    {
        for (int i = 0; i < bt_ok.Length; i++)
        {
            bt_ok[i].gameObject.SetActive(false);
        }
        if (type < 0 || type >= bt_ok.Length)
            return;
        bt_ok[type].gameObject.SetActive(true);
    }

    #endregion


    public void Click_OK()
    {
        ClosePopUp();

        // Button type 2 opens the mail popup after closing this one.
        if (Btntype == 2)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Mail);
        }

        UIUtil.ShowRankUpUI();
    }

    public int GetGetterObj()
    {
        // Returns the first slot whose objActive is inactive, or the last index if all are active;
        // for example, three slots with the first two active give 2.
        int max = objGetWndType[GetWndType].transform.childCount;
        int rtn = 0;

        for (int i = 0; i < max; i++)
        {
            rtn = i;
            
            if (ui[i].objActive.activeSelf == false)
                break;
        }

        return rtn;
    }

    /// <summary>
    /// UI가 활성화되면서 텍스트 애니메이션이 실행되야 하는 순간에 호출시켜주면 된다.
    /// </summary>
    public void OpenUI()
    {
        // If the reveal has not started, this reveals the front item now; once it is running, it
        // only queues another slot index for Update to show.
        if (canEvent)
        {
            if (showUIPool.Count > 0)
            {                
                ProcessShowGetterText();
                showUIPool.RemoveAt(0);
            }
        }
        else
        {
            //애니메이션 타이머로 대기중 이라면, 
            //대기 애니메이션으로 진입하게 만드는 아이템만 풀을 갱신시켜준다.
            int index = GetGetterObj();
            showUIPool.Add(index);
        }
    }



    #region temp code
    void ProcessShowGetterText()
    {
        // The queue holds data indices, and the slot to draw in is taken from the item.
        int idx = showUIPool[0];
        int uiindex = data[idx].uiindex;

        // Cartridges are drawn from their ISN, and all other items from item code and count.
        if (data[idx].itemtype == ItemType.Cartridge)
        {
            ui[uiindex].SetCartridge(data[idx].isn);
        }
        else
        {
            ui[uiindex].SetItem(data[idx].itemcode, data[idx].cnt);            
        }

        // A weapon also records its code and star count on LobbyUI and stops here without changing
        // canEvent; CloseSpecialItem shows its slot later.
        if (data[idx].itemtype == ItemType.Weapon)
        {            
            WeaponSpec spec = Core.Presenter.Get<SFManager>().GetWeaponSpec(data[idx].isn);
            int gunstar = spec.weaponGunStar;
            LobbyUI.instance.bIsJustResult = false;
            LobbyUI.instance.strNewItemcCode = data[idx].itemcode;
            LobbyUI.instance.iNewWeaponGunStar = gunstar;

            stopIndex = idx;
            OpenSpecialItem( data[idx].itemcode, gunstar );
            return;
        }

        ui[uiindex].ShowUI();
        canEvent = false;
        // Starts the 200 ms wait before Update may reveal the next item.
        showTextTimer = System.DateTime.Now + waitSecond;

        // A reveal of several items and a reveal of a single item play different sounds.
        if (data.Count > 1)
        {
            (Core.ScenePresenter as LobbyScene).UISound.Play("UI_MailReward", UISound.Trigger.Custom);
        }
        else
        {
            (Core.ScenePresenter as LobbyScene).UISound.Play("Exterminate_Finish", UISound.Trigger.Custom);
        }
    }

    public void ClearGetterText()
    {
        showUIPool.Clear();
        for (int i = 0, max = ui.Count; i < max; i++)
        {
            ui[i].CloseUI();
        }

        // Returns to waiting for OpenUI, with an empty queue.
        showTextTimer = System.DateTime.Now + waitSecond;
        canEvent = true;
    }

    private void OpenSpecialItem( string itemcode, int gunstar )
    {
        PauseLineEffect();
        bCheckFx = true;
        // CloseSpecialItem is passed in as the weapon popup's close callback.
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_GetWeapon, CloseSpecialItem);
    }

    private int stopIndex = -1;
    private void CloseSpecialItem()
    {
        ResumeLineEffect();
        bCheckFx = false;

        // Shows the slot held back for the weapon and restarts the 200 ms wait, so the queue
        // carries on.
        ui[stopIndex].ShowUI();
        canEvent = false;
        showTextTimer = System.DateTime.Now + waitSecond;

        (Core.ScenePresenter as LobbyScene).UISound.Play("UI_MailReward", UISound.Trigger.Custom);
        stopIndex = -1;
    }

    void Update()
    {
        if (bCheckFx)
            return;

        if (canEvent)
            return;

        // Reveals the front item once its wait has passed, then removes it from the queue.
        if (showUIPool.Count > 0)
        {
            if (System.DateTime.Now < showTextTimer)
                return;

            ProcessShowGetterText();
            showUIPool.RemoveAt(0);
        }
    }
    #endregion
}
