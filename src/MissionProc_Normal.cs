using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Cores;
using Assets.Scripts.Quest;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;

public class MissionProc_Normal : Mission_BaseManager
{
    public MissionProc_Normal()
        : base(eMissionManager.Mission,
        eMissionLayer.NormalMission)
    { }

    public override void Init()
    {
        base.Init();
    }
    
    public override MissionData GetMissionData(int index)
    {
        try
        {
            return Core.Singleton.Get<GameRegistry>().User.missiondata[index];
        }
        catch
        {
            return default(MissionData);
        }
    }

    public override dfQuestFactoryItemBase GetMissionFactoryItem(int index)
    {
        try
        {
            return Core.Presenter.Get<GameFactory>().GetFactoryItem<dfQuestInfo>(index);
        }
        catch
        {
            return null;
        }
    }

    public override dfFactoryBase GetFactoryItems()
    {
        return Core.Presenter.Get<GameFactory>().GetFactoryItems<dfQuestInfo>();
    }

    public override IEnumerator GetEnumerator()
    {
        return Core.Singleton.Get<GameRegistry>().User.missiondata.GetEnumerator();
    }

    protected override bool CheckConditions(dfQuestFactoryItemBase factoryItem,
        MissionData data)
    {
        dfQuestInfo factoryData = factoryItem as dfQuestInfo;
        User user = Core.Singleton.Get<GameRegistry>().User;
        SFManager sf_manager = Core.Presenter.Get<SFManager>();

        if (factoryData.iVIPLevel > (int)user.VIP_Level)
        {
            return false;
        }

        if (factoryData.eViewCondition == EViewCondition.level
            && factoryData.iViewValue > sf_manager.GetLevelFromExp(EExpType.User, (int)user.UserEXP))
        {
            return false;
        }
        if (factoryData.eViewCondition == EViewCondition.chapter
            && factoryData.iViewValue > (int)user.CurrentStageID)
        {
            return false;
        }
        if (factoryData.eViewCondition == EViewCondition.Coop
            && factoryData.iViewValue > (int)user.CurrentStageID)
        {
            return false;
        }

        return true;
    }

    protected override int AddTempMissionData(MissionData data)
    {
        Core.Singleton.Get<GameRegistry>().User.missiondata.Add(new st_MissionData(data));

        return base.AddTempMissionData(data);
    }

    public override List<object> GetQuestInfo(Quest_Data[] _data)
    {
        List<object> origin_data = base.GetQuestInfo(_data);

        return origin_data;
    }

    public override IEnumerator Reward(int mission_key, Action<bool> onComplete = null)
    {
        isRewarding = true;
        bool bIsSuccess = false;

        User user = Core.Singleton.Get<GameRegistry>().User;
        int prevLevel = user.Level;

        st_MissionRewardData[] rewardData = null;
        yield return StartCoroutine(_Reward(
            mission_key,
            (data) =>
            {
                rewardData = data;
            }));

        bIsSuccess = rewardData != null;

        if (!bIsSuccess)
        {
            isRewarding = false;

            if (onComplete != null)
            {
                onComplete(false);
            }

            yield break;
        }

        int newLevel = user.Level;

        dfQuestFactoryItemBase mission = GetMissionFactoryItem(mission_key);
        int itemnumber = Int32.Parse(mission.RewardItemCode.Substring(2));
        if (itemnumber == 5901 && prevLevel < newLevel)
        {
            Core.Presenter.Get<SFManager>().IsRankUp = true;
        }

        // 결과 창 팝업
        GlobalUI.instance.PopUpClose();
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_SingleGetWnd, 110);
        Pop_SingleGetWnd resultpopup = (Pop_SingleGetWnd)GlobalUI.instance.currentPopUpPage;
        resultpopup.AddItem(mission.RewardItemCode, rewardData[0].vgive_count, 0);
        resultpopup.OpenUI();

        // 보상 받기 성공이 여부
        if (!bIsSuccess)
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

        if (onComplete != null)
        {
            onComplete(true);
        }

