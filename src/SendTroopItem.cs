/*
 * Scroll-list row for one dispatch slot, drawn from the user's sendTroopData at the row's data
 * index. A slot with a map (mapNum above 0) shows the map title, character and weapon, plus a
 * countdown that UpdateTimer refreshes and that switches between the immediate and complete
 * buttons. A slot without a map shows an entry button, or a purchase button from troopsNum onward.
 * Clicks forward to POP_SendTroopsMain with the stored dataIndex.
 */
using UnityEngine;
using System;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using Assets.Scripts.User;
using Protocol;

public class SendTroopItem : HM_ScrollObject
{
    private const string buySlotCode = "FZ010001";

    /// <summary>
    /// These are indexes into btGroup, so the inspector array must hold the four buttons in this
    /// order.
    /// </summary>
    private const int Bt_Immediate = 0;
    private const int Bt_Complete = 1;
    private const int Bt_Entry = 2;
    private const int Bt_Buy = 3;

    public UIToggle toggleState;

    public UILabel uiTitle;
    public UISprite uiCharacter;
    public UISprite uiWeapon;

    public UISlider uiTimerSlider;
    public UILabel uiTimerText;
    public UILabel uiTimerSubText;

    public UIButton[] btGroup;
    public UI_BuyEventButton btBuySlot;

    /// <summary>
    /// Stays -1 until the first Draw, and UpdateTimer does nothing while it is negative.
    /// </summary>
    private int dataIndex = -1;

    public override void Draw(object data, poolingInfo drawData)
    {
        dataIndex = drawData.dataIndex;
        User user = Core.Singleton.Get<GameRegistry>().User;

        // b checks that the index lies inside sendTroopData, and b2 also needs a map. An entry
        // with mapNum 0 or less is drawn as an empty slot.
        bool b = 0 <= dataIndex && user.sendTroopData.Count > dataIndex;
        bool b2 = b && user.sendTroopData[dataIndex].mapNum > 0;
        toggleState.value = b2;

        if (b2 == false)
        {
            DeActiveSlot(drawData);
            return;
        }
        
        if (b == true)
        {
            SetItem(user.sendTroopData[dataIndex]);
        }
    }

    private void DeActiveSlot(poolingInfo drawData)
    {
        User user = Core.Singleton.Get<GameRegistry>().User;
        // With troopsNum 3, index 3 shows the buy button and index 2 shows the entry button.
        if (user.troopsNum <= dataIndex)
        {
            ActiveBuySlot();
        }
        else
        {
            ActiveStartSendTroop();
        }
    }

    /// <summary>
    /// If the map info, lobby character or inventory weapon is missing, the method returns and the
    /// row's widgets keep whatever they showed before.
    /// </summary>
    private void SetItem(stSendTroopInfo info)
    {
        if (info == null)
            return;

        dfSendTroopInfo mapInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSendTroopInfo>(info.mapNum);
       
        if (mapInfo == null)
            return;

        GameRegistry g = Core.Singleton.Get<GameRegistry>();
        LobbyPlayer cInfo = g.GetLobbyPlayer(info.c_isn);
        
        WeaponInven gInfo = g.User.WeaponInvenData.Find((WeaponInven _weapon) =>
        {
            return _weapon.isn == info.g_isn;
        });

        if (cInfo == null)
            return;

        // WeaponInven is a struct: Find answers an empty one (isn 0) when nothing matches, so a
        // weapon missing from the inventory ends here.
        if (gInfo.isn != info.g_isn)
            return;

        string strTitle = Util.GetStringLanguageTable(mapInfo.iMapNameLanguageTable);
        uiTitle.text = Util.GetIntLanguageTable(7026, "ffffff", strTitle, "0e82ff");

        uiCharacter.spriteName = UIUtil.GetCharIcon(cInfo.CharacterInvenData.itemcode, "Slot");
        uiWeapon.spriteName = UIUtil.GetGunIcon(gInfo.itemcode);

        UpdateTimer();
    }

