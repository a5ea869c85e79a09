//-------------------------------------
// 바탕 기반이 되는 메니저 클래스
//

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Interfaces;
using Assets.Scripts.Utility;
using Assets.Scripts.User;

using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Quest;

public partial class SFManager : Presenter, IInitializer
{
	#region [mission]
	/// <summary>
	/// Waits for the protocol's mission-load coroutine to finish, then reports its result to
	/// onComplete. Most wrappers below follow the same shape: a local flag captured by the
	/// callback, a yield on StartCoroutine so the caller resumes only after the request ends, then
	/// one onComplete call.
	/// </summary>
	public IEnumerator LoadMission(long usn, OnWebNetworkComplete onComplete)
	{
		// Starts as false, so if the protocol coroutine ends without invoking its callback, the
		// caller is told the request failed.
		bool isSuccess = false;
		yield return StartCoroutine(
			_protocol.LoadMissionResult(usn,
				(bool bSuccess) =>
				{
					if (bSuccess == false)
					{
						Debug.LogError("LoadMission() Error.");
					}

					isSuccess = bSuccess;
				}));

		// Both branches pass the same value to onComplete; the early exit only keeps the failure
		// path separate.
		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}

	public IEnumerator SaveMission(long usn, string clear_value, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(
			_protocol.SaveMissionResult(usn, clear_value,
				(bool bSuccess) =>
				{
					if (bSuccess == false)
					{
						Debug.LogError("SaveMission() Error.");
					}

					isSuccess = bSuccess;
				}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}

	/// <summary>
	/// Unlike the other wrappers, this one calls onComplete from inside the protocol callback and
	/// forwards the reward array even when bSuccess is false. Callers must check the flag before
	/// using the data.
	/// </summary>
	public IEnumerator RewardMission(long usn, int mission_no, Action<bool, st_MissionRewardData[]> onComplete)
	{
		yield return StartCoroutine(
			_protocol.RewardMission(usn, mission_no,
				(bool bSuccess, st_MissionRewardData[] data) =>
				{
					if (bSuccess == false)
					{
						Debug.LogError("RewardMission() Error.");
					}
					onComplete(bSuccess, data);
				}));
	}
	#endregion

	#region [우편 기능]
	/// <summary>
	/// Takes the user number from the GameRegistry user, so SetUsnID must have run first. Failures
	/// here are not logged, only reported.
	/// </summary>
	public IEnumerator ReadMail(bool view_f, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(
			_protocol.ReadMailList(Core.Singleton.Get<GameRegistry>().User.USN, view_f,
				(bool bSuccess) =>
				{
					isSuccess = bSuccess;
				}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}

	/// <summary>
	/// Passes both send_usn and the current user's USN to the protocol, with the nick, title,
	/// message and item fields unchanged.
	/// </summary>
	public IEnumerator SendMail(long send_usn, string nick, string title, string message, int giveitemindex, bool gm_f, int give_count, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(
			_protocol.SendMail(send_usn, Core.Singleton.Get<GameRegistry>().User.USN, nick, title, message, giveitemindex, gm_f, give_count,
				(bool bSuccess) =>
				{
					isSuccess = bSuccess;
				}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}

	public IEnumerator ReadMailCount(OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(
			_protocol.ReadMailCount(Core.Singleton.Get<GameRegistry>().User.USN,
				(bool bSuccess) =>
				{
					isSuccess = bSuccess;
				}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		// Set only after a successful count request; a failed request leaves iMailPrevCount as it
		// was.
		iMailPrevCount = 1;
		onComplete(isSuccess);
	}

	public IEnumerator GetMailResult(long mail_box_seq, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		// Read once before the request, so the call uses the USN as it stood when the coroutine
		// started.
		ObscuredLong usn = Core.Singleton.Get<GameRegistry>().User.USN;

		yield return StartCoroutine(_protocol.GetMailResult(usn, mail_box_seq,
				(bool bSuccess) =>
				{
					isSuccess = bSuccess;
				}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}
	#endregion

	#region [소셜 기능]
	// 처음 닉네임 만들기
	public IEnumerator ResultNickName(string nick , Action<bool, int, string> onComplete)
	{
		bool isSuccess = false;
		// Stays -1 if the callback never runs, which lets the caller tell that case apart from a
		// server error code.
		int errorCode = -1;
		string strno = string.Empty;

		yield return StartCoroutine(_protocol.SetNickName(Core.Singleton.Get<GameRegistry>().User.USN, nick,
			(bool bSuccess, int _errorCode, string _strno) =>
			{
				isSuccess = bSuccess;
				errorCode = _errorCode;
				strno = _strno;
			}));

		if(isSuccess == false)
		{
			onComplete(false, errorCode, strno);
			yield break;
		}

		// Runs only after the nickname was accepted and before the user info is reloaded.
		SaveTutorialIndex(10000);

		yield return StartCoroutine(_protocol.GetUserInfo(Core.Singleton.Get<GameRegistry>().User.USN,
			bResult =>
			{
				isSuccess = bResult;
			}));

		if (isSuccess == false)
		{
			// -999 marks a failed user-info refresh after the nickname was already accepted, as
			// opposed to a failed nickname request.
			onComplete(false, -999, strno);
			yield break;
		}

		// 1 is the success code; strno is whatever the nickname callback returned.
		onComplete(isSuccess,1, strno);
		yield break;
	}

	public IEnumerator FriendList(FriendTab state, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_protocol.GetFriendList(Core.Singleton.Get<GameRegistry>().User.USN, state,
		(bool bSuccess) =>
		{
			isSuccess = bSuccess;
		}));

		// No early exit here: the flag from the list request goes straight to onComplete.
		onComplete(isSuccess);
		yield break;
	}

	public IEnumerator AddFriend(long funs, bool is_kakao, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;

		// 자신은 추가하지 않는다.
		if (funs == Core.Singleton.Get<GameRegistry>().User.USN)
		{
			onComplete(false);
			yield break;
		}

		yield return StartCoroutine(_protocol.AddFriend(Core.Singleton.Get<GameRegistry>().User.USN, funs, is_kakao,
			(bool bSuccess) =>
			{
				isSuccess = bSuccess;
			}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		// After a successful add, the request list is reloaded. The result of this reload is
		// ignored, so the caller still gets true even if it fails.
		yield return StartCoroutine(_protocol.GetFriendList(Core.Singleton.Get<GameRegistry>().User.USN, FriendTab.RequestList,
			(bool bSuccess) =>
			{}));

		onComplete(isSuccess);
	}

	public IEnumerator ChangeFriendState(long funs, string state, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;

		// 자신은 상태변경하지 않는다.
		if (funs == Core.Singleton.Get<GameRegistry>().User.USN)
		{
			onComplete(false);
			yield break;
		}

		yield return StartCoroutine(_protocol.ChangeFriendState(Core.Singleton.Get<GameRegistry>().User.USN, funs, state,
			(bool bSuccess) =>
			{
				isSuccess = bSuccess;
			}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		// Only a state string containing "D" causes the user info to be reloaded. Any other state
		// finishes right after the state change.
		if (state.Contains("D"))
		{
			yield return StartCoroutine(_protocol.GetUserInfo(Core.Singleton.Get<GameRegistry>().User.USN,
			(bool bSuccess) =>
			{
				isSuccess = bSuccess;
			}));

			if (isSuccess == false)
			{
				onComplete(false);
				yield break;
			}
		}

		onComplete(isSuccess);
	}

	//페이스북 친구 리스트 업데이트
	public IEnumerator SaveFacebookFriend(string list, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_protocol.Save_Facebook_Friend(Core.Singleton.Get<GameRegistry>().User.USN, list,
			(bool bSuccess) =>
			{
				isSuccess = bSuccess;
			}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}

	//페이스북 토큰 검색
	public IEnumerator FaceTokenToUSN(string facebooktoken, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_protocol.FaceToken_To_USN(facebooktoken,
			(bool bSuccess) =>
			{
				isSuccess = bSuccess;
			}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}
		onComplete(isSuccess);
	}

	public IEnumerator GetFaceTokenListToUSN(OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		// A blocking popup stays open while both request loops run and is closed only after all of
		// them finish.
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Stop);

		GameRegistry reg = Core.Singleton.Get<GameRegistry>();
		// Emptied before the lookups, so the second loop walks only over what convertUSN holds
		// after the token lookups in this call.
		reg.convertUSN.Clear();

		int sz = Core.Presenter.Get<PluginManager>().FacebookFriends.Count;
		string token = string.Empty;
		// Tokens are looked up one at a time, each waiting for the previous one. isSuccess is
		// overwritten on each pass, so only the last lookup's result survives.
		for (int i = 0; i < sz; i++)
		{
			token = Core.Presenter.Get<PluginManager>().FacebookFriends[i].id;
			yield return StartCoroutine(_protocol.FaceToken_To_USN(token,
				(bool bSuccess) =>
				{
					isSuccess = bSuccess;
				}));
		}

		User user = Core.Singleton.Get<GameRegistry>().User;
		// The Facebook tab is rebuilt from scratch. Entries are added only for friend-info
		// requests that succeed, so failed ones just leave gaps.
		user.friendData[FriendTab.Facebook].Clear();

		for(int i = 0; i < reg.convertUSN.Count; i++)		
		{
			yield return StartCoroutine(_protocol.GetFriendUserInfo(reg.convertUSN[i],
				(bool bSuccess) =>
				{
					// FriendUser is read inside the callback, after the request has run, and is
					// copied straight into a new entry. Only nick and exp are kept, with exp cast
					// from UserEXP to int.
					User friendUser = Core.Singleton.Get<GameRegistry>().FriendUser;

					if (bSuccess==true)
					{
						stFriendInfo fInfo = new stFriendInfo();
						fInfo.nick = friendUser.NickName;
						fInfo.exp = (int)friendUser.UserEXP;

						user.friendData[FriendTab.Facebook].Add(fInfo);
					}
					isSuccess = bSuccess;
				}));
		}

		// The popup is closed and the friend page refreshed before the result is reported, so the
		// UI updates even when the final request failed.
		GlobalUI.instance.PopUpClose();
		if(LobbyUI.instance!=null)
		{
			if (LobbyUI.instance.GetCurrentPage() == ELobbyPage.MainFriend ||
			LobbyUI.instance.GetCurrentPage() == ELobbyPage.MainFriendInfo)
			{
				if (Main_Friend.Instance.nowTab != FriendTab.None)
				{
					Main_Friend.Instance.UpdatePage();
				}
			}
		}

		// Reflects only the last request made. With no Facebook friends and no converted USNs the
		// flag stays false, and the caller gets false.
		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}
	// 우정 제공
	public IEnumerator RetainFriend(long f_usn, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_protocol.Retain_Friend(Core.Singleton.Get<GameRegistry>().User.USN, f_usn,
		(bool bSuccess) =>
		{
			isSuccess = bSuccess;
			if (isSuccess == true)
			{
				GameRegistry reg = Core.Singleton.Get<GameRegistry>();

				// When the hired friend list contains the current guest nick, that nick is moved
				// to prevGuestNick and guestNick is emptied. isRetainGuest records whether the
				// nick was non-empty.
				if (reg.EmployFriend_nickName.Contains(reg.guestNick))
				{
					reg.prevGuestNick = reg.guestNick.Substring(0);
					reg.isRetainGuest = reg.guestNick.Length > 0 ? true : false;
					reg.guestNick = string.Empty;
				}
				// The local friend entry gets a hire time of the registry's nowTime plus eight
				// hours. If the friend is not in the local lists, only the mission progress below
				// is updated.
				stFriendInfo fInfo = reg.User.FindFriend(f_usn);
				if (fInfo != null)
				{
					// 8 hours added.
					fInfo.hire_datetime = reg.nowTime + new System.TimeSpan(8, 0, 0);
				}
				MissionManager.eventMission.SaveNowParam(eEQParam.Play, ENewCondition.Friend_Play, 0, 1);	//이벤트 미션 진행도 : 용병 세이브
				// Runs after SaveNowParam so the processing check sees the new Friend_Play count.
				MissionManager.eventMission.UpdateProcessingMission(null, true);
			}
		}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}

	// 친구 뱃지 날려주기
	public IEnumerator SendFriendMedal(long f_usn, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_protocol.Send_Friend_Medal(Core.Singleton.Get<GameRegistry>().User.USN, f_usn,
		(bool bSuccess) =>
		{
			isSuccess = bSuccess;
		}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}
	#endregion

	#region [무기 관련]
	// 무기 레벨,.강화,.개조 정보 받아오기
	public IEnumerator GetWeaponInfo(OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_protocol.GetWeaponInfo(Core.Singleton.Get<GameRegistry>().User.USN,
		(bool bSuccess) =>
		{
			isSuccess = bSuccess;
		}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}
	#endregion

	#region [계정 연동]
	// 게임 탈퇴 요청
	public IEnumerator Request_DropOut(OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_protocol.Request_DropOut(Core.Singleton.Get<GameRegistry>().User.USN,
		(bool bSuccess) =>
		{
			isSuccess = bSuccess;
		}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}

	// 게임 탈퇴 취소
	public IEnumerator Cancel_DropOut(OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_protocol.Cancel_DropOut(Core.Singleton.Get<GameRegistry>().User.USN,
		(bool bSuccess) =>
		{
			isSuccess = bSuccess;
		}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}
	// 페이스북으로 가계정과 다른 계정 정보 얻어오기
	public IEnumerator Account_Link(string accountType,string key, Action<bool, long, bool> onComplete)
	{
		// On failure the caller gets 0 and false no matter what the callback supplied. The linked
		// USN and already-connected flag are passed on only on success.
		bool isSuccess = false;
		long usn = 0;
		bool isAleadyConnect = false;
		yield return StartCoroutine(_protocol.Account_Link(Core.Singleton.Get<GameRegistry>().User.USN, accountType , key,
		(bool bSuccess, long aleadyUsn, bool bAleadyConnect) =>
		{
			isSuccess = bSuccess;
			usn = aleadyUsn;
			isAleadyConnect = bAleadyConnect;
		}));

		if (isSuccess == false)
		{
			onComplete(false, 0,false);
			yield break;
		}

		onComplete(isSuccess, usn, isAleadyConnect);
	}
	//계정 연동시에 대체될 유저 정보 받아오기
	public IEnumerator GerUserInfoForAccountLink(long usn, Action<bool,string,int> onComplete)
	{
		bool isSuccess = false;
		string nickName = string.Empty;
		int nLevel = 0;

		// Looks up an arbitrary usn rather than the current user. On failure it reports an empty
		// nick and level 0.
		yield return StartCoroutine(_protocol.GetUserInfoForAccountLink(usn,
			(bool bSuccess ,string nick, int level) =>
			{
				isSuccess = bSuccess;
				nickName = nick;
				nLevel = level;
			}));

		if (isSuccess == false)
		{
			onComplete(false, string.Empty, 0);
			yield break;
		}

		onComplete(isSuccess, nickName, nLevel);
	}

	// 페이스북으로 다른 계정 정보 불러오기
	public IEnumerator AccountLoadForAccountLink(eLoginType t, string id, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		// The protocol takes the id first and the login type second, the reverse of this method's
		// parameters.
		yield return StartCoroutine(_protocol.AccountLoadForAccountLink(id, t,
			(bool bSuccess) =>
			{
				isSuccess = bSuccess;
			}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}
	#endregion

	#region [상점 관련]
	// 캐시상점 리스트 얻어오기
	public IEnumerator GetStoreList(int view_type, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_protocol.GetStoreList(view_type,
			(bool bSuccess) =>
			{
				isSuccess = bSuccess;
			}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}
	#endregion

    // viplevel 업데이트
    public IEnumerator Save_VipLevel(int viplevel, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_protocol.Save_VipLevel(Core.Singleton.Get<GameRegistry>().User.USN, viplevel,
			(bool bSuccess) =>
			{
				isSuccess = bSuccess;
			}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}

	public IEnumerator Search_Friend(string unickName, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_protocol.Search_Friend(Core.Singleton.Get<GameRegistry>().User.USN, unickName,
		(bool bSuccess) =>
		{
			isSuccess = bSuccess;
		}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}

	// 추천친구명단 가져오기.
	public IEnumerator Get_Recommand_List(int level, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_protocol.Get_RecommandList(Core.Singleton.Get<GameRegistry>().User.USN, level,
			(bool bSuccess) =>
			{
				isSuccess = bSuccess;
			}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}

	public IEnumerator Get_FriendInfo(long usn, OnWebNetworkComplete onComplete)
	{
		bool isSuccess = false;
		// The friend's profile is loaded first, because the steps below read
		// reg.FriendUser.NickName and use usn to find the entry.
		yield return StartCoroutine(_protocol.GetFriendUserInfo(usn,
			(bool bSuccess) =>
			{
				isSuccess = bSuccess;
			}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		GameRegistry reg = Core.Singleton.Get<GameRegistry>();
		// Called only after the friend profile request succeeded.
		UIUtil.SetVisitData(Core.Singleton.Get<GameRegistry>().User.friendData, usn);

		// 혹시 각 탭으로 들어가서 다른 경로로 친구정보창을 열었을 때 에러남
		if (reg.selectTab == FriendTab.None)
		{
			yield return StartCoroutine(_protocol.Search_Friend(reg.User.USN, reg.FriendUser.NickName,
				(bool bSuccess) =>
				{
					isSuccess = bSuccess;
				}));
			if (isSuccess == false)
			{
				onComplete(false);
				yield break;
			}
			// 친구 '정보' 팝업에서 '돌아가기' 항상 [검색] 탭으로 돌아가도록 변경
			reg.selectTab = FriendTab.SearchUser;
			// FindIndex returns -1 when the searched list has no entry with this usn, and the
			// method then reports failure. selectTab has already been switched to SearchUser at
			// that point.
			reg.selectIndex = reg.User.friendData[FriendTab.SearchUser].FindIndex(_info => _info.usn == usn);
			if (reg.selectIndex < 0)
			{
				onComplete(false);
				yield break;
			}
		}

		// 기존에 정보에 있던 로비 유저 정보는 클리어해준다.
		Core.Singleton.Get<GameRegistry>().ClearALLFriendLobbyPlayers();

		// Character info is requested only after the lobby players are cleared, so the previous
		// friend's lobby data is not mixed in.
		yield return StartCoroutine(_protocol.GetFriendCharacterInfo(usn,
			(bool bSuccess) =>
			{
				isSuccess = bSuccess;
			}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}
		// The item inventory is cleared before the inventory and equipment requests, so the lists
		// only hold data for this usn.
		Core.Singleton.Get<GameRegistry>().FriendUser.Clear(InvenDataClearType.Clear_ItemInven);

		yield return StartCoroutine(_protocol.GetFriendInvenInfo(usn,
			(bool bSuccess) =>
			{
				isSuccess = bSuccess;
			}));

		yield return StartCoroutine(_protocol.GetFriendEquipInfo(usn,
			(bool bSuccess) =>
			{
				isSuccess = bSuccess;
			}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}
		// The weapon inventory is cleared just before the weapon request for the same reason.
		// Weapons are the last step, and only then is success reported.
		Core.Singleton.Get<GameRegistry>().FriendUser.Clear(InvenDataClearType.Clear_WeaponInven);

		yield return StartCoroutine(_protocol.GetFriendWeaponInfo(usn,
			(bool bSuccess) =>
			{
				isSuccess = bSuccess;
			}));

		if (isSuccess == false)
		{
			onComplete(false);
			yield break;
		}

		onComplete(isSuccess);
	}

	#region [초기화 관련]
	public void Initialize()
	{
		// Every coroutine in this class calls through _protocol, so this must run before any of
		// them.
		_protocol = Core.Presenter.Get<WebProtocols>();
	}

	public void SetGameServerIP(GameServerIP data)
	{
		gameserverIP = data;
	}

	public void SetUsnID(long usn)
	{
		Core.Singleton.Get<GameRegistry>().User.USN = usn;
		// Raised together with storing the USN; the registry-based requests above rely on this
		// USN.
		bUserUsnReady = true;
	}

	public void SetLogInID(string id)
	{
		Core.Singleton.Get<GameRegistry>().User.Account = id;
	}

	public void SetNickName(string nick)
	{
		// Only the Master lobby slot's nickname changes; the registry User's NickName is not
		// touched here.
		Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master).NickName = nick;
	}

	public void SkillCountProcess(dfSkillInfo info, int remainCount, int remainCountEx, bool bUseGameItemBoxSkill)
	{
		// A null info or a SkillISN of zero or less is ignored, so the skill UI is updated only
		// for a real skill.
		if (info != null && info.SkillISN > 0)
		{
			GameUI.instance.SetSkillCount(info.SkillISN, remainCount, remainCountEx);
		}
	}

	#endregion

	#region [무기 관련]
	// 마스터1 = AR00501
	// 마스터2 = AS01101
	// 용병1 = AS01101
	public void FindWeaponEquipInfo(List<WeaponInven> invens, ref WeaponInven master1, ref WeaponInven master2, ref WeaponInven mercenary1)
	{
		// Index 0 tracks master1, 1 tracks master2 and 2 tracks mercenary1. Ref targets whose code
		// is never found keep the values the caller passed in.
		bool[] flag = new bool[3] { false, false, false };

		for (int i=0;i< invens.Count;i++)
		{
			// The first AR00501 goes to master1. The first AS01101 goes to master2 and the second
			// to mercenary1. For the list [AS01101 a, AR00501 b, AS01101 c], master2 = a, master1
			// = b, mercenary1 = c, and the loop stops after c.
			if (invens[i].itemcode == "AR00501" && flag[0] == false)
			{
				master1 = invens[i];
				flag[0] = true;
			}
			else if (invens[i].itemcode == "AS01101")
			{
				// 마스터 2 기본 셋팅이 AS01101
				if (!flag[1])
				{
					master2 = invens[i];
					flag[1] = true;
				}
				// 용병 1 기본 셋팅이 AS01101
				else if (!flag[2])
				{
					mercenary1 = invens[i];
					flag[2] = true;
				}
			}

			// 전부 찾아졌다면 더 이상 찾을 필요가 없으므로 return
			if (flag[0] == true && flag[1] == true && flag[2] == true)
				break;
		}
	}

	#endregion

	#region [별 3개 정보]
	public void ClearStarCount()
	{
		// Pairs with SetStarCount: clear before reloading, because entries are only appended.
		_starCountList.Clear();
	}
	public void SetStarCount(StarCountData data)
	{
		// Duplicates are allowed. GetActStarPoint returns the first entry with a matching
		// game_type.
		_starCountList.Add(data);
	}
	#endregion

	#region [출석체크]
	/// <summary>
	/// 출석 관리 정보 셋팅
	/// </summary>
	/// <param name="data">출석 정보 셋</param>
	public void SetAttendanceInfo(AttendanceInfo data)
	{
		// Appends without checking for duplicates. GetAttendanceInfo returns the first entry with
		// a given attendance_count.
		_attendanceInfo.Add(data);
	}
	/// <summary>
	/// 연속 출석 관리 정보 셋팅
	/// </summary>
	/// <param name="data">출석 정보 셋</param>
	public void SetAttendanceContinueInfo(AttendanceInfo data)
	{
		_attendanceContinueInfo.Add(data);
	}

	#endregion

	#region [로비 우측 상단 작전하기 정보]
	public void ClearActPlayInfo()
	{
		// Must run before reloading through SetActPlayInfo, which adds by play_type key and so
		// cannot take a key that is already present.
		_actplayinfo.Clear();
	}
	#endregion

	#region [무기 진화]
	public void SetWeaponEvolutionInfo(WeaponEvolutionInfo data)
	{
		_weaponEvolutionInfo.Add(data);
	}

	#endregion

	#region [무기 개조 흡수 재료]
	public void ClearCartridgeReturnDataInfo()
	{
		_cartridgeReturnData.Clear();
	}
	public void SetClearCartridgeReturnDataInfo(CartridgeReturnData data)
	{
		_cartridgeReturnData.Add(data);
	}
	public CartridgeReturnData GetCartridgeReturnData(int index)
	{
		// The index must be within the list; there is no range check.
		return _cartridgeReturnData[index];
	}

	#endregion

	#region [로비 작전하기 정보]
	public void SetActPlayInfo(ActPlayInfo data)
	{
		// The key is the entry's play_type, which GetActPlayInfo and GetCrtActPlayInfo later look
		// up.
		_actplayinfo.Add(data.play_type, data);
	}
	#endregion

	#region [PVP 통산전적 및 승률 처리]
	/// <summary>
	/// Pvp 통산전적 데이터 클리어
	/// </summary>
	/// <param name="index"> 0 : 피스톨 1 : 서브머신건 2 : 샷건</param>
	public void ClearPvPHistoryInfo(int index)
	{
		// A missing slot is created before its counters are reset. The documented indices are 0 to
		// 2.
		if (_pvpHistoryInfo[index] == null)
		{
			_pvpHistoryInfo[index] = new PvPHistoryInfo();
		}

		_pvpHistoryInfo[index].win_count = 0;
		_pvpHistoryInfo[index].lose_count = 0;
		_pvpHistoryInfo[index].kill_count = 0;
		_pvpHistoryInfo[index].death_count = 0;
	}

	public void SetPvPHistoryInfo(PvPHistoryInfo data, int index)
	{
		_pvpHistoryInfo[index] = data;
	}

	public int GetPvPHistoryData(int type, int index)
	{
		int retValue = 0;
		switch (type)
		{
			case 0:	// 승리
				retValue = _pvpHistoryInfo[index].win_count;
				break;
			case 1:	// 승률
				// With zero wins the rate is 0 without dividing. With at least one win the
				// denominator is positive as long as the loss count is not negative.
				if (_pvpHistoryInfo[index].win_count == 0)
				{
					retValue = 0;
				}
				else
				{
					// The integer percentage is truncated: 3 wins and 1 loss give 75, while 2 wins
					// and 1 loss give 66.67, stored as 66. Any other type value returns 0.
					retValue = (int)(((float)_pvpHistoryInfo[index].win_count / (float)(_pvpHistoryInfo[index].win_count + _pvpHistoryInfo[index].lose_count)) * 100.0f);
				}
				break;
			case 2:	// 킬
				retValue = _pvpHistoryInfo[index].kill_count;
				break;
			case 3:	// 데드
				retValue = _pvpHistoryInfo[index].death_count;
				break;
		}

		return retValue;
	}
	#endregion

	#region [별 수 확인 처리]
	public int GetActStarPoint(int battleindex)
	{
		for (int i = 0; i < _starCountList.Count; i++)
		{
			// Linear scan returning the first match. clear_rate is truncated to int, and a stage
			// with no entry reports 0.
			if (_starCountList[i].game_type == battleindex)
			{
				return (int)_starCountList[i].clear_rate;
			}
		}

		return 0;
	}
	#endregion

	#region [출석체크 처리]
	public AttendanceInfo GetAttendanceInfo(int date)
	{
		for (int i = 0; i < _attendanceInfo.Count; i++)
		{
			// Matches by attendance_count, not by list position; returns null when no day matches.
			if (_attendanceInfo[i].attendance_count == date)
			{
				return _attendanceInfo[i];
			}
		}

		return null;
	}
	public void SetAttendanceInfo(int index, AttendanceInfo data)
	{
		_attendanceInfo[index] = data;
	}
	#endregion

	#region [연속 출석체크 처리]
	public AttendanceInfo GetAttendanceContinueInfo(int date)
	{
		for (int i = 0; i < _attendanceContinueInfo.Count; i++)
		{
			if (_attendanceContinueInfo[i].attendance_count == date)
			{
				return _attendanceContinueInfo[i];
			}
		}

		return null;
	}

	public bool GetAttendanceContinueOpen()
	{
		// An event number of 0 means closed, whatever the list holds. Otherwise it is open if any
		// entry still has attended equal to 0.
		if (Core.Singleton.Get<GameRegistry>().User.attendance_event_no == 0)
		{
			return false;
		}

		for (int i = 0; i < _attendanceContinueInfo.Count; i++)
		{
			if (_attendanceContinueInfo[i].attended == 0)
			{
				return true;
			}
		}

		return false;
	}
	public void SetAttendanceContinueInfo(int index, AttendanceInfo data)
	{
		_attendanceContinueInfo[index] = data;
	}

	#endregion

	#region [로비 출격버튼 정보 셋팅]

	public void SaveCrtActPlayIndex(int value)
	{
		// Stores only the key. GetCrtActPlayInfo resolves it against the current _actplayinfo
		// contents on each call.
		iCurrentAct = value;
	}

	public ActPlayInfo GetCrtActPlayInfo()
	{
		ActPlayInfo data;
		// TryGetValue leaves data at its default when the key is absent, so an unknown act yields
		// the default value rather than an error.
		_actplayinfo.TryGetValue(iCurrentAct, out data);
		return data;
	}

	public ActPlayInfo GetActPlayInfo(int playtype)
	{
		ActPlayInfo data;
		_actplayinfo.TryGetValue(playtype, out data);
		return data;
	}
	#endregion

	#region [뽑기 관련]
	public void SetGachaItemInfo(NewItemInfo data)
	{
		_gachaItemInfo.Add(data);
	}
	public void ClearGachaItemInfo()
	{
		_gachaItemInfo.Clear();
	}
	public NewItemInfo GetGachaItemInfo(int index)
	{
		// Bounds check: with 3 entries, index 3 gives 3 < 4 and returns null. Indexes 0 to 2
		// return entries.
		if (_gachaItemInfo.Count < index + 1)
		{
			return null;
		}
		return _gachaItemInfo[index];
	}
	#endregion

	#region 유저 업데이트 리스트 관련

	/// <summary>
	/// Maps one item code to the lobby tabs that need refreshing. The first letter picks a branch,
	/// and "GN" as the first two letters adds SHOP_BUY. Codes shorter than two characters make
	/// Substring throw ArgumentOutOfRangeException.
	/// </summary>
	public void InputUpdateList(ref List<int> inputlist, string itemCode)
	{
		// (2) 강화 및 강화재료
		if (itemCode.Substring(0, 1) == "A")
		{
			AddUpdateList(ref inputlist, (int)PopLobbyDlg.eTAB_TYPE.WEAPON_LEVELUP);
		}
		//  (1) 개조 및 개조재료
		else if (itemCode.Substring(0, 1) == "C")
		{
			AddUpdateList(ref inputlist, (int)PopLobbyDlg.eTAB_TYPE.WEAPON_REMODELING);
			AddUpdateList(ref inputlist, (int)PopLobbyDlg.eTAB_TYPE.WEAPON_LEVELUP);
			AddUpdateList(ref inputlist, (int)PopLobbyDlg.eTAB_TYPE.EVOLUTION);
			AddUpdateList(ref inputlist, (int)PopLobbyDlg.eTAB_TYPE.ITEM_MIX);
			AddUpdateList(ref inputlist, (int)PopLobbyDlg.eTAB_TYPE.ITEM_REMOVE);
		}
		// (3) 진화 재료
		else if (itemCode.Substring(0, 1) == "R")
		{
			AddUpdateList(ref inputlist, (int)PopLobbyDlg.eTAB_TYPE.EVOLUTION);
		}
		// (4) 그 외
		else
		{
			AddUpdateList(ref inputlist, (int)PopLobbyDlg.eTAB_TYPE.ITEM_MIX);
		}

		// (5) 캐시 상점 구매
		switch (itemCode.Substring(0, 2))
		{
			// Checked separately from the first-letter branches. A "GN..." code falls into the
			// else branch for ITEM_MIX and then also adds SHOP_BUY.
			case "GN":
				AddUpdateList(ref inputlist, (int)PopLobbyDlg.eTAB_TYPE.SHOP_BUY);
				break;
		}
	}

	public List<int> CreateUpdateList(List<string> itemlist)
	{
		List<int> retlist = new List<int>();

		// Combines codes into one list without duplicates. For ["C1", "A2"], the C code adds
		// REMODELING, LEVELUP, EVOLUTION, ITEM_MIX and ITEM_REMOVE, and the A code's LEVELUP is
		// already present so nothing is added.
		retlist.Clear();
		for (int i = 0; i < itemlist.Count; i++)
		{
			InputUpdateList(ref retlist, itemlist[i]);
		}
		return retlist;
	}

	public void AddUpdateList(ref List<int> list, int val)
	{
		// A value is appended only if it is not already present, so the list keeps first-insertion
		// order with no repeats.
		int idx = list.FindIndex(value => value == val);
		if (idx < 0)
		{
			list.Add(val);
		}
	}
	#endregion
}