        isRewarding = false;
    }

    private IEnumerator _Reward(int mission_key, Action<st_MissionRewardData[]> onComplete)
    {
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_AlphaStop);

        User user = Core.Singleton.Get<GameRegistry>().User;
        bool bIsSuccess = false;
        st_MissionRewardData[] data = null;
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().RewardMission(user.USN, mission_key, (bool bsuccess, st_MissionRewardData[] _data) =>
        {
            if (bsuccess)
            {
                bIsSuccess = bsuccess;
                data = _data;
            }
        }));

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
        
        bIsSuccess = false;
        yield return StartCoroutine(Refresh(true, (bSuccess) =>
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

        Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_ItemInven);
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetInvenInfo((bool bSuccess) =>
        {
            bIsSuccess = bSuccess;
        }));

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

    public override IEnumerator SaveMission
        (object[] save_data,
        Action<bool> onComplete = null)
    {
        if (save_data == null)
        {
            if (onComplete != null)
            {
                onComplete(false);
            }
            yield break;
        }

        if (save_data.Length <= 1
            || (save_data.Length % 2) == 1)
        {
            if (onComplete != null)
            {
                onComplete(false);
            }
            yield break;
        }

        User user = Core.Singleton.Get<GameRegistry>().User;

        string questStr = CreateQuestStr(save_data);
        if (showLog)
        {
#if TEST
            Debug.Log("CreateQuestStr : " + questStr);
#endif
        }

        bool success = false;
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().SaveMission(user.USN, questStr, (bool isSuccess) =>
        {
            success = isSuccess;
        }));

        CheckNewMark();

        if (onComplete != null)
        {
            onComplete(success);
        }
    }

    private string CreateQuestStr(object[] ary)
    {
        if (ary.Length % 2 != 0)
        {
            return string.Empty;
        }

        Dictionary<string, int> dictionary = new Dictionary<string, int>();

        string type_key = null;
        int count = 0;

        for (int i = 0; i < ary.Length; i += 2)
        {
            dfQuestInfo item =  Core.Presenter.Get<GameFactory>().GetFactoryItem<dfQuestInfo>((int)ary[i]);
            type_key = item.strClearCondition;
            count = (int)ary[i + 1];

            if (dictionary.ContainsKey(type_key))
            {
                dictionary[type_key] += count;
            }
            else
            {
                dictionary.Add(type_key, count);
            }
        }

        StringBuilder sb = new StringBuilder();

        foreach (KeyValuePair<string, int> keyValuePair in dictionary)
        {
            sb.Append(keyValuePair.Key + ",");
            sb.Append(keyValuePair.Value + ",");
        }

        return sb.ToString();
    }

    public override IEnumerator Refresh(bool refresh_UI = true, Action<bool> onComplete = null)
    {
        User user = Core.Singleton.Get<GameRegistry>().User;

        bool bIsSuccess = false;
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().LoadMission(user.USN, (bool bsuccess) =>
        {
            bIsSuccess = bsuccess;
        }));

        yield return null;

        if (!bIsSuccess)
        {
            if (onComplete != null)
            {
                onComplete(false);
            }

            yield break;
        }

        CreateDataList();
        CheckNewMark();

        if (Pop_Mission.instance != null)
        {
            Pop_Mission.instance.UpdatePage();
        }

        if (onComplete != null)
        {
            onComplete(bIsSuccess);
        }
    }

    public override void CheckNewMark()
    {
        User user = Core.Singleton.Get<GameRegistry>().User;

        if (nowList == null)
        {
            user.missioncount = 0;
            return;
        }

        int count = 0;
        for (int i = 0; i < nowList.Count; i++)
        {
            st_MissionData data = user.missiondata[nowList[i]];
            count += data.clear_f && !data.end_f ? 1 : 0;
        }

        Core.Singleton.Get<GameRegistry>().User.missioncount = count;
    }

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

        Pop_Mission missionPopup = GlobalUI.instance.currentPopUpPage as Pop_Mission;
        if (missionPopup != null)
        {
            missionPopup.UpdatePage();
        }
    }
}
