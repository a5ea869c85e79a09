/*
 * Shows rewards received from mail in a paged grid whose slots are the existing children of
 * uiGrid. EnterPopUp stops particle effects, rebuilds the slot list through Init and empties the
 * reward list. After that, each AddListToIndex call merges or appends one reward, plays a sound
 * and redraws the current page. The prev and next buttons move pageno within 0..maxpage, and
 * GetBtnClick closes the popup only once per opening.
 */
using UnityEngine;
using System.Collections.Generic;

using Assets.Scripts.Cores;
using Assets.Scripts.Sound;
using Assets.Scripts.Utility;
using Assets.Scripts.User;

public class PopMailConfirmation : PopUpPage
{
    public UIGrid uiGrid;
    public GameObject bt_ok;
    /// <summary>
    /// Guards GetBtnClick. It stays true until EnterPopUp clears it, and the first click sets it
    /// again.
    /// </summary>
    private bool bGetClick;
    private int pageno;
    private int maxpage;
    public UIButton bt_pagebackbtn;
    public UIButton bt_pagenextbtn;
    public UIAtlas GoldAtlas;
    public UIAtlas kitAtlas;

    List<MailRewardItem> data = new List<MailRewardItem>();
    List<PopMailRewardItem> ui = new List<PopMailRewardItem>();
    /// <summary>
    /// Slots per page; Init replaces this value with the child count of uiGrid.
    /// </summary>
    int page_max_Item = 10;

    void Awake()
    {
        bGetClick = true;
    }

    private class MailRewardItem
    {
        public dfItemInfo item;
        public int cnt;
    }

    public void AddListToIndex(dfItemInfo itemInfo, int itemcnt)
    {
        MailRewardItem temp = new MailRewardItem();
        temp.item = itemInfo;
        temp.cnt = itemcnt;
        // Rewards with the same iFactoryIndex merge. Adding 3 of an item already held at 2 leaves
        // one entry with 5.
        for (int i = 0; i < data.Count; i++)
        {
            if (data[i].item.iFactoryIndex == itemInfo.iFactoryIndex)
            {
                data[i].cnt += temp.cnt;
                RefrushDraw();
                (Core.ScenePresenter as LobbyScene).UISound.Play("UI_MailReward", UISound.Trigger.Custom);
                return;
            }
        }
        data.Add(temp);
        (Core.ScenePresenter as LobbyScene).UISound.Play("UI_MailReward", UISound.Trigger.Custom);
        RefrushDraw();
    }

    public void Init()
    {
        pageno = 0;
        // Init must run before RefrushDraw, because the ui slots are filled only here. Each child
        // of uiGrid is expected to carry a PopMailRewardItem.
        page_max_Item = uiGrid.transform.childCount;
        ui.Clear();
        data.Clear();
        for (int i = 0; i < page_max_Item; i++)
        {
            ui.Add(uiGrid.transform.GetChild(i).GetComponent<PopMailRewardItem>());
            ui[i].gameObject.SetActive(false);
        }
        UIUtil.SetButtonActive(bt_pagebackbtn, false);
        UIUtil.SetButtonActive(bt_pagenextbtn, false);
    }

    public void RefrushDraw()
    {
        // maxpage is the last zero-based page at ten per page. 0 to 10 rewards give 0, 11 give 1,
        // and 21 give 2; Max keeps an empty list at 0.
        maxpage = Mathf.Max(data.Count - 1, 0) / 10;
        // With pageno 1 and 10 slots, the slots show data[10] to data[19]. Slots past the end of
        // the list are hidden.
        int startindex = pageno * page_max_Item;
        int faildsize = 0;
        for (int i = 0; i < page_max_Item; i++)
        {
            if (data.Count <= startindex + i) { ui[i].gameObject.SetActive(false); continue; }
            faildsize++;
            ui[i].gameObject.SetActive(true);
            ui[i].SetItem(data[startindex + i].item.itemcode, data[startindex + i].cnt);
        }
        // Reposition runs after the slots are toggled so the grid lays out only the active
        // entries.
        uiGrid.Reposition();

        UIUtil.SetButtonActive(bt_pagebackbtn, pageno > 0);
        UIUtil.SetButtonActive(bt_pagenextbtn, pageno < maxpage);
    }

    /// <summary>
    /// Only the child that matches the state stays active: child 0 for Normal, child 2 for
    /// Disabled, and none for any other state. The Disabled case needs the button to have at least
    /// three children.
    /// </summary>
    void SetBtnState(UIButton btn, UIButtonColor.State state)
    {
        btn.SetState(state, true);

        for (int i = 0; i < btn.transform.childCount; ++i)
        {
            btn.transform.GetChild(i).gameObject.SetActive(false);
        }

        if (UIButtonColor.State.Normal == state)
        {
            btn.transform.GetChild(0).gameObject.SetActive(true);
        }
        else if (UIButtonColor.State.Disabled == state)
        {
            btn.transform.GetChild(2).gameObject.SetActive(true);
        }
    }

    public void Btn_Prev()
    {
        // Clamped at 0. Effects stop only when the page actually changes.
        int prevno = Mathf.Max(pageno - 1, 0);
        if (pageno != prevno)
        {
            ResetEffect();
        }
        pageno = prevno;
        RefrushDraw();
    }

    public void Btn_Next()
    {
        // Clamped at maxpage, and effects reset only on a real page change.
        int nextno = Mathf.Min(pageno + 1, maxpage);
        if (pageno != nextno)
        {
            ResetEffect();
        }
        pageno = nextno;
        RefrushDraw();
    }

    private void ResetEffect()
    {
        // The true argument includes inactive children, so effects on hidden slots stop as well.
        ParticleSystem[] particleArray = uiGrid.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particleArray.Length; i++)
        {
            particleArray[i].Stop();
        }
    }

    public void GetBtnClick()
    {
        if (bGetClick)
            return;

        bGetClick = true;
        ClosePopUp();
    }

    public override void EnterPopUp()
    {
        ResetEffect();
        Init();
        data.Clear();
        // Enables GetBtnClick for this opening.
        bGetClick = false;
        bt_ok.SetActive(false);
        base.EnterPopUp();
    }

    public override void ClosePopUp()
    {
        // Resets paging so the next opening starts on the first page.
        pageno = 0;
        base.ClosePopUp();
    }
}
