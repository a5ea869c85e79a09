/*
 * Manages event missions. Mission rows live in the user's eventMissiondata list, their definitions
 * come from dfEventMissionInfo factory items, and registry.eventMissionList supplies each event's
 * date window, which is checked against registry.nowTime. Refresh fetches the data from the web
 * layer, rebuilds the shown list through the base class, and recounts the badge number stored in
 * User.evtMissionCnt. Reward runs a chain of steps: the server claim, a DailyClear accrual, a
 * possible rank-up flag, a Refresh and a mail read. The isRewarding flag stays set for the whole
 * chain so that RefreshUI leaves the popup alone.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Quest;
using Assets.Scripts.Utility;
using UnityEngine;
using System;
using Assets.Scripts.User;

public class MissionProc_Event : Mission_BaseManager
{
    public MissionProc_Event()
        : base(eMissionManager.EventMission,
        eMissionLayer.EventMission)
    {

    }

    public override void Init()
    {
        base.Init();
    }

    public override eMissionManager GetProcType()
    {
        return eMissionManager.EventMission;
    }

    /// <summary>
    /// Any exception from the list lookup, such as an index out of range, is caught, and
    /// default(MissionData) is returned instead.
    /// </summary>
    public override MissionData GetMissionData(int index)
    {
        try
        {
            return Core.Singleton.Get<GameRegistry>().User.eventMissiondata[index];
        }
        catch
        {
            return default(MissionData);
        }
    }

    /// <summary>
    /// Any exception thrown by the factory lookup is swallowed, so callers must handle a null
    /// result.
    /// </summary>
    public override dfQuestFactoryItemBase GetMissionFactoryItem(int index)
    {
        try
        {
            return Core.Presenter.Get<GameFactory>().GetFactoryItem<dfEventMissionInfo>(index);
        }
        catch
        {
            return null;
        }
    }

    public override dfFactoryBase GetFactoryItems()
    {
        return Core.Presenter.Get<GameFactory>().GetFactoryItems<dfEventMissionInfo>();
    }

    public override IEnumerator GetEnumerator()
    {
        return Core.Singleton.Get<GameRegistry>().User.eventMissiondata.GetEnumerator();
    }

    /// <summary>
    /// The user's event list gets a new EventMissionData built from data before the base class does
    /// its own bookkeeping, and the base return value is passed through unchanged.
    /// </summary>
    protected override int AddTempMissionData(MissionData data)
    {
        Core.Singleton.Get<GameRegistry>().User.eventMissiondata.Add(new EventMissionData(data));

        return base.AddTempMissionData(data);
    }

    /// <summary>
    /// A mission passes only when the item is a dfEventMissionInfo, its factory index is in
    /// eventMissionList, and nowTime falls inside the window with both ends included. With
    /// startDate 10 and endDate 20, a nowTime of 10, 15 or 20 passes and a nowTime of 21 fails. The
    /// data argument is not read.
    /// </summary>
    protected override bool CheckConditions
        (dfQuestFactoryItemBase factoryItem, MissionData data)
    {
        GameRegistry registry = Core.Singleton.Get<GameRegistry>();
        dfEventMissionInfo factoryData = factoryItem as dfEventMissionInfo;

        if (factoryData == null)
        {
            return false;
        }
        
        if (!registry.eventMissionList.ContainsKey(factoryData.iFactoryIndex))
        {
            return false;
        }

        EventMissionInfo info = registry.eventMissionList[factoryData.iFactoryIndex];

        if (info.startDate > registry.nowTime || info.endDate < registry.nowTime)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// This check has a side effect: when the key is known, it sets clear_f from the stored count.
    /// For example, clear_count 3 against a required clear_Count of 3 gives clear_f true, while 2
    /// gives false. It returns false without touching data if the key is missing.
    /// </summary>
    public bool ContainEventData(EventMissionData data)
    {
        if (data == null)
        {
            return false;
        }

        GameRegistry registry = Core.Singleton.Get<GameRegistry>();
        int key = data.mission_Key;
        if (!registry.eventMissionList.ContainsKey(key))
        {
            return false;
        }

        data.clear_f =
            data.clear_count >= registry.eventMissionList[key].clear_Count;
        return true;
    }

    /// <summary>
    /// The checks run in order: the factory entry must exist, then ContainEventData refreshes
    /// clear_f and confirms the key, then CheckConditions applies the date window. The first
    /// failure returns false.
    /// </summary>
    public bool CheckCondition(EventMissionData data)
    {
        if (data == null)
        {
            return false;
        }

        dfEventMissionInfo missionInfo =
            Core.Presenter.Get<GameFactory>().GetFactoryItem<dfEventMissionInfo>(data.mission_Key);

        if (missionInfo == null)
        {
            return false;
        }

        bool isContains =
            this.ContainEventData(data);

        if (!isContains)
        {
            return false;
        }

        isContains = CheckConditions(missionInfo, data);
        return isContains;
    }

    /// <summary>
    /// Applies the same inclusive date window as CheckConditions, but to an info record directly,
    /// and it also requires a matching factory entry.
    /// </summary>
    public bool CheckEventInfo(EventMissionInfo data)
    {
        if (data == null)
        {
            return false;
        }

        dfEventMissionInfo missionInfo =
            Core.Presenter.Get<GameFactory>().GetFactoryItem<dfEventMissionInfo>(data.mission_Key);

        if (missionInfo == null)
        {
            return false;
        }

        GameRegistry registry = Core.Singleton.Get<GameRegistry>();

        if(data.startDate > registry.nowTime || data.endDate < registry.nowTime)
        {
            return false;
        }

        return true;
    }

    public override List<object> GetQuestInfo(Quest_Data[] _data)
    {
        List<object> origin_data = base.GetQuestInfo(_data);

        return origin_data;
    }

    /// <summary>
    /// The mission key packs the event number into the hundreds and above, and the mission number
    /// into the last two digits. For example, 1203 becomes event 12, mission 3.
    /// </summary>
    public override IEnumerator Reward(int mission_key, Action<bool> onComplete = null)
    {
        isRewarding = true;
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_AlphaStop);

        User user = Core.Singleton.Get<GameRegistry>().User;
        int prevLevel = user.Level;

        int event_no = mission_key / 100;
        int mission_no = mission_key % 100;

        bool success = false;
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().RewardEventMission(event_no, mission_no, (bool bSuccess) =>
        {
            success = bSuccess;
        }));

        // On a failed claim the blocking popup opens at the start is closed and isRewarding is
        // cleared, so the UI is not left locked.
        if (!success)
        {
            GlobalUI.instance.PopUpClose();
            if (onComplete != null)
            {
                onComplete(false);
            }
            isRewarding = false;
            yield break;
        }

        // Records one DailyClear accrual for this key on all layers.
        yield return StartCoroutine(UpdateQuestInfo_Coroutine(
            new Quest_Data[1] {
                new Quest_AccrueCountMissionData(procType, ENewCondition.DailyClear, mission_key, 1, eMissionLayer.ALL) 
            }));
      
        int newLevel = user.Level;

        dfQuestFactoryItemBase mission = GetMissionFactoryItem(mission_key);
        // The first two characters of the reward code are dropped and the rest is parsed as a
        // number. A remainder of 5901, together with a level increase during the claim, sets
        // IsRankUp. Int32.Parse throws if the remainder is not numeric.
        int itemnumber = Int32.Parse(mission.RewardItemCode.Substring(2));
        if (itemnumber == 5901 && prevLevel < newLevel)
        {
            Core.Presenter.Get<SFManager>().IsRankUp = true;
        }

        // The RefreshUI call inside Refresh(true) returns early here, because isRewarding is still
        // set.
        yield return StartCoroutine(Refresh(true));
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().ReadMail(false, (bool bSuccess) =>
        {

        }));

        if (onComplete != null)
        {
            onComplete(true);
        }

        isRewarding = false;

        GlobalUI.instance.PopUpClose();
    }

    /// <summary>
    /// save_data holds pairs of factory index and count, each boxed as an int. For example, {1203,
    /// 2, 1204, 1} sends two saves. An odd length reports false and sends nothing.
    /// </summary>
    public override IEnumerator SaveMission
        (object[] save_data, 
        Action<bool> onComplete = null)
    {
        if (save_data.Length % 2 != 0)
        {
            if (onComplete != null)
            {
                onComplete(false);
            }
            yield break;
        }

        for (int i = 0; i < save_data.Length; i += 2)
        {
            dfEventMissionInfo info =
                Core.Presenter.Get<GameFactory>().GetFactoryItem<dfEventMissionInfo>((int)save_data[i]);

            int count = (int)save_data[i + 1];
            yield return StartCoroutine(Core.Presenter.Get<SFManager>().SaveEventMission(
                info.iEvent_No, 
                info.iMission_No,
                count,
                (bool bSuccess) =>
            {

            }));
        }

        CheckNewMark();

        if (onComplete != null)
        {
            onComplete(true);
        }
    }

    public override IEnumerator Refresh(bool refresh_UI = true, Action<bool> onComplete = null)
    {
        bool success = false;
        yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetEventMissionInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bool bSuccess) =>
        {
            success = bSuccess;
        }));

        if (!success)
        {
            if (onComplete != null)
            {
                onComplete(false);
            }
            yield break;
        }

        // CheckNewMark runs after CreateDataList, so it reads the rebuilt nowList. onComplete
        // fires before the optional RefreshUI.
        CreateDataList();
        CheckNewMark();

        if (onComplete != null)
        {
            onComplete(true);
        }
        if (refresh_UI)
        {
            RefreshUI();
        }
    }

    /// <summary>
    /// nowList holds indices into eventMissiondata. A mission counts toward the badge when it is
    /// cleared but its item has not been given. CheckCondition is called here for its side effect
    /// of updating clear_f before that test.
    /// </summary>
    public override void CheckNewMark()
    {
        GameRegistry registry = Core.Singleton.Get<GameRegistry>();

        if(nowList == null)
        {
            registry.User.evtMissionCnt = 0;
            return;
        }

        int count = 0;
        for (int i = 0; i < nowList.Count; ++i)
        {
            EventMissionData data = registry.User.eventMissiondata[nowList[i]];
            CheckCondition(data);
            count += data.clear_f && !data.give_item_f ? 1 : 0;
        }
        registry.User.evtMissionCnt = count;
    }

    /// <summary>
    /// The popup refresh is skipped while a reward is in progress or no popup page is open, and it
    /// runs only if the event popup exists and is active.
    /// </summary>
    public override void RefreshUI()
    {
        base.RefreshUI();

        if (isRewarding)
        {
            return;
        }

        if (GlobalUI.instance.currentPopUpPage == null)
        {
            return;
        }

        POP_EventMission popup =
                GlobalUI.instance.FindPopup(EPopUpMenu.POP_EventMission) as POP_EventMission;
        if (popup != null && popup.gameObject.activeSelf)
        {
            popup.Refresh();
        }
    }
}
