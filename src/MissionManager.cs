/*
 * Tracks the player's missions. Init registers a processor for each clear condition, finds the
 * first quest of every linked chain, and CreateList builds nowList and nowDataMap from the user's
 * mission data. Game events enter through UpdateQuestInfo, which queues them in dataProc and lets
 * each condition's processor compute a count. MakeMessage then spreads that count over a chain,
 * producing name/count pairs that SaveMission sends to the server. Refresh reloads missions from
 * the server and rebuilds the lists, Reward claims a reward and then refreshes missions, inventory
 * and user info, and CheckNewMark turns nowList into the user's mission count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using Assets.Scripts.Quest;
using Assets.Scripts.Utility;
using Assets.Scripts.Cores;
using Assets.Scripts.SF;
using Assets.Scripts.User;

public partial class MissionManager : MonoBehaviour
{
    public static MissionManager instance { get; private set; }
    public static EventMissionMng eventMission { get; private set; }

    void Awake()
    {
        // Kept across scene loads; the static instance points to the manager whose Awake ran most
        // recently.
        DontDestroyOnLoad(this.gameObject);
        instance = this;
        Init();

        eventMission = new EventMissionMng();
        eventMission.Init();
    }

    /// <summary>
    /// When set, AddDataProc and SaveMission write log lines.
    /// </summary>
    public bool showLog = false;
    /// <summary>
    /// When set, UpdateQuestInfo still updates counts locally but sends nothing to the server.
    /// </summary>
    public bool notSendPacket = false;

    /// <summary>
    /// Separator between the condition name and the rest of a clear-condition string; GetCondition
    /// keeps the part before its last occurrence.
    /// </summary>
    public const string CutStringName = "#";
    /// <summary>
    /// NextQuestIndex values 99999 and 0 both end a chain in GetNextQuestLink.
    /// </summary>
    public const int EndedMissionLink = 99999;
    public const int NothingMissionLink = 0;

    /// <summary>
    /// Missions currently tracked, rebuilt by CreateList; MakeMessage appends chain members it has
    /// not seen yet.
    /// </summary>
    public List<st_MissionData> nowList { get; private set; }

    // input name, enum
    Dictionary<string, ENewCondition> ConditionEnum = new Dictionary<string, ENewCondition>();
    // link condition, proceccing
    Dictionary<ENewCondition, QuestBase> questProc = new Dictionary<ENewCondition, QuestBase>();
    // now data
    public Dictionary<ENewCondition, List<st_MissionData>> nowDataMap = new Dictionary<ENewCondition, List<st_MissionData>>();
    /// <summary>
    /// Pending Quest_Data events, filled by AddDataProc and emptied at the end of each
    /// UpdateQuestInfo pass.
    /// </summary>
    List<Quest_Data> dataProc = new List<Quest_Data>();
    // view only first quest
    Dictionary<int, bool> firstQuest = new Dictionary<int, bool>();

    /// <summary>
    /// Fills the three condition tables for enum values 0 through 21, then finds chain heads and
    /// builds the lists. CreateList clears nowDataMap again, so afterward the map only has keys for
    /// conditions that received at least one mission.
    /// </summary>
    public void Init()
    {
        ConditionEnum.Clear();
        // Conditions with values from 22 upward get no name, processor or list here.
        int maxConditionCount = 22;
        for (int i = 0; i < maxConditionCount; i++)
        {
            ENewCondition index = (ENewCondition)i;
            ConditionEnum.Add(index.ToString(), index);
        }

        questProc.Clear();
        for (int i = 0; i < maxConditionCount; i++)
        {
            ENewCondition index = (ENewCondition)i;
            QuestBase questbase = CreateQuestProc(index);
            // CreateQuestProc returns null for None and Count, so they are left without a
            // processor.
            if (questbase == null)
                continue;
            questProc.Add(index, questbase);
        }

        nowDataMap.Clear();
        for (int i = 0; i < maxConditionCount; i++)
        {
            ENewCondition index = (ENewCondition)i;
            nowDataMap.Add(index, new List<st_MissionData>());
        }

        dataProc.Clear();

        CreateFirstMission(ref firstQuest);
        CreateList();
    }

    /// <summary>
    /// Marks every quest's factory index, then removes each index that some quest names as its next
    /// quest; what remains are chain heads. For quests 1→2→3 and a lone 7, the result is {1, 7}. A
    /// duplicated factory index makes Add throw.
    /// </summary>
    void CreateFirstMission(ref Dictionary<int, bool> indexList)
    {
        List<dfQuestInfo> questinfos = new List<dfQuestInfo>();
        Dictionary<int, bool> creandData = new Dictionary<int, bool>();
        questinfos.Clear();
        creandData.Clear();
        Core.Presenter.Get<GameFactory>().GetFactoryItems<dfQuestInfo>(ref questinfos);
        int infocount = questinfos.Count;
        for (int i = 0; i < infocount; i++)
        {
            creandData.Add(questinfos[i].iFactoryIndex, true);
        }

        for (int i = 0; i < infocount; i++)
        {
            dfQuestInfo infotemp = GetNextQuestLink(questinfos[i]);
            if (infotemp == null)
                continue;
            creandData.Remove(infotemp.iFactoryIndex);
        }

        // The ref parameter is replaced with the new dictionary rather than filled in place.
        indexList = creandData;
    }

    /// <summary>
    /// Cuts the string at its last '#' and looks up the part before it among the names registered
    /// in Init, returning None when the name is unknown. For "KillCount#3" the lookup key is
    /// "KillCount". The string must contain '#': without it, LastIndexOf gives -1 and Remove
    /// throws.
    /// </summary>
    public ENewCondition GetCondition(string str)
    {
		int index = str.LastIndexOf(CutStringName);
		string  strParts = str.Remove( index );
        if (ConditionEnum.ContainsKey(strParts))
        {
            return ConditionEnum[strParts];
        }

        return ENewCondition.None;
    }

    /// <summary>
    /// Builds nowList and nowDataMap from the user's mission data, starting only at visible chain
    /// heads. For a chain, it walks every member the user has a record for. The first visible
    /// member that has not ended keeps view_f, and the flag is cleared on the others. A quest with
    /// no next link is dropped and hidden once it has ended.
    /// </summary>
    void CreateList()
    {
        nowDataMap.Clear();
        List<st_MissionData> listTemp = new List<st_MissionData>();
        listTemp.Clear();

        User user = Core.Singleton.Get<GameRegistry>().User;

        for (int i = 0; i < user.missiondata.Count; i++)
        {
            if (firstQuest.ContainsKey(user.missiondata[i].mission_Key) == false)
                continue;

            if (user.missiondata[i].view_f == false)
                continue;

            dfQuestInfo mission = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfQuestInfo>(user.missiondata[i].mission_Key);
            if (mission == null)
                continue;

            // A cleared head with a count of 0 or less is raised to ClearCount, and a count of 12
            // against ClearCount 10 drops to 10.
            if (user.missiondata[i].clear_f && (int)user.missiondata[i].clear_count <= 0)
            {
                user.missiondata[i].clear_count = mission.ClearCount;
            }
            if ((int)user.missiondata[i].clear_count > mission.ClearCount)
            {
                user.missiondata[i].clear_count = mission.ClearCount;
            }

            int orgDataListIndex = i;
            if (mission.NextQuestIndex > 0)
            {
                List<int> indexList = new List<int>();
                indexList.Clear();
                // indexList holds missiondata positions in chain order, starting with this head.
                CheckQuest(indexList, mission);

                bool viewLastMission = false;
                for (int j = 0; j < indexList.Count; j++)
                {
                    // -1 means the user has no record for that member, and the walk stops there.
                    if (indexList[j] < 0)
                        break;

                    orgDataListIndex = indexList[j];
                    mission = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfQuestInfo>(user.missiondata[orgDataListIndex].mission_Key);
                    if (user.missiondata[orgDataListIndex].view_f == false)
                        continue;

                    // Later members and ended ones lose view_f here, but they still go on to the
                    // condition check below and can be added.
                    if (viewLastMission || user.missiondata[orgDataListIndex].end_f)
                    {
                        user.missiondata[orgDataListIndex].view_f = false;
                    }
                    else
                    {
                        viewLastMission = true;
                    }

                    if (CheckConditions(mission) == false)
                        continue;

                    st_MissionData tempData = user.missiondata[orgDataListIndex];
                    // Writing clear_f through nowList's indexer in MakeMessage requires
                    // st_MissionData to be a reference type. So this same object is shared by
                    // user.missiondata, nowList and nowDataMap, and later count changes reach all
                    // three.
                    AddNowDataMapItem(mission.ClearCondition, tempData);
                    listTemp.Add(tempData);
                }
            }
            else
            {
                // Standalone quest: once ended, it is hidden and not tracked.
                if (user.missiondata[i].end_f)
                {
                    user.missiondata[i].view_f = false;
                    continue;
                }
                if (CheckConditions(mission) == false)
                    continue;

                st_MissionData tempData = user.missiondata[orgDataListIndex];
                AddNowDataMapItem(mission.ClearCondition, tempData);
                listTemp.Add(tempData);
            }
        }

        nowList = listTemp;
    }

    /// <summary>
    /// Appends to the condition's list and creates the list on first use; CreateList relies on this
    /// after clearing the map.
    /// </summary>
    void AddNowDataMapItem(ENewCondition condition, st_MissionData _data)
    {
        if (nowDataMap.ContainsKey(condition))
        {
            nowDataMap[condition].Add(_data);
        }
        else
        {
            nowDataMap.Add(condition, new List<st_MissionData>());
            nowDataMap[condition].Add(_data);
        }
    }

    /// <summary>
    /// Shows a mission only if the user's VIP level reaches iVIPLevel. For the UserLev, chapter and
    /// Coop view conditions, the user's level from experience or CurrentStageID must also reach
    /// iViewValue. With iViewValue 5 and user level 4 under UserLev, the result is false. Other
    /// view conditions pass.
    /// </summary>
    bool CheckConditions(dfQuestInfo mission)
    {
        User user = Core.Singleton.Get<GameRegistry>().User;
        SFManager SF = Core.Presenter.Get<SFManager>();

        if (mission.iVIPLevel > (int)user.VIP_Level)
            return false;

        if (mission.eViewCondition == EViewCondition.UserLev) // viewvalue = userlev
        {
            if (mission.iViewValue > SF.GetLevelFromExp(EExpType.User, (int)user.UserEXP))
                return false;
        }

        if (mission.eViewCondition == EViewCondition.chapter && mission.iViewValue > (int)user.CurrentStageID)
            return false;

        if (mission.eViewCondition == EViewCondition.Coop && mission.iViewValue > (int)user.CurrentStageID)
            return false;

        return true;
    }

    /// <summary>
    /// Recursively appends the missiondata index of each chain member, or -1 where the user has no
    /// record. A member with NextQuestIndex of zero or below stops the walk before it is added; a
    /// self-linked member is added and ends the walk.
    /// </summary>
    void CheckQuest(List<int> list, dfQuestInfo mission)
    {
        if (mission == null) return;
        if (mission.NextQuestIndex <= 0) return;

        int index = Core.Singleton.Get<GameRegistry>().User.missiondata.FindIndex(x => x.mission_Key == mission.iFactoryIndex);
        list.Add(index);

        if (mission.iFactoryIndex == mission.NextQuestIndex)
            return;

        dfQuestInfo nextMission = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfQuestInfo>(mission.NextQuestIndex);
        CheckQuest(list, nextMission);
    }

    /// <summary>
    /// Reloads missions from the server. Only on success does it rebuild the lists, recount new
    /// marks and redraw an open mission popup. On failure onComplete gets false and the previous
    /// lists stay in place.
    /// </summary>
    public IEnumerator Refresh(System.Action<bool> onComplete = null)
    {
        User user = Core.Singleton.Get<GameRegistry>().User;

        bool bIsSuccess = false;
        yield return StartCoroutine(
            Core.Presenter.Get<SFManager>()
                .LoadMission(user.USN,
                    (bsuccess) =>
                    {
                        bIsSuccess = bsuccess;
                    }));
        
        yield return null;

        if (bIsSuccess == false)
        {
            if (onComplete != null)
                onComplete(false);
            yield break;
        }

        CreateList();
        CheckNewMark();

        if (Pop_Mission.instance != null)
            Pop_Mission.instance.UpdatePage();

        if (onComplete != null)
            onComplete(bIsSuccess);
        yield break;
    }

    /// <summary>
    /// Set while a reward claim runs; Reward ignores calls until _Reward clears it on each of its
    /// yield-break exits.
    /// </summary>
    public bool isRewarding = false;
    public void Reward(int mission_no)
    {
        if (isRewarding)
            return;

        isRewarding = true;
        StartCoroutine(_Reward(mission_no));
    }

    /// <summary>
    /// Claims the reward for mission_no under a blocking popup and counts the claim as one
    /// DailyClear event. It then refreshes missions, the item inventory, character info and user
    /// info before showing the item popup's button. Any failure resets isRewarding; failures before
    /// the inventory reload also close the blocking popup.
    /// </summary>
    public IEnumerator _Reward(int mission_no)
    {
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Stop);

        User user = Core.Singleton.Get<GameRegistry>().User;
        // Level before the claim, compared after UpdateQuestInfo to set IsRankUp.
        int prevLevel = user.Level;

        bool bIsSuccess = false;
        st_MissionRewardData rewardData = null;
        yield return StartCoroutine(
            Core.Presenter.Get<SFManager>()
                .RewardMission(user.USN,
                    mission_no,
                    delegate(bool bsuccess, st_MissionRewardData[] _data)
                    {
                        // Only a successful response stores the first reward entry; otherwise
                        // bIsSuccess stays false.
                        if (bsuccess)
                        {
                            bIsSuccess = bsuccess;
                            rewardData = _data[0];
                        }
                    })); 
        if (bIsSuccess == false)
        {
            isRewarding = false;
            GlobalUI.instance.PopUpClose();
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(109));
            yield break;
        }

        // Feeds the claim into quest tracking as one DailyClear count for this mission.
        UpdateQuestInfo(new Quest_AccrueCountMissionData(eMissionManager.Mission, ENewCondition.DailyClear, mission_no, 1));
        int newLevel = user.Level;

        dfQuestInfo mission = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfQuestInfo>(mission_no);
        // Drops the first two characters of the reward code and parses the rest as an integer; a
        // non-numeric remainder makes int.Parse throw.
        int itemnumber = int.Parse(mission.RewardItemCode.Substring(2));
        if(itemnumber == 5901 && prevLevel < newLevel)
            Core.Presenter.Get<SFManager>().IsRankUp = true;

        bIsSuccess = false;
        yield return StartCoroutine(Refresh(delegate(bool bSuccess) { bIsSuccess = bSuccess; }));
        if (bIsSuccess == false)
        {
            isRewarding = false;
            GlobalUI.instance.PopUpClose();
            yield break;
        }

        // The local item inventory is cleared before GetInvenInfo reloads it from the server.
        Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_ItemInven);
        yield return
            StartCoroutine(
                Core.Presenter.Get<SFManager>().GetInvenInfo(delegate(bool bSuccess) { bIsSuccess = bSuccess; })); 
        GlobalUI.instance.PopUpClose();
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_SingleGetWnd, 110);

        Pop_SingleGetWnd resultpopup = GlobalUI.instance.currentPopUpPage as Pop_SingleGetWnd;
        resultpopup.AddItem(mission.RewardItemCode.ToString(),rewardData.vgive_count,0);
        resultpopup.OpenUI();

        bIsSuccess = false;

        if (LobbyUI.instance != null)
            LobbyUI.instance.SaveUserLevel_LocalSave();

        // Both callbacks write bIsSuccess, so only GetUserInfo's result decides the check below;
        // the inventory reload's result was already discarded by the reset above.
        yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetCharacterInfo(user.USN, (bSuccess) => { bIsSuccess = bSuccess; }));
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetUserInfo((bSuccess) => { bIsSuccess = bSuccess; }));

        if (bIsSuccess == false)
        {
            isRewarding = false;
            yield break;
        }

        if (LobbyUI.instance != null)
            LobbyUI.instance.UpdateUserInfo();

        isRewarding = false;
        // The popup's button appears only after user info has reloaded successfully.
        resultpopup.ShowButton(0);
        resultpopup = null;

        yield break;
    }

    public void ClearDataProc()
    {
        dataProc.Clear();
    }

    /// <summary>
    /// Queues events, first indexing the queued entries by condition. An incoming item whose
    /// condition is already queued removes the first queued entry of that condition for which Equal
    /// holds, then is appended at the end. Otherwise it is appended and indexed, so a second item
    /// of the same condition in one call is compared against it.
    /// </summary>
    public void AddDataProc(params Quest_Data[] _data)
    {
        if (_data == null)
            return;

        Dictionary<ENewCondition, List<int>> dataProcIndexMap = new Dictionary<ENewCondition, List<int>>();

        int procMaxCount = dataProc.Count;
        for (int i = 0; i < procMaxCount; i++)
        {
            ENewCondition condition = dataProc[i].condition;
            if (!dataProcIndexMap.ContainsKey(condition))
                dataProcIndexMap.Add(condition, new List<int>());

            dataProcIndexMap[condition].Add(i);
        }

        procMaxCount = _data.Length;
        for (int i = 0; i < procMaxCount; i++)
        {
            if (dataProcIndexMap.ContainsKey(_data[i].condition))
            {
                ENewCondition condition = _data[i].condition;

                if (showLog)
                    LogCustom.Log("process replace data : " + _data[i].strClear_Condition);

                int checkindex = dataProcIndexMap[condition].FindIndex(_item => dataProc[_item].Equal(_data[i]));
                if (checkindex >= 0)
                    dataProc.RemoveAt(dataProcIndexMap[_data[i].condition][checkindex]);

                dataProc.Add(_data[i]);
            }
            else
            {
                if (showLog)
                    LogCustom.Log("process add data : " + _data[i].strClear_Condition);

                dataProc.Add(_data[i]);
                dataProcIndexMap.Add(_data[i].condition, new List<int>());
                dataProcIndexMap[_data[i].condition].Add(dataProc.Count - 1);
            }
        }
    }

    /// <summary>
    /// Guards against reentry: UpdateQuestInfo calls made while a pass runs only queue their data.
    /// </summary>
    bool isProcessingUpdate = false;
    /// <summary>
    /// Runs one pass over all queued events, collecting name/count pairs and sending them in a
    /// single SaveMission call. Nothing happens while nowDataMap is empty.
    /// </summary>
    public void UpdateQuestInfo(params Quest_Data[] _data)
    {
        if (nowDataMap.Count <= 0)
            return;

        if (isProcessingUpdate)
        {
            AddDataProc(_data);
            return;
        }

        isProcessingUpdate = true;

        List<object> list = new List<object>();
        list.Clear();

        AddDataProc(_data);

        bool additional = false;
        // dataProc.Count is read on every iteration, so events queued during the pass, including
        // by reentrant calls, are processed in this same loop.
        for (int i = 0; i < dataProc.Count; i++)
        {
            ENewCondition condition = dataProc[i].condition;
            if (!questProc.ContainsKey(condition))
                continue;

            List<object> message = CreateMessageValue(dataProc[i]);
            list.AddRange(message);

            // After the last queued event, Daily and Weekly cycle events are appended once, so the
            // loop continues over them. This only happens if the last event's condition has a
            // processor, since otherwise the continue above skips this step.
            if (i + 1 >= dataProc.Count && additional == false)
            {
                additional = true;
                AddDataProc(
                    new Quest_CycleDaysData(EQuestType.Daily, eMissionManager.Mission),
                    new Quest_CycleDaysData(EQuestType.Weekly, eMissionManager.Mission)
                    );
            }
        }

        // The queue is emptied and the guard reset before sending, even when no pairs were
        // produced.
        ClearDataProc();
        isProcessingUpdate = false;

        if (list.Count <= 0)
            return;

        if (notSendPacket)
            return;

        // Sent without waiting; the empty callback ignores the result.
        StartCoroutine(SaveMission(delegate(bool bSuccess) { }, list.ToArray()));

        if (Pop_Mission.instance != null && Pop_Mission.instance.gameObject.activeSelf)
            Pop_Mission.instance.UpdatePage();
    }

    /// <summary>
    /// Turns one event into name/count pairs for the chain heads tracked under its condition. For
    /// each head whose quest info matches, the processor computes a count and advances its chain
    /// state, and MakeMessage spreads a positive count over the chain. With no tracked list for the
    /// condition, the processor still runs with null quest info and no pairs are returned.
    /// </summary>
    List<object> CreateMessageValue(Quest_Data nowData)
    {
        List<object> list = new List<object>();

        list.Clear();

        if (!nowDataMap.ContainsKey(nowData.condition))
        {
            if (!questProc.ContainsKey(nowData.condition))
                return list;

            questProc[nowData.condition].CalculationCount(null, null, nowData);
            questProc[nowData.condition].NextChainCondition(null, nowData);
            return list;
        }

        List<st_MissionData> ndata = nowDataMap[nowData.condition];

        Dictionary<int, bool> checkChain = new Dictionary<int, bool>();
        checkChain.Clear();
        // MakeMessage may append new chain members to this list; the Count check reaches them, but
        // they were reached through next links, so the chain-head test skips them.
        for (int i = 0; i < nowDataMap[nowData.condition].Count; i++)
        {
            if (!firstQuest.ContainsKey(ndata[i].mission_Key))
                continue;

            int questkey = ndata[i].mission_Key;
            dfQuestInfo questinfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfQuestInfo>(questkey);
            if (questinfo == null)
                continue;

            if (nowData.condition != questinfo.ClearCondition)
                continue;

            int currentCount = questProc[nowData.condition].CalculationCount(questinfo, ndata[i], nowData);
            questProc[nowData.condition].NextChainCondition(questinfo, nowData);
            if (currentCount <= 0)
                continue;

            List<object> message = MakeMessage(nowData, questinfo, currentCount);
            list.AddRange(message);

            while (questinfo != null)
            {
                if (!checkChain.ContainsKey(questinfo.iFactoryIndex))
                    checkChain.Add(questinfo.iFactoryIndex, true);
                questinfo = GetNextQuestLink(questinfo);
            }
        }

        return list;
    }

    /// <summary>
    ///   referenced nowDataMap and nowList
    /// </summary>
    List<object> MakeMessage(Quest_Data nowData, dfQuestInfo questinfo, int count)
    {
        List<object> list = new List<object>();
        list.Clear();

        ENewCondition condition = questinfo.ClearCondition;
        dfQuestInfo nowinfo = questinfo;
        dfQuestInfo previnfo = null;
        while (nowinfo != null && count > 0)
        {
            if (nowinfo.iFactoryIndex == nowinfo.NextQuestIndex && previnfo != null)
            {
                int previndex = nowList.FindIndex(_info => _info.mission_Key == previnfo.iFactoryIndex);
                // wait chain mission
                if (!nowList[previndex].end_f)
                    break;
            }

            int nowindex = nowList.FindIndex(_info => _info.mission_Key == nowinfo.iFactoryIndex);
            if (nowindex < 0)
            {
                st_MissionData msData = new st_MissionData(nowinfo.iFactoryIndex, 0, false, false, false);
                nowList.Add(msData);
                AddNowDataMapItem(nowinfo.ClearCondition, msData);
                nowindex = nowList.Count - 1;
            }

            bool bpossible = questProc[condition].IsPossibleValue(nowinfo, nowData);

            if (nowList[nowindex].clear_f || nowList[nowindex].end_f || !bpossible)
            {
                previnfo = nowinfo;
                nowinfo = GetNextQuestLink(nowinfo);
                if (nowinfo != null && nowinfo.ClearCondition != condition)
                    break;
            }
            else
            {
                // A member that is not LevelAccrue gets the full count without using it up.
                // LevelAccrue members take only what they still need: ClearCount 10, clear_count 7
                // and count 5 gives 3 here and leaves 2 for the next member. A count of 2 would be
                // taken whole and end the walk.
                int addcount = count;
                if (nowinfo.AccrueType == eAccrueType.LevelAccrue)
                {
                    int clear = (int)nowList[nowindex].clear_count;
                    int maxcount = nowinfo.ClearCount - clear;
                    if (count >= maxcount)
                    {
                        count -= maxcount;
                        addcount = maxcount;
                    }
                    else
                    {
                        count = 0;
                    }
                }

                // The pairs follow the string/int layout SaveMission expects.
                list.Add(nowinfo.strClearCondition);
                list.Add(addcount);

                if (nowindex >= 0)
                {
                    st_MissionData tempData = nowList[nowindex];
                    // tempData is the list entry itself, so the increment is seen by the clear_f
                    // check just below.
                    tempData.clear_count += addcount;
                    nowList[nowindex].clear_f = (int)nowList[nowindex].clear_count >= nowinfo.ClearCount;
                }
                

                if (nowinfo.iFactoryIndex == nowinfo.NextQuestIndex || nowinfo.AccrueType == eAccrueType.NoneAccrue)
                    break;
                else
                {
                    previnfo = nowinfo;
                    nowinfo = GetNextQuestLink(nowinfo);
                    if (nowinfo != null && nowinfo.ClearCondition != condition)
                        break;
                }
            }
        }

        return list;
    }

    /// <summary>
    /// EndedMissionLink, NothingMissionLink or a self link gives null; any other index is looked up
    /// in the factory.
    /// </summary>
    dfQuestInfo GetNextQuestLink(dfQuestInfo questinfo)
    {
        if (questinfo.NextQuestIndex == EndedMissionLink ||
            questinfo.NextQuestIndex == NothingMissionLink)
            return null;

        if (questinfo.iFactoryIndex == questinfo.NextQuestIndex)
            return null;
        return Core.Presenter.Get<GameFactory>().GetFactoryItem<dfQuestInfo>(questinfo.NextQuestIndex);
    }

    /// <summary>
    /// args param first index is string, second is int.
    /// example, SaveMission(null, "SC#101", 3, "SC#102", 6);
    /// </summary>
    public IEnumerator SaveMission(System.Action<bool> onComplete, params object[] ary)
    {
        // An odd length or fewer than two items reports false without sending a request.
        // CheckNewMark runs after the request whether or not it succeeded.
        if (ary == null || ary.Length <= 1 || ary.Length % 2 == 1)
        {
            if (onComplete != null)
                onComplete(false);
            yield break;
        }

        User user = Core.Singleton.Get<GameRegistry>().User;

        string questStr = CreateQuestStr(ary);
        if (showLog)
            LogCustom.LogComing("SaveMission " + questStr);

        bool success = false;
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().SaveMission(user.USN, questStr,
            delegate(bool isSuccess)
            {
                success = isSuccess;
            }));

        CheckNewMark();
        if (onComplete != null)
            onComplete(success);
        yield break;
    }

    /// <summary>
    /// Sums the ints of repeated names and writes each name and total followed by a comma, in
    /// dictionary enumeration order. For example, ("SC#101",3,"SC#101",2,"SC#102",6) gives the
    /// pairs SC#101,5 and SC#102,6 with a trailing comma. An item of the wrong type makes the cast
    /// throw.
    /// </summary>
    string CreateQuestStr(object[] ary)
    {
        if (ary.Length % 2 != 0)
            return string.Empty;

        Dictionary<string, int> param = new Dictionary<string, int>();

        string cstring = null;
        int iint = 0;
        for(int i = 0 ; i < ary.Length ; i += 2)
        {
            cstring = (string)ary[i];
            iint = (int)ary[i + 1];
            if (param.ContainsKey(cstring))
            {
                param[cstring] += iint;
            }
            else
            {
                param.Add(cstring, iint);
            }
        }

        StringBuilder quest = new StringBuilder();
        foreach (KeyValuePair<string, int> temp in param)
        {
            quest.Append(temp.Key + ",");
            quest.Append(temp.Value + ",");
        }

        return quest.ToString();
    }

    /// <summary>
    /// Must be called after First Refresh.
    /// </summary>
    public void CheckNewMark()
    {
        // Counts tracked missions that are cleared but not yet ended: with three cleared entries,
        // one of them ended, missioncount becomes 2. Before the first list is built, the count is
        // 0.
        User user = Core.Singleton.Get<GameRegistry>().User;

        if (nowList == null)
        {
            Core.Singleton.Get<GameRegistry>().User.missioncount = 0;
            return;
        }

        int clearcount = 0;

        for (int i = 0; i < nowList.Count; i++)
        {
            clearcount += nowList[i].clear_f && !nowList[i].end_f ? 1 : 0;
        }
        
        Core.Singleton.Get<GameRegistry>().User.missioncount = clearcount;
    }
}
