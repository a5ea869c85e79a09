/*
 * Coroutines and helpers on SFManager that wrap server requests made through _protocol. Each
 * request passes a callback that copies its success flag into a local variable, and most methods
 * end with one call to onComplete carrying that flag. Several methods follow a write with reloads,
 * such as inventory, mail, user info or troop list, so the flag they report comes from the last
 * reload rather than from the write. Texture downloads share two collections: rq_ApplyList, which
 * maps ids to UI targets, and rq_textureList, which holds pending downloads and is polled each
 * frame by one coroutine. Hot-time helpers sort event ids into types by numeric range, filter
 * registry.hotTimeList by type and server time, and either pick one entry or build buff data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Interfaces;
using Assets.Scripts.Quest;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using JsonFx.Json;

public partial class SFManager : Presenter, IInitializer
{

    #region WebProtocols

	/// <summary>
	/// Requests PvP info for indexes 2 through 9, waiting for each one before the next, and then
	/// the top league ranking. The individual results are discarded, so onComplete receives true
	/// whatever the server answered.
	/// </summary>
	public IEnumerator Get_PvPUserInfo(long usn, OnWebNetworkComplete onComplete)
    {
        for (int i = 2; 10 > i; i++)
		{
			yield return StartCoroutine(_protocol.GetPvPInfo(usn, i, delegate(bool bSuccess)
            {
                return;
            }));            
        }

		yield return StartCoroutine(_protocol.GetPvP_TopleagueRanking(usn, delegate(bool bSuccess)
		{
			return;
		}));

		onComplete(true);
    }
	/// <summary>
	/// Reports the server's result for the package with this seq; if the callback never runs,
	/// isSuccess stays false.
	/// </summary>
	public IEnumerator GetPostPackage(long seq, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;

		yield return StartCoroutine(_protocol.Get_Post_Package((long)Core.Singleton.Get<GameRegistry>().User.USN, (long)seq, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
		}));

		onComplete(isSuccess);
	}
	/// <summary>
	/// After a successful purchase, refreshes the package items, the daily buy info and the user
	/// info in that order. A failed purchase stops the coroutine before any refresh.
	/// </summary>
	public IEnumerator Buy_Package(int itemid, int effect, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;

		yield return StartCoroutine(_protocol.Buy_Package((long)Core.Singleton.Get<GameRegistry>().User.USN, itemid, effect, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
		}
		));

		if (false == isSuccess)
		{
			onComplete(false);
			yield break;
		}

		// Collects the itemCode of each _packageItemInfo entry; CreateUpdateList turns these codes
		// into the id list that UpdateList refreshes.
		List<string> itemlist = new List<string>();
		for (int a = 0; a < _packageItemInfo.Count; a++)
		{
			itemlist.Add(_packageItemInfo[a].itemCode);
		}

		List<int> updatelist = CreateUpdateList(itemlist);

		yield return StartCoroutine(UpdateList(updatelist));

		if (isSuccess)
		{
			yield return StartCoroutine(_protocol.GetDailyBuyInfo((long)Core.Singleton.Get<GameRegistry>().User.USN, delegate(bool bSuccess)
			{
				isSuccess = bSuccess;
			}
			));
		}

		// Overwrites isSuccess, so a failed daily buy fetch goes unreported when this user info
		// fetch succeeds.
		yield return StartCoroutine(_protocol.GetUserInfo((long)Core.Singleton.Get<GameRegistry>().User.USN, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
		}
		));
		onComplete(isSuccess);
	}


	/// <summary>
	/// Finds which usns entered or left the AnswerList after a server refresh and stores them as
	/// new friend entries for the lobby badge.
	/// </summary>
	public IEnumerator Check_AcceptFriend(OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;

		// Snapshot of the usns before the refresh. Dictionary.Add throws if the same usn appears
		// twice in the list.
		Dictionary<long, bool> prevlist = new Dictionary<long, bool>();
		GameRegistry reg = Core.Singleton.Get<GameRegistry>();
		for (int a = 0; a < reg.User.friendData[FriendTab.AnswerList].Count; a++)
		{
			prevlist.Add(reg.User.friendData[FriendTab.AnswerList][a].usn, false);
		}

		yield return StartCoroutine(_protocol.GetFriendList((long)Core.Singleton.Get<GameRegistry>().User.USN, FriendTab.AnswerList, delegate (bool bSuccess)
		{
			isSuccess = bSuccess;
		}));

		if (false == isSuccess)
		{
			onComplete(isSuccess);
			yield break;
		}

		long key = 0;
		// Computes a symmetric difference. A usn present before and after is removed, and a new
		// usn is added. For example, {1,2} before and {2,3} after leave {1:false, 3:true}.
		for (int a = 0; a < reg.User.friendData[FriendTab.AnswerList].Count; a++)
		{
			key = reg.User.friendData[FriendTab.AnswerList][a].usn;
			if (prevlist.ContainsKey(key) == true)
			{
				prevlist.Remove(key);
			}
			else
			{
				prevlist.Add(key, true);
			}
		}

		// The bool values are ignored: keys from both sides, dropped and new, are copied into
		// addFriendList after it is cleared.
		reg.ClearAddFriend(FriendTab.AnswerList);
		foreach (var item in prevlist)
		{
			reg.addFriendList[FriendTab.AnswerList].Add(item.Key);
		}

		reg.bIsAddFriend = reg.addFriendList[FriendTab.AnswerList].Count > 0;

		// The lobby may not exist, for example outside the lobby scene, so the UI refresh is
		// skipped in that case.
		if (LobbyUI.instance != null)
		{
			LobbyUI.instance.CheckNewFriend();
		}

		onComplete(isSuccess);
	}

	/// <summary>
	/// Claims a cartridge item from the mail with this seq. On success, copies each received item's
	/// cgrade from the cartridge inventory into the gacha result entries.
	/// </summary>
	public IEnumerator MailGetCartridgeItem(long mail_box_seq, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;

		User user = Core.Singleton.Get<GameRegistry>().User;
		int giveitemid = user.MailDatas[mail_box_seq].give_itemid;

		yield return StartCoroutine(_protocol.MailGetCartridgeItem((long)Core.Singleton.Get<GameRegistry>().User.USN, mail_box_seq, giveitemid, delegate (bool bSuccess)
		{
			if (false == bSuccess)
			{
				Debug.LogError("MailGetCartridgeItem() Error.");
			}
			isSuccess = bSuccess;
		}));


		if (false == isSuccess)
		{
			onComplete(false);
			yield break;
		}

		// Walks the gacha results from index 0 until GetGachaItemInfo returns null. With three
		// results, indexes 0, 1 and 2 are updated and index 3 ends the loop.
		NewItemInfo item = Core.Presenter.Get<SFManager>().GetGachaItemInfo(0);
		int cnt = 0;
		int idx = -1;
		while (item != null)
		{
			// An isn with no match in CartridgeInvenData gives -1, and that result keeps its
			// current cgrade.
			idx = user.CartridgeInvenData.FindIndex( ctrg => ctrg.isn == item.isn);
			if (idx >= 0)
			{
				Core.Presenter.Get<SFManager>().GetGachaItemInfo(cnt).cgrade = user.CartridgeInvenData[idx].cgrade;
			}
			++cnt;
			item = Core.Presenter.Get<SFManager>().GetGachaItemInfo(cnt);
		}

		onComplete(isSuccess);
	}

	/// <summary>
	/// Claims the chosen itemid from the mail with this seq, sending the usetime of the mail's
	/// give_itemid factory item. On success, counts one WeaponCollect, reloads both inventories and
	/// then the mail list.
	/// </summary>
	public IEnumerator MailGetItemSelect(long mail_box_seq, int itemid, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;

		User user = Core.Singleton.Get<GameRegistry>().User;
		dfItemInfo item = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(user.MailDatas[mail_box_seq].give_itemid);

		yield return StartCoroutine(_protocol.MailGetItemSelect((long)Core.Singleton.Get<GameRegistry>().User.USN, mail_box_seq, itemid, item.usetime, delegate (bool bSuccess) { isSuccess = bSuccess; }));

		if (false == isSuccess)
		{
			onComplete(isSuccess);
			yield break;
		}

		// The mission system may not exist yet, in which case the quest count is not updated.
		if (MissionCore.instance != null)
		{
			MissionCore.instance.UpdateQuestInfo(new Quest_CountData(ENewCondition.WeaponCollect, 1, eMissionLayer.ALL));
		}

		// Both inventories are emptied before reloading, so the fetches below fill them fresh
		// instead of adding onto stale entries. Either fetch failing reports failure.
		Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_ItemInven);
		Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().User.Clear(InvenDataClearType.Clear_WeaponInven);

		yield return StartCoroutine(_protocol.GetInvenInfo((long)Core.Singleton.Get<GameRegistry>().User.USN, delegate (bool bSuccess)
		{
			if (false == bSuccess)
			{
				Debug.LogError("_ItemSaleCount() - _ItemSaleCount() Error.");
			}
			isSuccess = bSuccess;
		}
		));

		// Combined with AND, so a failure in either inventory fetch makes the method stop and
		// report false before the mail reload.
		yield return StartCoroutine(_protocol.GetWeaponInfo((long)Core.Singleton.Get<GameRegistry>().User.USN, delegate (bool bSuccess)
		{
			if (false == bSuccess)
			{
				Debug.LogError("_ItemSaleCount() - _ItemSaleCount() Error.");
			}
			isSuccess = isSuccess && bSuccess;
		}
		));
		if (false == isSuccess)
		{
			onComplete(isSuccess);
			yield break;
		}

		// The mail reload sets the final result, and PopMail is refreshed even when this reload
		// fails.
		yield return StartCoroutine(_protocol.ReadMailList((long)Core.Singleton.Get<GameRegistry>().User.USN, false, delegate (bool bSuccess)
		{
			if (false == bSuccess)
			{
				Debug.LogError("_ItemSaleCount() - ReadMailList() Error.");
			}
			isSuccess = bSuccess;
		}));

		if (PopMail.instance != null)
		{
			PopMail.instance.RefreshData();
			PopMail.instance.RefreshCategory();
		}
		onComplete(isSuccess);
	}

	/// <summary>
	/// UI-target variant. An empty url reports null to onComplete, a null target or an id already
	/// pending returns without a callback, and a cache hit with the same url applies the cached
	/// texture at once. Otherwise the download is sized to the target and completes through
	/// _CompleteRequestTexture2D.
	/// </summary>
	public void RequestTexture2D(string id, UITexture applyTarget, string url, System.Action<string, Texture2D> onComplete = null)
	{
		if (true == string.IsNullOrEmpty(url))
		{
			if (null != onComplete)
			{
				onComplete(id, null);
			}
			return;
		}

		if (null == applyTarget)
		{
			return;
		}

		// Pending requests are matched by id here, unlike the sized overload, which matches them
		// by url.
		if (true == rq_ApplyList.ContainsKey(id))
		{
			return;
		}

		GameRegistry registry = Core.Singleton.Get<GameRegistry>();
		if (true == registry.TextureStore.ContainsKey(id))
		{
			// The cache entry is used only when its url is equal to the url asked for. A changed
			// url evicts the entry so the new image is downloaded.
			if (0 == registry.TextureStore[id].url.CompareTo(url))
			{
				applyTarget.mainTexture = registry.TextureStore[id].texture;
				if (null != onComplete)
				{
					onComplete(id, registry.TextureStore[id].texture);
				}
				return;
			}
			else
			{
				registry.TextureStore.Remove(id);
			}
		}

		// Registered before the download starts, so the completion handler can find the target and
		// onComplete under this id.
		rq_ApplyList.Add(id, new stRQ_ApplyUITextureInfo(id, applyTarget, onComplete));

		// 최초 콜백을 바꾸지 않는 이상 _RequestTexture2D(...) 함수 내에서 호출되는 콜백은 없다.
		_RequestTexture2D(new stRQ_TextureInfo(id, url, applyTarget.width, applyTarget.height, _CompleteRequestTexture2D));
	}

	/// <summary>
	/// Variant without a UI target, sized by width and height. Requests are de-duplicated by url,
	/// not by id, and a duplicate returns without calling onComplete. A cached id with another url
	/// is evicted and downloaded again.
	/// </summary>
	public void RequestTexture2D(string id, int width, int height, string url, System.Action<string, Texture2D> onComplete = null)
	{
		if (true == string.IsNullOrEmpty(url))
		{
			if (null != onComplete)
			{
				onComplete(id, null);
			}
			return;
		}

		bool bIsSearch = IsProgressRequestTexture2D(url);

		if (true == bIsSearch)
		{
			return;
		}

		GameRegistry registry = Core.Singleton.Get<GameRegistry>();
		if (true == registry.TextureStore.ContainsKey(id))
		{
			if (0 == registry.TextureStore[id].url.CompareTo(url))
			{
				if (null != onComplete)
				{
					onComplete(id, registry.TextureStore[id].texture);
				}
				return;
			}
			else
			{
				registry.TextureStore.Remove(id);
			}
		}
		
		// 최초 콜백을 바꾸지 않는 이상 _RequestTexture2D(...) 함수 내에서 호출되는 콜백은 없다.
		_RequestTexture2D(new stRQ_TextureInfo(id, url, width, height, onComplete));
	}

	/// <summary>
	/// Starts the load and queues it for polling. StartCoroutine with a string looks the method up
	/// by name, so renaming _RequestTextore2D without changing this literal stops all polling.
	/// </summary>
	private void _RequestTexture2D(stRQ_TextureInfo info)
	{
		info.LoadTexture();
		rq_textureList.Add(info);

		// 설정해보지는 않았지만 실행할 때마다 부하로 작용할 듯 하여 clear() 가 됐을 때만 코루틴을 돌리게 함.
		if (1 == rq_textureList.Count)
		{
			StartCoroutine("_RequestTextore2D");
		}
	}

	/// <summary>
	/// Applies a finished texture to the UI registered for the id and removes that entry. An unknown
	/// id is ignored; an entry whose UI is gone is removed without applying.
	/// </summary>
	private void _CompleteRequestTexture2D(string id, Texture2D texture)
	{
		if (false == rq_ApplyList.ContainsKey(id))
		{
			return;
		}

		if (null == rq_ApplyList[id].ui)
		{
			rq_ApplyList.Remove(id);
			return;
		}

		rq_ApplyList[id].ui.mainTexture = texture;
		if (null != rq_ApplyList[id].onComplete)
		{
			rq_ApplyList[id].onComplete(id, texture);
		}

		rq_ApplyList.Remove(id);
	}


	/// <summary>
	/// Linear search of the pending downloads for an equal url.
	/// </summary>
	public bool IsProgressRequestTexture2D(string url)
	{
		int nIndex = rq_textureList.FindIndex(info => info.url.CompareTo(url) == 0);
		return (nIndex >= 0);
	}

	/// <summary>
	/// Runs until the pending list is empty, checking every entry once per frame. A finished entry
	/// gets EndLoad, which runs its callback, and is then removed.
	/// </summary>
	private IEnumerator _RequestTextore2D()
	{
		while (0 < rq_textureList.Count)
		{
			for (int iIdx = 0; iIdx < rq_textureList.Count; ++iIdx )
			{
				if (false == rq_textureList[iIdx].www.isDone)
				{
					continue;
				}

				rq_textureList[iIdx].EndLoad();

				rq_textureList.RemoveAt(iIdx);
				// Steps back after RemoveAt so the entry shifted into this slot is checked too.
				// With [A,B] and A done, iIdx goes back to -1, then 0, and B is examined.
				--iIdx;
			}

			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Makes no request and reports success immediately.
	/// </summary>
	public IEnumerator GetPlatformFriendInfo(OnWebNetworkComplete onComplete)
	{
		onComplete(true);
		yield break;
	}

	public IEnumerator SaveModeOpenAlarm(int alarm, OnWebNetworkComplete onComplete)
    {
		bool isSuccess = false;

		User user = Core.Singleton.Get<GameRegistry>().User;

		yield return StartCoroutine(_protocol.SaveModeOpenAlarm((long)user.USN, alarm, delegate (bool bSuccess)
        {
            isSuccess = bSuccess;
        }));

		onComplete(isSuccess);
	}

	/// <summary>
	/// Records the invite, then reloads mail and user info. The final result is the user info
	/// reload only, so a failed mail reload is not reported.
	/// </summary>
	public IEnumerator KakaoAddInviteCount(string uuid, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;

		yield return StartCoroutine(_protocol.KakaoAddInviteCount((long)Core.Singleton.Get<GameRegistry>().User.USN, uuid, delegate (bool bSuccess)
		{
			isSuccess = bSuccess;
		}));

		if (false == isSuccess)
		{
			onComplete(false);
			yield break;
		}

		yield return StartCoroutine(ReadMail(false, delegate(bool bSuccess) 
		{
			isSuccess = bSuccess;
		}));

		yield return StartCoroutine(GetUserInfo(delegate (bool bSuccess) 
		{
			isSuccess = bSuccess;
		}));

		onComplete(isSuccess);
	}

	/// <summary>
	/// Fire-and-forget request: the result is discarded and nothing waits for it.
	/// </summary>
	public void Save_Review_Count(int cnt)
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		StartCoroutine(_protocol.Save_Review_Count((long)user.USN, cnt, delegate(bool bSuccess){}));
	}

	public IEnumerator Read_Hot_Time(OnWebNetworkComplete onComplete)
	{

		bool isSuccess = false;

		yield return StartCoroutine(_protocol.Read_Hot_Time(delegate(bool bSuccess) { isSuccess = bSuccess; }));

		if (false == isSuccess)
		{
			onComplete(isSuccess);
			yield break;
		}

		onComplete(isSuccess);

	}

	/// <summary>
	/// Id ranges: 0 is ALL, 100 is PVEMode, below 2000 is ActPlayEvent, below 3000 is COOPMode,
	/// below 4000 is PVPMode, 5000 up to below 6000 is SpecialMode, and anything else is None. For
	/// example 2500 gives COOPMode and 4500 gives None. Negative ids also fall into ActPlayEvent.
	/// </summary>
	public EHotTimeType GetHotTimeType(int hotTimeId)
	{
		if (hotTimeId == 0)
		{
			return EHotTimeType.ALL;
		}
		else if (hotTimeId == 100)
		{
			return EHotTimeType.PVEMode;
		}
		else if (hotTimeId < 2000)
		{
			return EHotTimeType.ActPlayEvent;
		}
		else if (hotTimeId < 3000)
		{
			return EHotTimeType.COOPMode;
		}
		else if (hotTimeId < 4000)
		{
			return EHotTimeType.PVPMode;
		}
		else if (hotTimeId >= 5000 && hotTimeId < 6000)
		{
			return EHotTimeType.SpecialMode;
		}
		else
		{
			return EHotTimeType.None;
		}
	}

	/// <summary>
	/// Picks one active hot time for eventIndex by priority. The list is sorted by startdate, so
	/// each step returns the earliest-starting match. The method returns null when nothing is
	/// active.
	/// </summary>
	public stHotTime FIndProcessingHotTime(int eventIndex)
	{
		
		EHotTimeType _type = GetHotTimeType(eventIndex);

		List<stHotTime> list = new List<stHotTime>();
		if (_type == EHotTimeType.ALL)
		{
			// An eventIndex of 0 (ALL) searches the ActPlayEvent and PVEMode entries; ALL entries
			// also pass the type filter.
			list = GetProcessingHotTime(EHotTimeType.ActPlayEvent, EHotTimeType.PVEMode);
		}
		else
		{
			list = GetProcessingHotTime(_type);
		}

		if (list == null)
		{
			return null;
		}

		int count = list.Count;
		int getIdx = -1;

		int found_index = list.FindIndex(_info => _info.stage_id == eventIndex);     
		if (found_index >= 0)			// 현재 이벤트가 우선이므로 이 이벤트를 먼저 찾아서 리턴.    
		{
			return list[found_index];
		}

		// Falls back to the earliest entry of the same type, excluding ActPlayEvent. For 2100
		// (COOPMode) with no exact match, this returns the earliest COOPMode entry. For an
		// ActPlayEvent index, this step never matches.
		found_index = list.FindIndex((_info) =>         // 일단 리스트 안에 현재 진행중인 모드의 이벤트 버프를 찾아서 리턴.          
		{
			return GetHotTimeType(_info.stage_id) == _type && GetHotTimeType(_info.stage_id) != EHotTimeType.ActPlayEvent;
		});
		if (found_index >= 0)
		{
			return list[found_index];
		}

		// Final fallback: the first entry of any type. An ALL entry has stage_id 0, and no entry
		// here equals eventIndex, so every ALL entry is skipped at this step.
		for (int i = 0; i < count; ++i)                 // 그도 아니라면 이제 나머지중 찾음. 
		{
			EHotTimeType type = GetHotTimeType(list[i].stage_id);
			if (type == EHotTimeType.ALL)
			{
				if (list[i].stage_id != eventIndex)
				{
					continue;
				}
			}

			getIdx = i;
			break;
		}

		if (getIdx < 0)
		{
			return null;
		}
		return list[getIdx];
	}

	/// <summary>
	/// True when registry.nowTime lies within startdate and enddate, both inclusive, and up_exp or
	/// up_gold exceeds 100. For example, exp 100 and gold 150 gives true, while both at 100 gives
	/// false.
	/// </summary>
	public bool IsPossibleHotTime(stHotTime item)
	{
		DateTime serverTime = Core.Singleton.Get<GameRegistry>().nowTime;	

		if (item.startdate > serverTime)
		{
			return false;
		}
		if (item.enddate < serverTime)
		{
			return false;
		}

		if (item.up_exp <= 100 && item.up_gold <= 100)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Returns the active hot times of the requested types, sorted by startdate. It returns null,
	/// not an empty list, when the registry list is null or empty or nothing matches, so callers
	/// must check for null.
	/// </summary>
	public List<stHotTime> GetProcessingHotTime(params EHotTimeType[] EventType)
	{
		GameRegistry registry = Core.Singleton.Get<GameRegistry>();
		if (null == registry.hotTimeList)
		{
			return null;
		}
		if (registry.hotTimeList.Count <= 0)
		{
			return null;
		}

		List<stHotTime> tmp = new List<stHotTime>();

		bool bIsEqual = false;
		int count = EventType.Length;
		bool isAllLoop = false;

		// Any ALL among the requested types turns off type filtering entirely.
		for (int j = 0; j < count; ++j)
		{
			isAllLoop = (EventType[j] == EHotTimeType.ALL);
			if (isAllLoop == true)  //겜레지스트리 전체에서 루프를 돌림.
			{
				break;
			}
		}

		for (int i = 0; i < registry.hotTimeList.Count; i++)
		{
			if (isAllLoop == false) //겜레지스트리 전체에서 루프를 도는게 아니면.
			{
				EHotTimeType eventBuffType = GetHotTimeType(registry.hotTimeList[i].stage_id);
				bIsEqual = false;
				for (int j = 0; j < count; ++j)
				{
					// Entries whose own type is ALL pass for any requested type.
					bIsEqual = (eventBuffType == EventType[j] || eventBuffType == EHotTimeType.ALL);
					if (bIsEqual == true)
					{
						break;
					}
				}

				if (bIsEqual == false)
				{
					continue;
				}                
			} 

			if (registry.hotTimeList[i].startdate > registry.nowTime)
			{
				continue;
			}
			if (registry.hotTimeList[i].enddate < registry.nowTime)
			{
				continue;
			}

			tmp.Add(registry.hotTimeList[i]);
		}        

		if (tmp.Count <= 0)
        {
            return null;
        }

		// List.Sort is not stable, so entries with the same startdate may come back in any order.
		tmp.Sort(
			delegate (stHotTime a, stHotTime b)
			{
				return a.startdate.CompareTo(b.startdate);
			}
		);
		
		return tmp;
	}

	/// <summary>
	/// Builds buff data from all active hot times plus every buff item in the inventory that is
	/// within its dates. The hot-time end check uses DateTime.Now, while the item check uses
	/// user.nowTime.
	/// </summary>
	public stBuffInfo GetBuffInfo()
	{
		List<stBuffData> home_event_info_list = new List<stBuffData>();
		List<stHotTime> hotTimeList = GetProcessingHotTime(EHotTimeType.ALL);

		DateTime now = DateTime.Now;

		if (hotTimeList != null)
		{
			for (int i = 0; i < hotTimeList.Count; ++i)
			{
				if (now >= hotTimeList[i].enddate)
				{
					continue;
				}

				stBuffData tmp = new stBuffData(EHotTimeType.EventBuff);
				tmp.goldBuff = hotTimeList[i].up_gold;
				tmp.expBuff = hotTimeList[i].up_exp;
				tmp.itemBuff = hotTimeList[i].up_count;
				tmp.st_date = hotTimeList[i].startdate;
				tmp.end_date = hotTimeList[i].enddate;
				tmp.SetDesc();
				home_event_info_list.Add(tmp);
			}
		}
		
		User user = Core.Singleton.Get<GameRegistry>().User;

		for (int i = 0; i < user.ItemInvenData.Count; ++i)
		{
			ItemInven item = user.ItemInvenData[i];
			string itemcode = item.itemCode;
			if( false == Util.IsBuffItem(item.itemCode))
			{
				continue;
			}

			if( user.nowTime < item.startdate_datetime || user.nowTime > item.endDate_dateTime)
			{
				continue;
			}
			// Drops the first two characters and subtracts 20000 from the rest, which int.Parse
			// requires to be digits. A remainder of 20150 gives 150, which is above 100, so the
			// 100 goes into the last of the three trailing values; 20050 puts it in the middle
			// one.
			int type = int.Parse(itemcode.Substring(2)) - 20000;
			if (type > 100)
			{
				home_event_info_list.Add(new stBuffData(EHotTimeType.ItemBuff, item.startdate_datetime, item.endDate_dateTime, 0, 0, 100));
			}
			else
			{
				home_event_info_list.Add(new stBuffData(EHotTimeType.ItemBuff, item.startdate_datetime, item.endDate_dateTime, 0, 100, 0));
			}
		}

		return new stBuffInfo(home_event_info_list);
	}

	public IEnumerator GetSendTroopList(OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_protocol.GetSendTroopList((long)Core.Singleton.Get<GameRegistry>().User.USN, delegate (bool bSuccess)
		{
			if (false == bSuccess)
			{
				Debug.LogError("GetSendTroopList() Error.");
			}

			isSuccess = bSuccess;
		}));

		if (false == isSuccess)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}

	/// <summary>
	/// After the slot is set, reloads the troop list; the result of that reload is what gets
	/// reported.
	/// </summary>
	public IEnumerator SetSendTroopInfo(int slot_no, int map_idx, long char_isn, long weapon_isn, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;

		yield return StartCoroutine(_protocol.SetSendTroopInfo((long)Core.Singleton.Get<GameRegistry>().User.USN, slot_no, map_idx, char_isn, weapon_isn, delegate (bool bSuccess)
		{
			if (false == bSuccess)
			{
				Debug.LogError("SetSendTroopInfo() Error.");
			}

			isSuccess = bSuccess;
		}));

		if (false == isSuccess)
		{
			onComplete(false);
			yield break;
		}

		yield return StartCoroutine(_protocol.GetSendTroopList((long)Core.Singleton.Get<GameRegistry>().User.USN, delegate (bool bSuccess)
		{
			if (false == bSuccess)
			{
				Debug.LogError("SetSendTroopInfo() -> GetSendTroopList() Error.");
			}
			
			isSuccess = bSuccess;
		}));

		onComplete(isSuccess);
	}

	/// <summary>
	/// Claims the dispatch reward and then adds the map's dispatch time to the TotalDispatchTime
	/// quest. The quest update runs before isSuccess is checked, so it happens even when the claim
	/// fails.
	/// </summary>
	public IEnumerator RewardSendTroop(int slot_no, int map_idx, long char_isn, long weapon_isn, int gacha_no, bool pass_f, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;

		yield return StartCoroutine(_protocol.RewardSendTroop((long)Core.Singleton.Get<GameRegistry>().User.USN, slot_no, map_idx, char_isn, weapon_isn, gacha_no, pass_f, delegate (bool bSuccess)
		{
			if (false == bSuccess)
			{
				Debug.LogError("SetSendTroopInfo() Error.");
			}

			isSuccess = bSuccess;
		}));

        // iTimeCost / 60 uses integer division, so 150 adds 2 and anything below 60 adds 0.
        dfSendTroopInfo info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSendTroopInfo>(map_idx);
        yield return StartCoroutine(MissionCore.instance.UpdateQuestInfo_Coroutine(new Quest_CountData(ENewCondition.TotalDispatchTime, info.iTimeCost / 60, eMissionLayer.ALL)));

        if (false == isSuccess)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}

   
	// 로컬 푸쉬에 등록할 파병 종료 시각 정보를 리턴
	public List<LocalPushData> GetRemainDispatchTime()
	{
		User user = Core.Singleton.Get<GameRegistry>().User;

		List<LocalPushData> data = new List<LocalPushData>();
		data.Clear();

		// Slot i gets push id 10001 + i, which keeps the id tied to the slot even when earlier
		// slots are skipped. Slot 2 gets 10003.
		int idMax = 10001;

		for (int i = 0; i < user.sendTroopData.Count; ++i)
		{
			if( user.sendTroopData[i].Remaining_time <= 0)
			{
				continue;
			}
			eLocalPushIDs id = (eLocalPushIDs)(idMax + i);
			dfSendTroopInfo info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSendTroopInfo>(user.sendTroopData[i].mapNum);
			// Remaining_time is passed as text, together with the localized map name of the slot's
			// map.
			data.Add(new LocalPushData(id, user.sendTroopData[i].Remaining_time.ToString(), Util.GetStringLanguageTable(info.iMapNameLanguageTable)));
		}

		return data;
	}

	/// <summary>
	/// True if any active troop has zero or negative remaining time. The loop checks every slot
	/// without stopping early.
	/// </summary>
	public bool CheckEndedSendTroop()
	{
		User user = Core.Singleton.Get<GameRegistry>().User;

		bool bIsEnded = false;
		for (int i = 0; i < user.sendTroopData.Count; ++i)
		{
			if (user.sendTroopData[i].isActiveTroop == true && user.sendTroopData[i].Remaining_time <= 0)
			{
				bIsEnded = true;
			}
		}

		return bIsEnded;
	}
	
	public IEnumerator SaveEventMission(int event_idx, int mission_idx, int value, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;

		yield return StartCoroutine(_protocol.SaveEventMission((long)Core.Singleton.Get<GameRegistry>().User.USN, event_idx, mission_idx, value, delegate (bool bSuccess)
		{
			if (false == bSuccess)
			{
				Debug.LogError("SaveEventMission() Error.");
			}

			isSuccess = bSuccess;
		}));

		if (false == isSuccess)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}

	public IEnumerator RewardEventMission(int event_idx, int mission_idx, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;

		yield return StartCoroutine(_protocol.RewardEventMission((long)Core.Singleton.Get<GameRegistry>().User.USN, event_idx, mission_idx, delegate (bool bSuccess)
		{
			if (false == bSuccess)
			{
				Debug.LogError("RewardEventMission() Error.");
			}

			isSuccess = bSuccess;
		}));

		if (false == isSuccess)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}

	/// <summary>
	/// Does nothing without a player. Otherwise saves a score for each equipped weapon one after
	/// another, then reloads the gun record and ignores its result.
	/// </summary>
	public IEnumerator SaveGunScoreAndMission(GameSaveData data)
	{
		Player myplayer = Core.Singleton.Get<GameRegistry>().MyPlayer;
		if (null == myplayer)
		{
			yield break;
		}

		for (int i = 0; i < myplayer.EquippedWeapon.Length; ++i)
		{
			yield return StartCoroutine(_SaveGunScoreAndMission(myplayer.EquippedWeapon[i].itemcode, data));
		}

		yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetGunRecordInfo((long)Core.Singleton.Get<GameRegistry>().User.USN, delegate (bool bSuccess)
		{

		}));
	}
    #endregion
}
