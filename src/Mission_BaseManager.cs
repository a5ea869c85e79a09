/*
 * Tracks quest progress for one mission manager and turns reported game events into per-mission
 * progress increments that are then saved. Init builds a shared table of condition handlers, then
 * finds the first mission of each chain. CreateDataList picks the visible missions into nowList
 * and groups them by clear condition in nowDataMap. GetQuestInfo drains a queue of Quest_Data
 * events through CreateMessageValue and MakeMessage, which walk mission chains and return flat
 * pairs of mission index and added value. Subclasses supply the mission data, the factory items,
 * enumeration and the save, reward and refresh coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Assets.Scripts.Quest;
using Assets.Scripts.Cores;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class Mission_BaseManager : UnityEngine.MonoBehaviour
{
	public bool showLog = false;

	/// <summary>
	/// Queue of events waiting to be processed by GetQuestInfo; entries with the same Key are
	/// merged by AddDataProc, and the queue is cleared after each pass.
	/// </summary>
	private List<Quest_Data> dataProc = new List<Quest_Data>();
	/// <summary>
	/// Keys are factory indexes of chain-head missions (the key and value are the same), as built
	/// by CreateFirstMission.
	/// </summary>
	protected Dictionary<int, int> firstQuest = new Dictionary<int, int> ();
	/// <summary>
	/// Maps each clear condition to the data indexes in nowList whose mission clears on that
	/// condition; rebuilt by CreateNowDataMap and extended by AddNowDataMapItem.
	/// </summary>
	private Dictionary<ENewCondition, List<int>> nowDataMap = new Dictionary<ENewCondition, List<int>>();

	public bool isProcessingUpdate { get; private set; }
	public bool isRewarding { get; protected set; }
	public const int EndedMissionLink = 99999; // 미션 완료 링크 : 모든 임무 완료 : ID
	public const int NothingMissionLink = 0;

	protected eMissionManager procType { get; private set; }
	protected eMissionLayer layer { get; private set; }

	public List<int> nowList { get; protected set; }

	/// <summary>
	/// Static, so every manager instance shares one handler table, built on the first Init that
	/// finds it empty.
	/// </summary>
	private static Dictionary<ENewCondition, QuestBase> questProc = new Dictionary<ENewCondition, QuestBase>(); // 적용 가능 조건 프로세스
	public Mission_BaseManager( eMissionManager _ProcType, eMissionLayer _layer )
	{
		this.procType = _ProcType;
		this.layer = _layer;

		nowList = new List<int>();

	}

	/// <summary>
	/// Casts each integer from 0 to 21 to ENewCondition and stores the handler CreateQuestProc
	/// returns; conditions that get null have no entry and are skipped by GetQuestInfo.
	/// </summary>
	static void InitQustProc()
	{
		int condCount = 22;
		
		questProc.Clear ();
		for (int i = 0; i < condCount; i++) 
		{
			ENewCondition condition = (ENewCondition)i;
			QuestBase q = CreateQuestProc (condition);
			if (q == null) 
			{
				continue;
			}

			questProc.Add (condition, q);
		}
	}


	/// <summary>
	/// The handler table must exist and firstQuest must be filled before CreateDataList or
	/// GetQuestInfo run, since both read them.
	/// </summary>
	public virtual void Init()
	{
		procType = GetProcType();

		if(questProc.Count <= 0)
		{
			InitQustProc();
		}

		dataProc.Clear ();
		isProcessingUpdate = false;
		isRewarding = false;

		CreateFirstMission (ref firstQuest);
	
	}

	/// <summary>
	/// 임무 관리 타입을 반환합니다.
	/// </summary>
	/// <returns></returns>
	public virtual eMissionManager GetProcType()
	{
		return procType;
	}

	/// <summary>
	/// 수행조건 체크
	/// </summary>
	/// <param name="factoryItem"></param>
	/// <param name="data"></param>
	/// <returns></returns>
	protected virtual bool CheckConditions(dfQuestFactoryItemBase factoryItem, MissionData data)
	{
		return true;
	}


	/// <summary>
	/// 현재 mission 갯수의 지정 index에 해당하는 MissionData를 반환합니다.
	/// </summary>
	/// <param name="index"> 임무 인덱스가 아니라 현재 mission 갯수의 index 값입니다. </param>
	/// <returns></returns>
	public virtual MissionData GetMissionData(int index)
	{
		return null;
	}

	/// <summary>
	/// 임무 인덱스의 FactoryItem를 반환합니다.
	/// </summary>
	/// <param name="index"> 임무 인덱스 </param>
	/// <returns></returns>
	public virtual dfQuestFactoryItemBase GetMissionFactoryItem(int index)
	{
		return null;
	}

	public virtual dfFactoryBase GetFactoryItems()
	{
		return null;
	}

	/// <summary>
	/// Counts the subclass's enumerated items to get the index of the last one, e.g. 5 items gives
	/// data index 4, appends that to nowList and returns its position in nowList, not the data
	/// index.
	/// </summary>
	protected virtual int AddTempMissionData(MissionData data)
	{
		// The subclass has just added data at the end of its list; nowList keeps that data index.
		int dataIndex = -1;
		foreach (var item in this)
			dataIndex++;
		nowList.Add(dataIndex);

		return nowList.Count - 1;
	}

	/// <summary>
	/// 보상 요청
	/// </summary>
	/// <returns></returns>
	public virtual IEnumerator Reward(int mission_key, Action<bool> onComplete = null)
	{
		yield break;
	}

	/// <summary>
	/// 임무 데이터 세이브
	/// </summary>
	/// <param name="save_data"></param>
	/// <param name="onComplete"></param>
	/// <returns></returns>
	public virtual IEnumerator SaveMission(object[] save_data, Action<bool> onComplete = null)
	{
		yield break;
	}

	/// <summary>
	/// 임무 데이터 갱신
	/// </summary>
	/// <param name="refresh_UI"></param>
	/// <returns></returns>
	public virtual IEnumerator Refresh(bool refresh_UI = true, Action<bool> onComplete = null)
	{
		yield break;
	}

	public virtual void CheckNewMark()
	{
	}

	public virtual IEnumerator GetEnumerator()
	{
		return null;
	}

	public virtual void RefreshUI()
	{

	}

	/// <summary>
	/// 화면에 보일 Data 리스트 작성
	/// </summary>
	protected void CreateDataList()
	{
		List<int> tList = new List<int>();

		tList.Clear();

		eMissionManager procType = this.procType;
		int idx = -1;

		// 현재 데이터를 기준으로 화면에 표시할 List 작성 
		foreach (var item in this)
		{
			idx++;

			MissionData _data = item as MissionData;

			// 초기 임무 번호가 아닌 경우 지나치기
			if(!firstQuest.ContainsKey(_data.mission_Key))
			{
				continue;
			}

			if( !_data.view_f )
			{
				continue;
			}

			dfQuestFactoryItemBase questInfo = GetMissionFactoryItem(_data.mission_Key);
			if(questInfo == null)
			{
				continue;
			}

			// A cleared mission with no stored count is treated as fully done, and any count is
			// capped at the factory ClearCount, e.g. 12 with ClearCount 10 becomes 10.
			if( _data.clear_f )
			{
				if((int)_data.clear_count <= 0)
					_data.clear_count = questInfo.ClearCount;
			}
			if((int)_data.clear_count > questInfo.ClearCount)
				_data.clear_count = questInfo.ClearCount;

			// 다음 임무가 있는 경우 맨 첫번째 임무만을 임무 리스트에 넣는다 
			if( questInfo.NextQuestIndex > 0 ) 
			{
				List<int> list = new List<int>();

				list.Clear();
				// Collects the data index of each mission along the chain starting at this head;
				// an index is negative when the user's mission data has no entry for that key,
				// which ends the loop below.
				CheckQuest( list, questInfo );

				bool bAdded = false;

				for(int i = 0; i < list.Count; i++)
				{
					if( list[i] < 0 )
						break;
					
					int _questinfo_index = list[i];
					MissionData _data_child = GetMissionData(_questinfo_index);
					questInfo = GetMissionFactoryItem(_data_child.mission_Key);
					if( !_data_child.view_f ) 
						continue;
					
					// The first visible, unfinished mission in the chain sets bAdded; every later
					// visible one, and any finished one, has view_f turned off.
					if( bAdded || _data_child.end_f )
					{
						_data_child.view_f = false;
					}
					else
					{
						bAdded = true;
					}

					// The condition check uses the child mission's factory item together with the
					// head's data.
					if( !CheckConditions( questInfo, _data ) )
					{
						continue;
					}

					tList.Add(_questinfo_index);

				}

				continue;
			}

			// 끝난 임무는 제외
			if(_data.end_f)
			{
				_data.view_f = false;
				continue;
			}

			if( !CheckConditions( questInfo, _data ) )
			{
				continue;
			}


			tList.Add(idx);
		}
		
		RegistNowList(tList);
	}

	/// <summary>
	/// 다음 임무 체크
	/// </summary>
	/// <param name="list"></param>
	private void CheckQuest( List<int> list, dfQuestFactoryItemBase mission )
	{
		if(mission == null)
		{
			return;
		}

		if(mission.NextQuestIndex <= 0)
			return;

		// The stored index is a position in the user's mission data list, found by matching
		// mission_Key; recursion stops at a non-positive next link, a self-link or a missing next
		// item.
		int _questinfo_index = Core.Singleton.Get<GameRegistry>().User.missiondata.FindIndex( x => x.mission_Key == mission.iFactoryIndex);

		list.Add(_questinfo_index);

		if(mission.iFactoryIndex == mission.NextQuestIndex)
		{
			return;
		}

		dfQuestFactoryItemBase next = GetMissionFactoryItem(mission.NextQuestIndex);
		CheckQuest(list, next);
	}

	/// <summary>
	/// A null list keeps the current nowList; either way the condition map is rebuilt from it.
	/// </summary>
	private void RegistNowList(List<int> dataIndexList)
	{
		this.nowList = (dataIndexList == null ? nowList : dataIndexList);

		CreateNowDataMap(nowList);
	}

	protected void CreateNowDataMap(List<int> _nowdata)
	{
		if(_nowdata == null)
		{
			return;
		}

		nowDataMap.Clear();
		for(int j = 0; j < _nowdata.Count; j++)
		{
			// Any failure for one entry, such as missing data or factory item, leaves that index
			// out of the map without stopping the rest.
			try
			{
				int dataIndex = _nowdata[j];
				MissionData _data = GetMissionData(dataIndex);

				dfQuestFactoryItemBase questInfo = GetMissionFactoryItem( _data.mission_Key );
				AddNowDataMapItem(questInfo.ClearCondition, dataIndex);
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Each item's index is toggled and its next link added, so only items no other item points to
	/// remain. Example with 1→2, 2→3, 3 ending: item 1 adds 1 and 2; item 2 removes 2 and adds 3;
	/// item 3 removes 3; the result is {1}.
	/// </summary>
	protected void CreateFirstMission(ref Dictionary<int, int> indexList )
	{
		Dictionary<int, int> tmpList = new Dictionary<int, int>();

		tmpList.Clear ();

		dfFactoryBase factory = GetFactoryItems ();

		if (factory != null) 
		{
			foreach(dfFactoryItemBase item in factory)
			{
				dfQuestFactoryItemBase cur_mission = item as dfQuestFactoryItemBase;

				dfQuestFactoryItemBase next_mission = GetNextQuestLink( cur_mission );

				if( tmpList.ContainsKey( item.iFactoryIndex ) )
				{
					tmpList.Remove( item.iFactoryIndex );
				}
				else
				{
					tmpList.Add( cur_mission.iFactoryIndex, cur_mission.iFactoryIndex );
				}

				if (next_mission != null)
				{
					tmpList.Add(next_mission.iFactoryIndex, next_mission.iFactoryIndex);
				}
			}
		}

		indexList = tmpList;
	}

	/// <summary>
	/// Builds the progress pairs, starts the subclass save with them and refreshes the UI when the
	/// save callback runs, whatever its success flag.
	/// </summary>
	public void UpdateQuestInfo(params Quest_Data[] _data)
	{
		List<object> save_list = GetQuestInfo(_data); 

		StartCoroutine(SaveMission(save_list.ToArray(), (bSuccess) =>
			{
				RefreshUI();
			})
		);
	}

	/// <summary>
	/// Same as UpdateQuestInfo, but the caller can wait for the save to finish.
	/// </summary>
	public IEnumerator UpdateQuestInfo_Coroutine(params Quest_Data[] _data)
	{
		List<object> save_list = GetQuestInfo(_data); 

		yield return StartCoroutine(SaveMission(save_list.ToArray(), (bSuccess) =>
			{
				RefreshUI();
			})
		);
	}

	// 퀘스트 정보 갱신하기
	public virtual List<object> GetQuestInfo(params Quest_Data[] _data)
	{
		try
		{
			List<object> resultList = new List<object>();

			resultList.Clear ();

			// With no visible missions there is nothing to progress, so the events are dropped
			// rather than queued.
			if (nowDataMap.Count <= 0) 
			{
				return resultList;
			}

			// 중복 처리 방지
			if (isProcessingUpdate) 
			{
				// 중복을 확인하여 작업량을 취합한다.
				AddDataProc(_data);
				return resultList;
			}

			// Guards against re-entry; a call made while this flag is set only merges its events
			// into the queue and returns an empty list.
			isProcessingUpdate = true;

			// The loop below reads dataProc.Count on each pass, so chained events appended by
			// CreateMessageValue are processed in the same call.
			dataProc.AddRange(_data);

			bool isAdded = false;

			// 1. 진행 중인 임무에 대한 조건 체크
			for (int i = 0; i < dataProc.Count; i++) 
			{
				ENewCondition proc_condition = dataProc [i].condition;

				// missionLayer is used as a bit mask; an event is handled only if it shares a bit
				// with this manager's layer.
				if( (dataProc[i].missionLayer & layer) == 0 )
					continue;

				if (!questProc.ContainsKey (proc_condition)) 
				{
					continue;
				}

				List<object> msg_list = CreateMessageValue (dataProc [i]);

				resultList.AddRange (msg_list);

				// When the last queued event is reached, daily and weekly cycle events are
				// appended once, so those counters run after all other progress in this pass.
				if (i + 1 >= dataProc.Count && !isAdded) 
				{
					isAdded = true;
					dataProc.Add (new Quest_CycleDaysData (EQuestType.Daily, procType, eMissionLayer.ALL));
					dataProc.Add (new Quest_CycleDaysData (EQuestType.Weekly, procType, eMissionLayer.ALL));
				}
			}

			dataProc.Clear ();

			isProcessingUpdate = false;
			return resultList;
		}
		catch (Exception ex) 
		{
			// If an exception escapes, the queued work is dropped and isProcessingUpdate is reset
			// before the exception is rethrown.
			isProcessingUpdate = false;
			dataProc.Clear ();
			throw;
		}
	}

	private List<object> CreateMessageValue( Quest_Data nowData )
	{
		Dictionary<string, Quest_Data> nextChainConditions = new Dictionary<string, Quest_Data>();
		List<object> returnValue = new List<object>();
		returnValue.Clear();

		// No visible mission clears on this condition, but the handler still runs with null quest
		// and mission, and any chained events it returns are queued.
		if( !nowDataMap.ContainsKey(nowData.condition) )
		{
			if (!questProc.ContainsKey (nowData.condition)) 
			{
				return returnValue;
			}

			questProc[nowData.condition].CalculationCount( null, null, nowData );

			Quest_Data[] nexts = questProc[nowData.condition].NextChainCondition( null, nowData);

			for(int i = 0; i < nexts.Length; i++)
			{
				// Chained events are deduplicated by Key before queuing; AddDataProc then merges
				// them with the existing queue.
				if(!nextChainConditions.ContainsKey(nexts[i].Key))
				{
					nextChainConditions.Add(nexts[i].Key, nexts[i]);
				}
			}

			// 추후 처리량을 추가한다.
			if(nextChainConditions.Count > 0)
			{
				AddDataProc( new List<Quest_Data>(nextChainConditions.Values).ToArray() );
			}

			return returnValue;
		}

		List<int> nowDataList = nowDataMap[nowData.condition];
		Dictionary<int, bool> checkList = new Dictionary<int, bool>();
		checkList.Clear();

		for(int i = 0; i < nowDataMap[nowData.condition].Count; i++)
		{
			MissionData _missionData = GetMissionData(nowDataList[i]);

			if(_missionData == null)
			{
				continue;
			}

			// 베이스가 아닌 임무 번호 값은 지나치기
			if(!firstQuest.ContainsKey(_missionData.mission_Key))
			{
				continue;
			}

			// 베이스가 맞지만 이미 마지막 데이터인 경우에도 지나치기
			int __missionKey = _missionData.mission_Key;

			dfQuestFactoryItemBase questInfo = GetMissionFactoryItem(__missionKey);

			if( questInfo == null )			
			{
				continue;
			}

			if (nowData.condition != questInfo.ClearCondition) 
			{
				continue;
			}

			#region 조건 체크 및 예비 데이터 가져오기

			// The handler gives the amount of progress this event adds to the mission; zero or
			// less means no progress, though chained events are still collected.
			int count = questProc[nowData.condition].CalculationCount( questInfo, _missionData, nowData );

			Quest_Data[] nexts = questProc[nowData.condition].NextChainCondition( questInfo, nowData);

			for(int j = 0; j < nexts.Length; j++)
			{
				if(!nextChainConditions.ContainsKey(nexts[j].Key))
				{
					nextChainConditions.Add(nexts[j].Key, nexts[j]);
				}
			}

			if( count <= 0 )
			{
				continue;
			}

			#endregion


			// 반환 메세지 작성 
			List<object> msg = MakeMessage(nowData, questInfo, count);

			// The pairs from MakeMessage are appended in order, so the result stays a flat list of
			// index and value pairs.
			returnValue.AddRange(msg);

			// 끝난 임무는 제외
			while (questInfo != null) {
				if(!checkList.ContainsKey( questInfo.iFactoryIndex ))
				{
					checkList.Add( questInfo.iFactoryIndex, true );
				}

				questInfo = GetNextQuestLink(questInfo);

			}

		}

		// 추후 처리량을 추가한다.
		if(nextChainConditions.Count > 0)
		{
			AddDataProc( new List<Quest_Data>(nextChainConditions.Values).ToArray() );
		}

		return returnValue;
	}

	private List<object> MakeMessage(Quest_Data nowData,dfQuestFactoryItemBase questinfo, int count)
	{

		List<object> returnValue = new List<object>();

		returnValue.Clear();

		// Walks the chain from questinfo, spending count on each link that shares the starting
		// clear condition, and stops at a link with a different condition.
		ENewCondition condition = questinfo.ClearCondition;
		dfQuestFactoryItemBase nowinfo = questinfo;
		dfQuestFactoryItemBase previnfo = null;

		while (nowinfo != null && count > 0)
		{
			// 임무가 끝남
			if(nowinfo.iFactoryIndex == nowinfo.NextQuestIndex && previnfo != null)
			{
				// A self-linked item is the last step of a chain; it is reached only if the
				// previous mission is in nowList and already ended.
				int _nowPos = nowList.FindIndex( _info => { MissionData _data = GetMissionData(_info); if(_data == null) { return false; }  return _data.mission_Key == previnfo.iFactoryIndex; });
				if(_nowPos < 0)
				{
					break;
				}

				MissionData _prev_nowmission = GetMissionData( nowList[_nowPos] );

				if(!_prev_nowmission.end_f)
				{
					break;
				}
			}

			// 임무가 현재 목록에 없을 경우 생성
			int _dataIndex = nowList.FindIndex( _info => 
				{ 
					MissionData _data = GetMissionData(_info); 

					if(_data == null) 
					{ 
						return false; 
					}  

					return _data.mission_Key == nowinfo.iFactoryIndex; 

				});

			if (_dataIndex < 0) {
				// 목록에 없으므로 추가
				MissionData _new_data = new MissionData( nowinfo.iFactoryIndex, 0, false, false, false );
				_dataIndex = AddTempMissionData( _new_data );

				AddNowDataMapItem( nowinfo.ClearCondition, nowList[_dataIndex] );
			}		

			// The handler decides whether this event's value counts for this link; if not, the
			// walk moves to the next link without spending count.
			bool cond_val = questProc[condition].IsPossibleValue( nowinfo, nowData  );
			MissionData nowmission = null;

			nowmission = GetMissionData (nowList [_dataIndex]);
			if (nowmission == null) 
			{
				break;
			}
			// 이미 얻었거나 끝난 경우 다음 임무 목표로 변경
			else if( nowmission.clear_f || nowmission.end_f || !cond_val )
			{
				// Cleared or ended missions pass the whole count on to the next link.
				previnfo = nowinfo;
				nowinfo = GetNextQuestLink(nowinfo);
				if( nowinfo != null && nowinfo.ClearCondition != condition )
				{
					break;
				}
			}
			else
			{

				#region 값 적용 여부 확인 및 적용

				int addValue = count;

				// 계산 타입이 누적 레벨 업인 경우 
				if( nowinfo.AccrueType == eAccrueType.LevelAccrue )
				{
					// For level accrual only the remaining amount is spent here and the rest
					// carries on. Example: ClearCount 10, clear_count 7, count 5 gives 3 added
					// here and 2 for the next link; with count 2, 2 is added and the walk ends.
					int result_need = (int)nowmission.clear_count;
					int result = nowinfo.ClearCount - result_need;

					if( count >= result )
					{
						count -= result;
						addValue = result;
					}
					else
					{
						count = 0;
					}
				}

				if( addValue > 0)
				{
					// Each increment is returned as the factory index followed by the added value;
					// zero increments are left out.
					returnValue.Add( nowinfo.iFactoryIndex );
					returnValue.Add( addValue );
				}

				if( _dataIndex >= 0 )
				{
					// The stored count grows by the increment, and clear_f turns on once it
					// reaches ClearCount.
					GetMissionData(this.nowList[_dataIndex]).clear_count += addValue;
					GetMissionData(this.nowList[_dataIndex]).clear_f = (int)nowmission.clear_count >= nowinfo.ClearCount;
				}

				#endregion

				// 누적 값이 끝나면 끝냄
				if (nowinfo.iFactoryIndex == nowinfo.NextQuestIndex || nowinfo.AccrueType == eAccrueType.NoneAccrue) 
				{
					break;
				}

				previnfo = nowinfo;
				nowinfo = GetNextQuestLink(nowinfo);

				if (nowinfo != null && nowinfo.ClearCondition != condition) 
				{
					break;
				}
			}
		}

		return returnValue;
	}

	// 다음 임무 링크 가져오기
	protected dfQuestFactoryItemBase GetNextQuestLink(dfQuestFactoryItemBase questinfo)
	{
		// Returns null at the end marker 99999, at 0 or at a self-link, so callers can use null as
		// the end of a chain.
		if(questinfo.NextQuestIndex == Mission_BaseManager.EndedMissionLink || questinfo.NextQuestIndex == 0)
		{
			return null;
		}

		if(questinfo.iFactoryIndex == questinfo.NextQuestIndex)
			return null;

		return GetMissionFactoryItem(questinfo.NextQuestIndex);
	}

	protected void AddNowDataMapItem(ENewCondition condition, int _dataIndex)
	{
		// Lists are created on first use; the same index can be added more than once.
		if (nowDataMap.ContainsKey(condition)) 
		{
			nowDataMap[condition].Add(_dataIndex);
		}
		else 
		{
			nowDataMap.Add(condition, new List<int>());

			nowDataMap[condition].Add(_dataIndex);
		}
	}

	public void AddDataProc(params Quest_Data[] _data)
	{
		if(_data == null)
		{
			return;
		}

		// Maps each queued Key to its first position, skipping null or empty keys, so an incoming
		// event with a known Key adds its addCount there; e.g. a queued count of 2 and an incoming
		// 3 give 5.
		Dictionary<string, int> dict = new Dictionary<string, int>();
		int count = dataProc.Count;

		// 지금까지 작업한 내용을 Dictionary로 변환
		for(int i = 0; i < count; i++)
		{
			string key = dataProc[i].Key;

			if( string.IsNullOrEmpty(key) )
			{
				continue;
			}

			if( !dict.ContainsKey(key) )
			{
				dict.Add( key, i );
			}
		}

		count = _data.Length;

		for (int i = 0; i < count; i++) 
		{
			if( dict.ContainsKey(_data[i].Key) )
			{
				dataProc[ dict[_data[i].Key] ].addCount += _data[i].addCount;
			}
			else
			{
				// New events are indexed as they are added, so duplicates within the same call
				// also merge.
				dataProc.Add( _data[i] );

				dict.Add(_data[i].Key, dataProc.Count - 1);
			}
		}
	}

	public TeamInfo Getkillresult()
	{
		try{
			// Finds the team in the current game whose ID matches the local player's team; returns
			// null if none matches or any lookup throws.
			int MyTeamID =  Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().MyPlayer.TeamID;
			TeamInfo team = null;
			for(int i=0;i<GameEngine.instance.currentGameinfo.teamInfos.Length; i++)
			{
				TeamInfo t = GameEngine.instance.currentGameinfo.teamInfos[i];

				if(t.iTeamID == MyTeamID)
				{
					team = t; 
					break;
				}
			}
			return team;
		}
		catch{
			return null;
		}
	}

	/// <summary>
	/// 퀘스트 타입에 따른 클래스 생성
	/// </summary>
	/// <param name="_type">생성을 원하는 퀘스트 타입</param>
	/// <returns></returns>
	static QuestBase CreateQuestProc( ENewCondition _type )
	{
		// None and Count are markers, not conditions, so they get no handler; unlisted conditions
		// fall back to a plain QuestBase.
		if( _type == ENewCondition.None || _type == ENewCondition.Count )
		{
			return null;
		}

		QuestBase result = null;

		switch( _type )
		{
			// 최대 레벨 달성(캐릭터 레벨, 총기 레벨)
			case ENewCondition.CharacterMaxLevel:
			case ENewCondition.PVP_Rank:
			case ENewCondition.WeaponMaxLevel:
				result = new Quest_CheckValue(ECheckValueType.Over_ClearValue, eClearRange.ALL, _type);
				break;

			// 친구 관련
			case ENewCondition.Friend_ADD:
				result = new Quest_Check_GreaterCount( _type );
				break;

			// 재화 획득 조건
			case ENewCondition.Get_Item:
				result = new Quest_CheckValue(ECheckValueType.Equal_ClearValue, eClearRange.ALL, _type);
				break;
			// 인게임 및 승패 관련 임무 : 입장
			case ENewCondition.IngamePlay:
				result = new Quest_IngamePlay(_type);
				break;
			// 인게임 및 승패 관련 임무 : 승리
			case ENewCondition.Victory:
				result = new Quest_Victory(_type);
				break;
			case ENewCondition.AssistCount:
			case ENewCondition.HeadShotCount:
			case ENewCondition.KillCount:
				// These combat counters use a once-only clear range, unlike the value checks
				// above, which use ALL.
				result = new Quest_CheckValue(ECheckValueType.Equal_ClearValue, eClearRange.ONCE, _type);
				break;

			// (임무/이벤트 주기 설정 필요)일일/주간 카운트
			case ENewCondition.DailyCounting:
				result = new Quest_CycleDays(EQuestType.Daily);
				break;
			case ENewCondition.WeeklyCounting:
				result = new Quest_CycleDays(EQuestType.Weekly);
				break;

			case ENewCondition.DailyClear:
				result = new Quest_AccrueMissionType(EQuestType.Daily, _type);
				break;

			// 일반 수행조건
			default:
				result = new QuestBase( _type );
				break;
		}	
		
		return result;
	}
}
