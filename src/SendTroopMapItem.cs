/*
 * Scroll-list row for one dispatch map, taken from the stSendTroopMapList passed to Draw. It shows
 * the map's name, image and time cost, and locks any map that already has a dispatch entry. Clicks
 * on unlocked maps go to POP_SendTroopsMain.SelectMap, and its result sets the toggle.
 */
using System;
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using Assets.Scripts.User;

public class SendTroopMapItem : HM_ScrollObject
{
    public UILabel uiTitle;
    public UISprite uiMap;
    public UILabel uiTimeCost;
    public UIToggle uiSelect;
    public GameObject uiLock;

    /// <summary>
    /// Both formats are static and shared by all rows. They are built from language strings on a
    /// Draw call while hourFormat is empty.
    /// </summary>
    private static string hourFormat = null;
    private static string hoursecFormat;
    private int mapID = -1;
    private int drawIndex = -1;
    private bool isDispatch;

    public override void Draw(object data, poolingInfo drawData)
    {
        drawIndex = drawData.dataIndex;

        if (string.IsNullOrEmpty(hourFormat))
        {
            // The backslash makes the first character of each language string literal text, placed
            // after the H hour and m minute specifiers.
            hourFormat = "H\\" + Util.GetStringLanguageTable(7031);
            hoursecFormat = hourFormat + "m\\" + Util.GetStringLanguageTable(7032);
        }

        stSendTroopMapList rListData = GetReference<stSendTroopMapList>(data);
        if (rListData == null) return;

        SetItem(rListData.list[drawData.dataIndex]);
    }

    private void SetItem(stSendTroopMapData mapData)
    {
        mapID = mapData.MapID;
        isDispatch = isDispatching();
        dfSendTroopInfo mapInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSendTroopInfo>(mapID);

        if (mapInfo == null)
            return;

        uiTitle.text = Util.GetStringLanguageTable(mapInfo.iMapNameLanguageTable);
        uiMap.spriteName = mapInfo.strMapImage;
        uiTimeCost.text = GetTimeCost(mapInfo.iTimeCost);
        uiLock.SetActive(isDispatch);
        uiSelect.value = mapData.isSelect;
    }

    private bool isDispatching()
    {
        bool b = false;

        User user = Core.Singleton.Get<GameRegistry>().User;
        stSendTroopInfo item = user.sendTroopData.Find((stSendTroopInfo _item) =>
        {
            return _item.mapNum == mapID;
        });

        // Any dispatch entry on this map locks the row, which also makes Click_Map ignore clicks
        // on it.
        b = (item != null);

        return b;
    }

    private string GetTimeCost(int timecost)
    {
        TimeSpan time = new TimeSpan(0, timecost, 0);
        
        // Any positive cost uses the hour-and-minute format. For example, 90 minutes becomes a
        // DateTime of 1:30, printed as hour 1 and minute 30.
        string format = time.TotalMinutes > 0d ? hoursecFormat : hourFormat;
        DateTime temp = new DateTime(time.Ticks);
        string result = Util.GetIntLanguageTable(7027, temp.ToString(format));

        return result;
    }

    public void Click_Map()
    {
        if (isDispatch == true) return;

        bool b = POP_SendTroopsMain.instance.SelectMap(drawIndex, mapID);
        uiSelect.value = b;
    }
}
