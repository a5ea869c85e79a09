/*
 * Holds one mail category's list of mail sequence numbers and keeps its item count and page count
 * in step with each add, remove or clear. Refrush reads the user's mail table to decide whether
 * the category's new-mark sprite shows, and sets its count label. CreateMail builds MailItem rows
 * from a LobbyGrid and numbers them in the order they were created.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.GameNetwork;
using Assets.Scripts.Utility;

[Serializable]
public class tMailCategoryInfo
{
    public PopMail.EMailType mail_type = PopMail.EMailType.None;  //메일 종류
    public int max_page_num
    {
        get;
        private set;
    }
    public int countitem
    {
        get;
        private set;
    }
    public bool isnewdata
    {
        get;
        private set;
    }
    public List<Maildata> datas               //실제 데이터 - 메일번호
    {
        get;
        private set;
    }

    //UnityEditor에서 사용됨.
    public UISprite s_newmark = null;
    public UIToggle bt_toggle = null;
    public UILabel l_count = null;


    public tMailCategoryInfo()
    {
        mail_type = PopMail.EMailType.None;
        datas = new List<Maildata>();
        datas.Clear();
    }
    public tMailCategoryInfo(PopMail.EMailType _mailtype)
    {
        mail_type = _mailtype;
        datas = new List<Maildata>();
        datas.Clear();
    }

    ~tMailCategoryInfo()
    {
        if (datas != null)
        {
            datas.Clear();
            datas = null;
        }
    }

    //데이터 추가.
    public void AddData(long _dataindex)
    {
        datas.Add(new Maildata(_dataindex));
        countitem = datas.Count;
        // The page count rounds up. With PopMail.createcount at 5, 12 mails give ceil(12/5) = 3
        // pages, and zero mails give 0 pages.
        max_page_num = Mathf.CeilToInt((float)countitem / (float)PopMail.createcount);
    }

    public void RemoveData(int _categoryindex)
    {
        // The entry is removed from the user's MailDatas by its sequence number before RemoveAt
        // runs, so datas[_categoryindex] still refers to the mail being deleted; the index must be
        // valid at that point.
        Core.Singleton.Get<GameRegistry>().User.MailDatas.Remove(datas[_categoryindex].dataseq);
        datas.RemoveAt(_categoryindex);
        countitem = datas.Count;
        max_page_num = Mathf.CeilToInt((float)countitem / (float)PopMail.createcount);
    }

    //카테고리 클리어.
    public void ClearCategory()
    {
        datas.Clear();
        countitem = 0;
        max_page_num = Mathf.CeilToInt((float)countitem / (float)PopMail.createcount);
    }

    //새로고침.
    public void Refrush()
    {
        CheckUI();
    }

    private void CheckUI()
    {
        // The mark shows when any mail in the category has view_f false. Each dataseq is looked up
        // in User.MailDatas and is expected to be present there.
        if (datas.Count <= 0) { isnewdata = false; }
        else
        {
            isnewdata = false;
            for (int i = 0; i < datas.Count; i++)
            {
                if (!Core.Singleton.Get<GameRegistry>().User.MailDatas[datas[i].dataseq].view_f) { isnewdata = true; }
            }
        }
        // s_newmark and l_count are assigned in the editor and must be set before Refrush is
        // called.
        s_newmark.gameObject.SetActive(isnewdata);
        // The label is capped at 99, so 150 mails show as 99.
        l_count.text = Mathf.Min(countitem, 99).ToString();
    }
}

[Serializable]
public class CreateMail
{

    public UIScrollView scrollview;
    public LobbyGrid lobbygrid;
    //UnityEditor에서 사용됨.

    public CreateMail()
    {
        uis = new List<MailItem>();
        uis.Clear();
    }

    public List<MailItem> uis
    {
        get;
        private set;
    }

    ~CreateMail()
    {
        if (uis != null)
        {
            uis.Clear();
            uis = null;
        }
    }

    public void AddUi()
    {
        GameObject tempUi = lobbygrid.AddItem();
        MailItem tempItem = tempUi.GetComponent<MailItem>();
        // Rows without a MailItem component are destroyed and not counted, so uiindex stays equal
        // to the row's position in uis.
        if (tempItem == null) { UnityEngine.Object.Destroy(tempUi); return; }
        // New rows start hidden until they are filled.
        tempUi.SetActive(false);
        tempItem.uiindex = uis.Count;
        uis.Add(tempItem);
    }

    public void ReflashData()
    {

    }
}
