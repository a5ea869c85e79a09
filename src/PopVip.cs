/*
 * Shows VIP benefit pages, one per VIP level. The first EnterPopUp runs Init, which builds 15
 * benefit rows and 10 reward rows, counts the VIP levels and gathers the levels that open quests.
 * EnterPopUp then shows the current and next level with point progress, and opens the page for the
 * user's level. PrevPage and NextPage move crtVipPage, and SettingVipData redraws both lists.
 * Click_Reward asks for the daily VIP reward, and isProcessing stops repeat clicks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.User;
using Assets.Scripts.Cores;

public class PopVip : PopUpPage
{
    public LobbyGrid Passivelobbygrid;
    public LobbyGrid OnceRewardlobbygrid;
    public UIButton PrevButton;
    public UIButton NextButton;

    public UISprite uiVipNum;
    public UILabel uiCurrentVIP;
    public UILabel uiNextVIP;
    public UILabel uiTotalPoint;
    public UILabel uiUserPoint;
    public UISlider uiCrtPrecent;
    public GameObject objNextVIP;

    bool isInit;
    bool isProcessing;

    int crtVipPage;
    int vipCount;

    /// <summary>
    /// Entry i is the text for eVIPType column i, as used by isPossible and _SettingText. Each
    /// {0:D} receives that column's value.
    /// </summary>
    string[] _vipText = { 
					"별 1개 클리어로도 섬멸 가능",
					"매일 섬멸권 {0:D}개 지급",
					"스태미나 일일 구매 가능 횟수 {0:D}회",
					"골드 일일 구매 가능 횟수 {0:D}회",
					"친구 데려 가기 골드 보상 {0:D}% 증가",
					"용병 슬롯 {0:D}개 추가",
					"섬멸 즉시 완료 기능 사용 가능",
					"대전골드 {0:D}% 추가 획득",
					"스토리 모드 일반 난이도 {0:D}회 초기화",
					"스토리 모드 어려움 난이도 {0:D}회 초기화",
					"특수 임무 입장 횟수 {0:D}회 증가",
					"협동 임무 부활 비용 {0:D}% 감소",
					"보급품뽑기(일반) 무료뽑기 횟수 {0:D}회 증가",
					"카트리지 가챠 무료 뽑기 시간 {0:D}% 단축",
					"VIP 퀘스트 오픈" };
    
    List<VipPassiveItem> passiveItem = new List<VipPassiveItem>();
    List<VipPassiveItem> onceRewardItem = new List<VipPassiveItem>();

    Dictionary<int, int> openVipQuest = new Dictionary<int, int>();

    public override void EnterPopUp()
    {
        if (!isInit)
        {
            Init();
        }

        var uObj = Core.Singleton.Get<GameRegistry>().User;

        // The user's level is capped at vipCount. At the top level, current and next are therefore
        // the same level.
        int crtLevel = Mathf.Min((int)Core.Singleton.Get<GameRegistry>().User.VIP_Level, vipCount);
        int nextLevel = Math.Min(crtLevel + 1, vipCount);

        dfVIPInfo crtInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfVIPInfo>(crtLevel);
        dfVIPInfo nextInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfVIPInfo>(nextLevel);

        uiCurrentVIP.text = crtLevel.ToString();
        uiNextVIP.text = Math.Min(crtLevel + 1, vipCount).ToString();

        // At the top level the next-level block is hidden and "MAX" replaces the point count.
        if (crtLevel + 1 > vipCount)
        {
            objNextVIP.SetActive(false);
            uiUserPoint.text = "MAX";
        }
        else
        {
            objNextVIP.SetActive(true);
            uiUserPoint.text = uObj.total_jewel.ToString() + "/" + nextInfo.iTotalPoint;
        }

        // Progress equals jewels above the current threshold divided by the gap to the next. With
        // thresholds of 100 and 300 and 200 jewels, that gives 0.5. The value is capped at 1.
        float precent = (float)(uObj.total_jewel - crtInfo.iTotalPoint) / (float)(nextInfo.iTotalPoint - crtInfo.iTotalPoint);
        uiCrtPrecent.value = Mathf.Min(precent, 1.0f);

        SetCurrent();

        base.EnterPopUp();
    }

    void Init()
    {
        // The 15 rows match the 15 benefit texts; row i always shows column i.
        for (int i = 0; i < 15; i++)
        {
            GameObject tobj = Passivelobbygrid.AddItem();
            VipPassiveItem vippassiveItem = tobj.GetComponent<VipPassiveItem>();
            passiveItem.Add(vippassiveItem);
        }

        for (int i = 0; i < 10; ++i)
        {
            GameObject tobj = OnceRewardlobbygrid.AddItem();
            VipPassiveItem vipOnceItem = tobj.GetComponent<VipPassiveItem>();
            onceRewardItem.Add(vipOnceItem);
        }

        Passivelobbygrid.GetComponent<UIGrid>().repositionNow = true;
        Passivelobbygrid.transform.parent.GetComponentInParent<UIScrollView>().ResetPosition();

        // The table count less one gives the page count, so 11 entries give pages 1 to 10.
        vipCount = Core.Presenter.Get<GameFactory>().GetFactoryItemCount<dfVIPInfo>() - 1;

        List<dfQuestInfo> quests = new List<dfQuestInfo>();
        Core.Presenter.Get<GameFactory>().GetFactoryItems(ref quests);

        foreach (dfQuestInfo quest in quests)
        {
            int key = quest.iVIPLevel;
            // Each positive VIP level is stored once, under itself as both key and value. Only key
            // lookups are used.
            if (quest.iVIPLevel > 0 && !openVipQuest.ContainsKey(key))
            {
                openVipQuest.Add(key, key);
            }
        }

        isInit = true;
    }

    public void PrevPage()
    {
        // PrevPage stops at 1 and NextPage at vipCount. SettingVipData also hides the button at
        // each end.
        crtVipPage = Math.Max(crtVipPage - 1, 1);
        SettingVipData();
    }

    public void NextPage()
    {
        crtVipPage = Math.Min(crtVipPage + 1, vipCount);
        SettingVipData();
    }

    public void SetCurrent()
    {
        crtVipPage = (int)Core.Singleton.Get<GameRegistry>().User.VIP_Level;
        // A user at VIP level 0 still sees page 1.
        crtVipPage = Math.Max(crtVipPage, 1);
        SettingVipData();
    }

    private void SettingVipData()
    {
        PrevButton.gameObject.SetActive(crtVipPage > 1);
        NextButton.gameObject.SetActive(crtVipPage < vipCount);
        _SettingPassive();
        _SettingOnceReward();
    }

    private void _SettingPassive()
    {
        dfVIPInfo viplevelInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfVIPInfo>(crtVipPage);

        uiVipNum.spriteName = "Icon_VIP_n" + crtVipPage;
        uiTotalPoint.text = viplevelInfo.iTotalPoint.ToString();

        int listNum = 0;

        int possible = 0;
        // Rows with a value of 0 or less are hidden, and the visible rows are numbered in order.
        // If only columns 0 and 2 apply, they show as 1 and 2.
        for (int i = 0; i < passiveItem.Count; ++i)
        {
            possible = isPossible(viplevelInfo, i);
            passiveItem[i].gameObject.SetActive(possible > 0);
            if (possible <= 0)
                continue;

            _SettingText(i, possible, listNum + 1);
            listNum += 1;
        }

        Passivelobbygrid.GetComponent<UIGrid>().repositionNow = true;
        Passivelobbygrid.transform.parent.GetComponentInParent<UIScrollView>().ResetPosition();
    }

    private void _SettingOnceReward()
    {
        dfVIPInfo viplevelInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfVIPInfo>(crtVipPage);

        for (int i = 0; i < onceRewardItem.Count; ++i)
        {
            // A reward row is hidden when it lies past the OnceReward array, has a count of 0 or
            // less, or has an unknown item code, so at most 10 are shown.
            if (i >= viplevelInfo.OnceReward.Length)
            {
                onceRewardItem[i].gameObject.SetActive(false);
                continue;
            }

            if (viplevelInfo.OnceReward[i].count <= 0)
            {
                onceRewardItem[i].gameObject.SetActive(false);
                continue;
            }

            dfItemInfo item = Core.Presenter.Get<GameFactory>().GetItemInfo(viplevelInfo.OnceReward[i].itemcode);
            if (item == null)
            {
                onceRewardItem[i].gameObject.SetActive(false);
                continue;
            }

            onceRewardItem[i].gameObject.SetActive(true);

            onceRewardItem[i].uiText.text = item.strRepresentName;
            onceRewardItem[i].uiNum.text = viplevelInfo.OnceReward[i].count.ToString();
        }

        OnceRewardlobbygrid.GetComponent<UIGrid>().repositionNow = true;
        OnceRewardlobbygrid.transform.parent.GetComponentInParent<UIScrollView>().ResetPosition();
    }


    private int isPossible(dfVIPInfo info, int column)
    {
        // The row index is cast straight to eVIPType, so the enum order must match the text order.
        // Ratio fields are turned into percents, so 0.15 gives 15. RevivalCost is truncated
        // without scaling. OpenVIPQuest checks the page shown, not the user's level.
        eVIPType type = (eVIPType)column;
        int ret = 0;
        switch (type)
        {
            case eVIPType.OneStarClear: ret = info.bOneStarClear ? 1 : 0; break;
            case eVIPType.DailyTicket: ret = info.iDailyTicket; break;
            case eVIPType.DailyStemina: ret = info.iDailyStamina; break;
            case eVIPType.DailyGold: ret = info.iDailyGold; break;
            case eVIPType.RetainGold: ret = (int)(info.fRetainGold * 100.0f); break;
            case eVIPType.MercSlot: ret = info.iMercSlot; break;
            case eVIPType.PvPGold: ret = (int)(info.fPvPGold * 100.0f); break;
            case eVIPType.ResetPveNormal: ret = info.iResetPveNormal; break;
            case eVIPType.ResetPveHard: ret = info.iResetPveHard; break;
            case eVIPType.SpecialModeCnt: ret = info.iSpecialModeCnt; break;
            case eVIPType.RevivalCost: ret = (int)info.fRevivalCost; break;
            case eVIPType.FreeGoldCnt: ret = info.iFreeGoldCnt; break;
            case eVIPType.FreeCartridgeTime: ret = (int)(info.fFreeCartridgeTime * 100.0f); break;
            case eVIPType.OpenVIPQuest: ret = openVipQuest.ContainsKey(crtVipPage) ? 1 : 0; break;

            default: ret = 0; break;
        }

        return ret;
    }

    void _SettingText(int column, int value, int listNum)
    {
        // The value fills the {0:D} slot, so 3 gives "3".
        passiveItem[column].uiText.text = string.Format(_vipText[column], value);
        passiveItem[column].uiNum.text = listNum.ToString();
    }

    public override void ClosePopUp()
    {
        base.ClosePopUp();
    }

    public void Click_Reward()
    {
        // Ignores clicks while a request is still running.
        if (isProcessing)
            return;

        StartCoroutine(_ProcessReward());
    }

    IEnumerator _ProcessReward()
    {
        isProcessing = true;
        // The input-blocking popup closes at the start of the callback, before the result message
        // is shown.
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_AlphaStop);
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetDailyVIPReward(
            (bool bSuccess) =>
            {
                GlobalUI.instance.PopUpClose();

                if (bSuccess)
                {
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, "VIP 보상 지급이 완료 되었습니다.");
                }
                else
                {
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, "보상 지급 실패\n잠시 후 다시 시도해주세요.");
                }
            }));
        // The flag is cleared after the request finishes, whether it succeeded or failed.
        isProcessing = false;
    }
}
