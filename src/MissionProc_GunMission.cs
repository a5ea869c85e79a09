/*
 * Manages gun record missions. Mission rows live in the user's gunMissionData list and their
 * definitions come from dfGunRecordMissionInfo factory items. Here CheckConditions only checks the
 * item's type, so no date window applies. Reward delegates the server claim and all data reloading
 * to _Reward, which returns the granted RewardGunMissionData array or null. Reward then shows the
 * first granted item in a result window and reads mail. RefreshUI is called last, after
 * isRewarding is cleared, so the gun record popup actually redraws. Badge counts land in
 * User.gunMissionCnt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Quest;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;

public class MissionProc_GunMission : Mission_BaseManager
{
    public MissionProc_GunMission()
        : base(eMissionManager.GunMission,
        eMissionLayer.GunMission)
    {

    }

    public override void Init()
    {
        base.Init();
    }

    public override eMissionManager GetProcType()
    {
        return eMissionManager.GunMission;
    }

    /// <summary>
    /// Exceptions from the lookup are caught, and default(GunMissionData) is returned as the
    /// MissionData.
    /// </summary>
    public override MissionData GetMissionData(int index)
    {
        try
        {
            return Core.Singleton.Get<GameRegistry>().User.gunMissionData[index];
        }
        catch
        {
            return default(GunMissionData);
        }
    }

    /// <summary>
    /// Exceptions thrown by the factory lookup become a null result.
    /// </summary>
    public override dfQuestFactoryItemBase GetMissionFactoryItem(int index)
    {
        try
        {
            return Core.Presenter.Get<GameFactory>().GetFactoryItem<dfGunRecordMissionInfo>(index);
        }
        catch
        {
            return null;
        }
    }

    public override dfFactoryBase GetFactoryItems()
    {
        return Core.Presenter.Get<GameFactory>().GetFactoryItems<dfGunRecordMissionInfo>();
    }

    public override IEnumerator GetEnumerator()
    {
        return Core.Singleton.Get<GameRegistry>().User.gunMissionData.GetEnumerator();
    }

    /// <summary>
    /// A new GunMissionData built from data is added to the user's gun list before the base
    /// bookkeeping.
    /// </summary>
    protected override int AddTempMissionData(MissionData data)
    {
        Core.Singleton.Get<GameRegistry>().User.gunMissionData.Add(new GunMissionData(data));

        return base.AddTempMissionData(data);
    }

    /// <summary>
    /// Any dfGunRecordMissionInfo passes, and any other item type fails.
    /// </summary>
    protected override bool CheckConditions(dfQuestFactoryItemBase factoryItem,
        MissionData data)
    {
        GameRegistry registry = Core.Singleton.Get<GameRegistry>();
        dfGunRecordMissionInfo factoryData = factoryItem as dfGunRecordMissionInfo;

        if (factoryData == null)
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
    /// Success here means only that _Reward returned a non-null array. If the reward was granted
    /// but a later Refresh failed, _Reward still hands back the data, so this path continues as a
    /// success.
    /// </summary>
    public override IEnumerator Reward(int mission_key, Action<bool> onComplete = null)
    {
        isRewarding = true;
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_AlphaStop);

        User user = Core.Singleton.Get<GameRegistry>().User;
        int prevLevel = user.Level;

        bool success = false;
        RewardGunMissionData[] rewardData = null;
        yield return StartCoroutine(_Reward(mission_key, (_data) =>
        {
            success = _data != null;
            rewardData = _data;

        }));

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

        int newLevel = user.Level;

        dfQuestFactoryItemBase mission = GetMissionFactoryItem(mission_key);

        // Every granted entry is checked, so a 5901 reward anywhere in the array, combined with a
        // level increase, sets IsRankUp.
        for(int i = 0; i < rewardData.Length; ++i)
        {
            int itemnumber = Int32.Parse(rewardData[i].vitemcode.Substring(2));
            if (itemnumber == 5901 && prevLevel < newLevel)
            {
                Core.Presenter.Get<SFManager>().IsRankUp = true;
            }
        }

        // 결과 창 팝업
        GlobalUI.instance.PopUpClose();
        // The blocking popup is closed before the result window opens, and the window shows only
        // the first granted entry.
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_SingleGetWnd, 100);
        Pop_SingleGetWnd resultpopup = (Pop_SingleGetWnd)GlobalUI.instance.currentPopUpPage;
        resultpopup.AddItem(rewardData[0].vitemcode, rewardData[0].vgive_count, 0);
        resultpopup.OpenUI();

        // 보상 받기 성공이 여부
        if (!success)
        {
            isRewarding = false;
            if (onComplete != null)
            {
                onComplete(false);
            }
            yield break;
        }

        if (LobbyUI.instance != null)
        {
            LobbyUI.instance.UpdateUserInfo();
        }

        resultpopup.ShowButton(0);
        resultpopup = null;

        yield return StartCoroutine(Core.Presenter.Get<SFManager>().ReadMail(false, (bool bSuccess) =>
        {
        }));

        if (onComplete != null)
        {
            onComplete(true);
        }

        isRewarding = false;

        // Run after isRewarding is cleared, because the Refresh inside _Reward was called with
        // refresh_UI false.
        RefreshUI();// 총기미션은 이벤트 미션처럼 리프레시해줘야함
    }

    /// <summary>
    /// The mission key is split by 100, so 305 becomes related index 3, mission 5. A null result
    /// given to onComplete signals a failed claim. After a successful claim, the data is passed on
    /// even when later reloads fail.
    /// </summary>
    private IEnumerator _Reward(int mission_key, Action<RewardGunMissionData[]> onComplete)
    {
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_AlphaStop);

        User user = Core.Singleton.Get<GameRegistry>().User;
        bool bIsSuccess = false;
        RewardGunMissionData[] data = null;

        int related_index = mission_key / 100;
        int mission_no = mission_key % 100;

        yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().RewardGunMission(
            user.USN,
            related_index,
            mission_no,
            (bool bSuccess, RewardGunMissionData[] _data) =>
            {
                bIsSuccess = bSuccess;
                if (bSuccess)
                {
                    data = _data;
                }
            }));

        // On failure the blocking popup is swapped for a message popup, which shows entry 109 of
        // the language table.
        if (!bIsSuccess)
        {
            GlobalUI.instance.PopUpClose();
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(109));

            if (onComplete != null)
            {
                onComplete(null);
            }

            yield break;
        }

        yield return StartCoroutine(UpdateQuestInfo_Coroutine(
            new Quest_Data[1] {
                new Quest_AccrueCountMissionData(procType, ENewCondition.DailyClear, mission_key, 1, eMissionLayer.ALL) 
            }));

        // Refresh is run without a UI refresh, leaving the redraw to Reward.
        bIsSuccess = false;
        yield return StartCoroutine(Refresh(false, (bSuccess) =>
        {
            bIsSuccess = bSuccess;
        }));

        if (!bIsSuccess)
        {
            GlobalUI.instance.PopUpClose();
            if (onComplete != null)
            {
                onComplete(data);
            }

            yield break;
        }

        // The locally held item inventory is cleared so that GetInvenInfo can reload it from the
        // server.
        Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_ItemInven);
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetInvenInfo((bool bSuccess) =>
        {
            bIsSuccess = bSuccess;
        }));

        // The results of the inventory, character and user info reloads do not affect what
        // onComplete receives.
        bIsSuccess = false;

        if (LobbyUI.instance != null)
        {
            LobbyUI.instance.SaveUserLevel_LocalSave();
        }

        yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetCharacterInfo(user.USN, (bool bSuccess) =>
        {
            bIsSuccess = bSuccess;
        }));
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetUserInfo((bool bSuccess) =>
        {
            bIsSuccess = bSuccess;
        }));

        if (onComplete != null)
        {
            onComplete(data);
        }
    }

    /// <summary>
    /// save_data holds pairs of factory index and count. Each pair is sent as one SaveGunMission
    /// call, using the item's related_index and mission_num. An odd length reports false before any
    /// call is made.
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

        bool success = false;
        for (int i = 0; i < save_data.Length; i += 2)
        {
            dfGunRecordMissionInfo info =
                Core.Presenter.Get<GameFactory>().GetFactoryItem<dfGunRecordMissionInfo>((int)save_data[i]);

            int count = (int)save_data[i + 1];

            yield return StartCoroutine(
                Core.Presenter.Get<WebProtocols>().SaveGunMission(
                Core.Singleton.Get<GameRegistry>().User.USN,
                info.related_index,
                info.mission_num,
                count,
                (bool bSuccess) =>
                {
                    success = bSuccess;
                }));
        }

        CheckNewMark();

        if (onComplete != null)
        {
            onComplete(true);
        }
    }

    /// <summary>
    /// When the fetch fails, onComplete gets false, and neither the list nor the badge count is
    /// changed.
    /// </summary>
    public override IEnumerator Refresh(
        bool refresh_UI = true, 
        Action<bool> onComplete = null)
    {
        bool success = false;

        yield return StartCoroutine(
            Core.Presenter.Get<WebProtocols>().GetGunMissionInfo(
            Core.Singleton.Get<GameRegistry>().User.USN, 
            (bool bSuccess) =>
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

        // The list is rebuilt first so that CheckNewMark counts against the current nowList.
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
    /// Counts missions that are cleared but not ended. Unlike the event manager, it uses the stored
    /// clear_f as it is and does not re-evaluate it.
    /// </summary>
    public override void CheckNewMark()
    {
        GameRegistry registry = Core.Singleton.Get<GameRegistry>();

        if (nowList == null)
        {
            registry.User.gunMissionCnt = 0;
            return;
        }

        int count = 0;
        for (int i = 0; i < nowList.Count; ++i)
        {
            GunMissionData data = registry.User.gunMissionData[nowList[i]];
            count += data.clear_f && !data.end_f ? 1 : 0;
        }
        registry.User.gunMissionCnt = count;
    }

    /// <summary>
    /// The redraw is skipped during a reward or when no popup page is open, and it only touches the
    /// gun record popup when that popup is active.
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

        POP_GunRecord popup =
                GlobalUI.instance.FindPopup(EPopUpMenu.POP_GunRecord) as POP_GunRecord;
        if (popup != null && popup.gameObject.activeSelf)
        {
            popup.RefreshPage();
        }
    }
}