    public void UpdateTimer()
    {
        if (dataIndex < 0) return;
        GameRegistry g = Core.Singleton.Get<GameRegistry>();


        // Once nowTime passes endTime, the bar is full and the complete button replaces the
        // immediate one.
        bool b = g.User.sendTroopData[dataIndex].endTime < g.nowTime;
        
        if(b == true)
        {
            uiTimerSlider.value = 1;
            uiTimerText.text = string.Empty;
            uiTimerSubText.text = Util.GetStringLanguageTable(7022);
            ActiveComplete();
            return;
        }

        stSendTroopInfo info = g.User.sendTroopData[dataIndex];
        dfSendTroopInfo mapInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSendTroopInfo>(info.mapNum);

        TimeSpan restTime = info.endTime - g.nowTime;
        // Wrapping the span's ticks in a DateTime lets it be printed with a time format, so 1h 5m
        // 3s remaining shows 01:05:03.
        DateTime stringTime = new DateTime(restTime.Ticks);

        // This is the share of the map's time cost still left. 15 minutes left of a 60-minute cost
        // gives 0.25, so the bar shows 0.75.
        double time = restTime.TotalMinutes / mapInfo.iTimeCost;
        
        uiTimerSlider.value = 1 - (float)time;
        uiTimerText.text = stringTime.ToString("HH:mm:ss");
        uiTimerSubText.text = Util.GetStringLanguageTable(7077);

        ActiveImmediate();
    }

    private void ActiveStartSendTroop()
    {
        btGroup[Bt_Entry].gameObject.SetActive(true);
        btGroup[Bt_Buy].gameObject.SetActive(false);
    }

    private void ActiveBuySlot()
    {
        stStoreInfo item = Core.Presenter.Get<SFManager>().GetStoreInfo(buySlotCode, 1);
        
        // The buy button is initialised only while its money array is empty.
        if(btBuySlot.money.Length == 0)
        {
            btBuySlot.Init();
        }

        btBuySlot.Setbutton(item);

        btGroup[Bt_Entry].gameObject.SetActive(false);
        btGroup[Bt_Buy].gameObject.SetActive(true);
    }

    private void ActiveImmediate()
    {
        btGroup[Bt_Immediate].gameObject.SetActive(true);
        btGroup[Bt_Complete].gameObject.SetActive(false);
    }
    
    private void ActiveComplete()
    {
        btGroup[Bt_Immediate].gameObject.SetActive(false);
        btGroup[Bt_Complete].gameObject.SetActive(true);
    }

    public void Click_Entry()
    {
        POP_SendTroopsMain.instance.Click_slot(dataIndex);
    }

    public void Click_Reward()
    {
        POP_SendTroopsMain.instance.Click_Reward(dataIndex, false);
    }

    public void Click_PassReward()
    {
        GameRegistry g = Core.Singleton.Get<GameRegistry>();
        double time = g.User.sendTroopData[dataIndex].Remaining_time_Min;

        // Immediate completion costs 30% of the remaining minutes, rounded up. With 25 minutes
        // left that is 7.5, so the price is 8.
        int price = (int)Math.Ceiling(time * 0.3f);

        // The reward is claimed with its pass flag set only after the message popup calls back.
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_MessageStep, _Click_PassReward, Util.GetIntLanguageTable(7078, price));
    }

    private void _Click_PassReward()
    {
         POP_SendTroopsMain.instance.Click_Reward(dataIndex, true);
    }

    public void Click_buy()
    {
        dfItemInfo item = Core.Presenter.Get<GameFactory>().GetItemInfo(buySlotCode);
        dfShopInfo shopItem = Core.Presenter.Get<SFManager>().GetShopInfo(item.iFactoryIndex);

        // Registers the slot purchase with SFManager before POP_Buy opens, and the buy callback
        // then refreshes POP_SendTroopsMain.
        Core.Presenter.Get<SFManager>().SetBuyItemId(shopItem, item.iFactoryIndex, shopItem.iItemCount);

        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Buy, _Click_buy);
    }

    private void _Click_buy()
    {
        POP_SendTroopsMain.instance.UpdateInfo();
    }
}
