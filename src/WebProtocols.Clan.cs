/*
 * Clan screens talk to the server through these coroutines. Each one builds a list of string
 * parameters, starting with a numeric request code, and runs OnSend_Packet as a nested coroutine.
 * Its callback records success and copies rows from this._processor.RecvInfo.result into static
 * lists on the UI pages, into ClanUtil.myClan or into the current User. onComplete runs only after
 * the send coroutine has finished. Many methods first check ClanUtil.myClan and the user's master
 * or admin role, and report false without sending if a check fails. The Ex methods enrich lists
 * that an earlier list request must already have filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Interfaces;
using Assets.Scripts.User;
using Assets.Scripts.Clan;
using JsonFx.Json;
using Assets.Scripts.Utility;

public partial class WebProtocols : Presenter, IInitializer {
    /// <summary>
    /// Fills MainClan_ListPage.clanList with clans matching the keyword. The keyword is UTF-8
    /// encoded before it is sent, and "N" is the flag that separates this call from
    /// GetClanCheckClanName, which uses the same protocol.
    /// </summary>
    public IEnumerator GetClanSearchList(string keyword, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		// The shared list is cleared before sending. A failed request therefore leaves it empty
		// rather than holding the previous results.
		Assets.Scripts.Clan.MainClan_ListPage.clanList.Clear();
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(202.ToString());
		paramList.Add(Util.encodeUTF_8(keyword));
		paramList.Add("N");
		// Yielding on the nested coroutine holds this method until the send is done. As a result,
		// onComplete reads isSuccess after the callback has had its chance to set it.
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_SEARCH_LIST, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
			if (isSuccess)
			{
				// GetIndexLength gives the number of result rows, and each row index i is passed
				// to the reader for that row.
				for (int i = 0; i < this._processor.RecvInfo.result.GetIndexLength(); i++)
				{
					// At most 50 clans are kept. For example, with 80 rows only indexes 0 through
					// 49 are added, in server order.
					if (i >= 50)
					{
						break;
					}
					ClanInfo info = new ClanInfo();
					// The search rows are read with SetDataEx, while the join list below reads its
					// rows with SetData.
					info.SetDataEx(this._processor.RecvInfo.result, i);
					Assets.Scripts.Clan.MainClan_ListPage.clanList.Add(info);
				}
			}
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// Fills the same clanList with clans tied to the current user's USN, keeping at most 10 rows.
	/// It replaces any search results already there.
	/// </summary>
	public IEnumerator GetClanJoinList(WebProtocols.OnProtocolComplete onComplete)
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		bool isSuccess = false;
		Assets.Scripts.Clan.MainClan_ListPage.clanList.Clear();
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(203.ToString());
		paramList.Add(user.USN.ToString());
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_JOIN_LIST, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
			if (isSuccess)
			{
				for (int i = 0; i < this._processor.RecvInfo.result.GetIndexLength(); i++)
				{
					if (i >= 10)
					{
						break;
					}
					ClanInfo info = new ClanInfo();
					info.SetData(this._processor.RecvInfo.result, i);
					Assets.Scripts.Clan.MainClan_ListPage.clanList.Add(info);
				}
			}
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// Uses the search protocol with the "Y" flag, keeping only the clan_name column. Names that
	/// are empty or missing are skipped, so checkClanNameList can be shorter than the row count.
	/// </summary>
	public IEnumerator GetClanCheckClanName(string clanName, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		PopClan_ChangeMark.checkClanNameList.Clear();
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(202.ToString());
		paramList.Add(Util.encodeUTF_8(clanName));
		paramList.Add("Y");
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_SEARCH_LIST, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
			if (isSuccess)
			{
				for (int i = 0; i < this._processor.RecvInfo.result.GetIndexLength(); i++)
				{
					string refStr = this._processor.RecvInfo.result.GetValue("clan_name", i);
					if (!string.IsNullOrEmpty(refStr))
					{
						PopClan_ChangeMark.checkClanNameList.Add(refStr);
					}
				}
			}
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// Sends the current user's USN and the target clan id. Only success is reported, and no local
	/// state changes.
	/// </summary>
	public IEnumerator ClanJoinReq(uint clid, WebProtocols.OnProtocolComplete onComplete)
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		bool isSuccess = false;
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(204.ToString());
		paramList.Add(user.USN.ToString());
		paramList.Add(clid.ToString());
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_JOIN_REQ, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// Takes the same parameters as ClanJoinReq but sends a different request code and protocol.
	/// </summary>
	public IEnumerator ClanJoinCancel(uint clid, WebProtocols.OnProtocolComplete onComplete)
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		bool isSuccess = false;
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(205.ToString());
		paramList.Add(user.USN.ToString());
		paramList.Add(clid.ToString());
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_JOIN_CANCEL, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// clanName is UTF-8 encoded, while markInfo is sent as given.
	/// </summary>
	public IEnumerator GetClanCreation(string clanName, string markInfo, WebProtocols.OnProtocolComplete onComplete)
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		bool isSuccess = false;
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(206.ToString());
		paramList.Add(user.USN.ToString());
		paramList.Add(Util.encodeUTF_8(clanName));
		paramList.Add(markInfo);
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_CREATION, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
			if (isSuccess)
			{
				// On success, the new clan's id is read from row 0 of the reply and stored in
				// ClanUtil.myClan.clid. No other field of myClan is set here.
				ClanUtil.myClan.clid = this._processor.RecvInfo.result.GetValue<uint>("clanid", 0);
			}
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// After a clan is created, this sends a user-info request with the current season number taken
	/// from SFManager. It then refreshes the user through SetUserData_Simple so that user-side data
	/// can reflect the change.
	/// </summary>
	public IEnumerator GetClanCreationOK(WebProtocols.OnProtocolComplete onComplete)
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		bool isSuccess = false;
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(2.ToString());
		paramList.Add(user.USN.ToString());
		int season_no = Core.Presenter.Get<SFManager>().iSeason_number;
		paramList.Add(season_no.ToString());
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_USERINFO, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
			if (isSuccess)
			{
				Core.Singleton.Get<GameRegistry>().User.SetUserData_Simple(this._processor.RecvInfo.result);
			}
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// Replaces PopClan_MemberInfo.clanMemberList with every member row for the given clan id.
	/// Unlike the other list calls, it has no row cap.
	/// </summary>
	public IEnumerator GetClanMemberList(uint clid, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		PopClan_MemberInfo.clanMemberList.Clear();
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(207.ToString());
		paramList.Add(clid.ToString());
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_MEMBER_LIST, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
			if (isSuccess)
			{
				for (int i = 0; i < this._processor.RecvInfo.result.GetIndexLength(); i++)
				{
					ClanMemberInfo info = new ClanMemberInfo();
					info.SetData(this._processor.RecvInfo.result, i);
					PopClan_MemberInfo.clanMemberList.Add(info);
				}
			}
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// Must run after GetClanMemberList has filled clanMemberList. It asks for extra data for those
	/// members and merges that data into the existing entries.
	/// </summary>
	public IEnumerator GetClanMemberListEx(WebProtocols.OnProtocolComplete onComplete)
	{
		if (PopClan_MemberInfo.clanMemberList.Count <= 0)
		{
			onComplete(false);
			yield break;
		}
		string usns = string.Empty;
		// Joins the member USNs with commas and no trailing comma. For example, USNs 11, 12 and 13
		// become "11,12,13".
		for (int i = 0; i < PopClan_MemberInfo.clanMemberList.Count; i++)
		{
			usns += PopClan_MemberInfo.clanMemberList[i].usn;
			if (i != PopClan_MemberInfo.clanMemberList.Count - 1)
			{
				usns += ",";
			}
		}
		// A second guard reports failure if the joined string came out empty, so no request is
		// sent with a blank USN list.
		if (string.IsNullOrEmpty(usns))
		{
			onComplete(false);
			yield break;
		}
		bool isSuccess = false;
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(220.ToString());
		paramList.Add(usns);
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_MEMBER_LIST_EX, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
			if (isSuccess)
			{
				for (int i = 0; i < this._processor.RecvInfo.result.GetIndexLength(); i++)
				{
					long usn = this._processor.RecvInfo.result.GetValue<long>("usn", i);
					// Each reply row is matched to a member by USN. Rows with no match are
					// ignored, and if a USN appears twice in the list, only the first entry is
					// updated.
					ClanMemberInfo clanMemberInfo = PopClan_MemberInfo.clanMemberList.Find((ClanMemberInfo x) => x.usn.Equals(usn));
					if (clanMemberInfo != null)
					{
						clanMemberInfo.SetDataEx(this._processor.RecvInfo.result, i);
					}
				}
			}
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// Only the master of a valid clan may get past the guard. Any other user gets
	/// onComplete(false) without a request.
	/// </summary>
	public IEnumerator GetClanBreakOut(WebProtocols.OnProtocolComplete onComplete)
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		if (!ClanUtil.myClan.IsValid() || !ClanUtil.myClan.IsClanMaster(user.NickName))
		{
			onComplete(false);
			yield break;
		}
		bool isSuccess = false;
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(217.ToString());
		paramList.Add(ClanUtil.myClan.clid.ToString());
		paramList.Add(user.USN.ToString());
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_BREAKOUT, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
		}));
		onComplete(isSuccess);
		yield break;
	}

	public IEnumerator GetClanLeave(WebProtocols.OnProtocolComplete onComplete)
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		// This is the mirror of GetClanBreakOut: a master is refused here, so only a non-master
		// member of a valid clan can send the leave request.
		if (!ClanUtil.myClan.IsValid() || ClanUtil.myClan.IsClanMaster(user.NickName))
		{
			onComplete(false);
			yield break;
		}
		bool isSuccess = false;
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(218.ToString());
		paramList.Add(ClanUtil.myClan.clid.ToString());
		paramList.Add(user.USN.ToString());
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_LEAVE, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// Both the master and admins may post. The clan id and the user's USN go first, followed by
	/// the UTF-8 encoded message.
	/// </summary>
	public IEnumerator GetClanChangeNotice(string msg, WebProtocols.OnProtocolComplete onComplete)
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		if (!ClanUtil.myClan.IsValid())
		{
			onComplete(false);
			yield break;
		}
		if (!ClanUtil.myClan.IsClanMaster(user.NickName) && !ClanUtil.myClan.IsClanAdmin(user.NickName))
		{
			onComplete(false);
			yield break;
		}
		bool isSuccess = false;
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(211.ToString());
		paramList.Add(ClanUtil.myClan.clid.ToString());
		paramList.Add(user.USN.ToString());
		paramList.Add(Util.encodeUTF_8(msg));
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_CHANGE_NOTICE, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// Replaces noticeList with up to 20 notices for the current clan. An invalid clan returns
	/// false before the list is cleared.
	/// </summary>
	public IEnumerator GetClanNoticeReq(WebProtocols.OnProtocolComplete onComplete)
	{
		if (!ClanUtil.myClan.IsValid())
		{
			onComplete(false);
			yield break;
		}
		bool isSuccess = false;
		PopClan_Noticeboard_Sub1Page.noticeList.Clear();
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(212.ToString());
		paramList.Add(ClanUtil.myClan.clid.ToString());
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_NOTICE_REQ, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
			if (isSuccess)
			{
				for (int i = 0; i < this._processor.RecvInfo.result.GetIndexLength(); i++)
				{
					if (i >= 20)
					{
						break;
					}
					ClanBoard_Notice info = new ClanBoard_Notice();
					info.SetData(this._processor.RecvInfo.result, i);
					PopClan_Noticeboard_Sub1Page.noticeList.Add(info);
				}
				// The list is capped at 20 before sorting, so it keeps the first 20 rows in server
				// order. The comparison swaps rhs and lhs to sort newest first; for example, dates
				// 1, 3, 2 become 3, 2, 1.
				PopClan_Noticeboard_Sub1Page.noticeList.Sort((ClanBoard_Notice lhs, ClanBoard_Notice rhs) => rhs.reg_Date.CompareTo(lhs.reg_Date));
			}
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// Works like GetClanNoticeReq but fills historyList, with a cap of 100 rows sorted newest
	/// first in the same way.
	/// </summary>
	public IEnumerator GetClanHistoryReq(WebProtocols.OnProtocolComplete onComplete)
	{
		if (!ClanUtil.myClan.IsValid())
		{
			onComplete(false);
			yield break;
		}
		bool isSuccess = false;
		PopClan_Noticeboard_Sub2Page.historyList.Clear();
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(213.ToString());
		paramList.Add(ClanUtil.myClan.clid.ToString());
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_HISTORY_REQ, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
			if (isSuccess)
			{
				for (int i = 0; i < this._processor.RecvInfo.result.GetIndexLength(); i++)
				{
					if (i >= 100)
					{
						break;
					}
					ClanBoard_History info = new ClanBoard_History();
					info.SetData(this._processor.RecvInfo.result, i);
					PopClan_Noticeboard_Sub2Page.historyList.Add(info);
				}
				PopClan_Noticeboard_Sub2Page.historyList.Sort((ClanBoard_History lhs, ClanBoard_History rhs) => rhs.reg_Date.CompareTo(lhs.reg_Date));
			}
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// Master or admin only. It replaces joinReqList with up to 20 pending requests, each read into
	/// a ClanMemberInfo.
	/// </summary>
	public IEnumerator GetClanJoinlistReq(WebProtocols.OnProtocolComplete onComplete)
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		if (!ClanUtil.myClan.IsValid())
		{
			onComplete(false);
			yield break;
		}
		if (!ClanUtil.myClan.IsClanMaster(user.NickName) && !ClanUtil.myClan.IsClanAdmin(user.NickName))
		{
			onComplete(false);
			yield break;
		}
		bool isSuccess = false;
		PopClan_Noticeboard_Sub3Page.joinReqList.Clear();
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(214.ToString());
		paramList.Add(ClanUtil.myClan.clid.ToString());
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_JOINLIST_REQ, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
			if (isSuccess)
			{
				for (int i = 0; i < this._processor.RecvInfo.result.GetIndexLength(); i++)
				{
					if (i >= 20)
					{
						break;
					}
					ClanMemberInfo info = new ClanMemberInfo();
					info.SetData(this._processor.RecvInfo.result, i);
					PopClan_Noticeboard_Sub3Page.joinReqList.Add(info);
				}
			}
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// Must follow GetClanJoinlistReq. It reuses the member-extension protocol and request code
	/// from GetClanMemberListEx, but matches rows against joinReqList instead.
	/// </summary>
	public IEnumerator GetClanJoinlistReqEx(WebProtocols.OnProtocolComplete onComplete)
	{
		// A non-empty list guarantees at least one USN goes into the joined string. Because of
		// that, there is no separate empty-string check here.
		if (PopClan_Noticeboard_Sub3Page.joinReqList.Count <= 0)
		{
			onComplete(false);
			yield break;
		}
		bool isSuccess = false;
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(220.ToString());
		string usns = string.Empty;
		for (int i = 0; i < PopClan_Noticeboard_Sub3Page.joinReqList.Count; i++)
		{
			usns += PopClan_Noticeboard_Sub3Page.joinReqList[i].usn;
			if (i != PopClan_Noticeboard_Sub3Page.joinReqList.Count - 1)
			{
				usns += ",";
			}
		}
		paramList.Add(usns);
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_MEMBER_LIST_EX, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
			if (isSuccess)
			{
				for (int i = 0; i < this._processor.RecvInfo.result.GetIndexLength(); i++)
				{
					long usn = this._processor.RecvInfo.result.GetValue<long>("usn", i);
					ClanMemberInfo clanMemberInfo = PopClan_Noticeboard_Sub3Page.joinReqList.Find((ClanMemberInfo x) => x.usn.Equals(usn));
					if (clanMemberInfo != null)
					{
						clanMemberInfo.SetDataEx(this._processor.RecvInfo.result, i);
					}
				}
			}
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// Accepts or rejects one applicant after the same master-or-admin guard used for the join
	/// list.
	/// </summary>
	public IEnumerator GetClanJoinYesNo(long target_usn, bool bYes, WebProtocols.OnProtocolComplete onComplete)
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		if (!ClanUtil.myClan.IsValid())
		{
			onComplete(false);
			yield break;
		}
		if (!ClanUtil.myClan.IsClanMaster(user.NickName) && !ClanUtil.myClan.IsClanAdmin(user.NickName))
		{
			onComplete(false);
			yield break;
		}
		bool isSuccess = false;
		// bYes chooses the protocol, and the protocol's integer value becomes the first parameter,
		// so the request code and protocol always match.
		eProtocol protocol = bYes ? eProtocol.PROTOCOL_CLAN_JOIN_YES : eProtocol.PROTOCOL_CLAN_JOIN_NO;
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(((int)protocol).ToString());
		paramList.Add(ClanUtil.myClan.clid.ToString());
		paramList.Add(user.USN.ToString());
		paramList.Add(target_usn.ToString());
		yield return base.StartCoroutine(this.OnSend_Packet(protocol, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// Unlike the notice and join handlers, this sends without checking myClan or the user's role
	/// first. It uses whatever clid myClan currently holds.
	/// </summary>
	public IEnumerator GetClanMemberKick(long target_usn, WebProtocols.OnProtocolComplete onComplete)
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		bool isSuccess = false;
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(210.ToString());
		paramList.Add(ClanUtil.myClan.clid.ToString());
		paramList.Add(user.USN.ToString());
		paramList.Add(target_usn.ToString());
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_KICK, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
		}));
		onComplete(isSuccess);
		yield break;
	}

	public IEnumerator GetClanAppointMaster(long target_usn, WebProtocols.OnProtocolComplete onComplete)
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		bool isSuccess = false;
		List<string> paramList = new List<string>();
		paramList.Clear();
		// The parameter order here is clan id, then target, then the current user's USN. This
		// differs from kick and admin appointment, which send the user's USN before the target.
		paramList.Add(208.ToString());
		paramList.Add(ClanUtil.myClan.clid.ToString());
		paramList.Add(target_usn.ToString());
		paramList.Add(user.USN.ToString());
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_APPOINT_MASTER, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// Sends clan id, the user's USN, the target USN and adminIndex, in that order, without any
	/// local checks.
	/// </summary>
	public IEnumerator GetClanAppointAdmin(long target_usn, int adminIndex, WebProtocols.OnProtocolComplete onComplete)
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		bool isSuccess = false;
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(209.ToString());
		paramList.Add(ClanUtil.myClan.clid.ToString());
		paramList.Add(user.USN.ToString());
		paramList.Add(target_usn.ToString());
		paramList.Add(adminIndex.ToString());
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_APPOINT_ADMIN, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// Master only. type and value are sent as a pair after the clan id and the user's USN.
	/// </summary>
	public IEnumerator GetClanChangeSetting(int type, string value, WebProtocols.OnProtocolComplete onComplete)
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		if (!ClanUtil.myClan.IsValid())
		{
			onComplete(false);
			yield break;
		}
		if (!ClanUtil.myClan.IsClanMaster(user.NickName))
		{
			onComplete(false);
			yield break;
		}
		bool isSuccess = false;
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(222.ToString());
		paramList.Add(ClanUtil.myClan.clid.ToString());
		paramList.Add(user.USN.ToString());
		paramList.Add(type.ToString());
		// Only type 4 has its value UTF-8 encoded. Every other type sends the value string
		// unchanged.
		if (type == 4)
		{
			paramList.Add(Util.encodeUTF_8(value));
		}
		else
		{
			paramList.Add(value);
		}
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_CHANGE_SETTING, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// Master only, unlike GetClanChangeNotice, which also allows admins. The message is UTF-8
	/// encoded.
	/// </summary>
	public IEnumerator GetClanChangeMainNotice(string msg, WebProtocols.OnProtocolComplete onComplete)
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		if (!ClanUtil.myClan.IsValid())
		{
			onComplete(false);
			yield break;
		}
		if (!ClanUtil.myClan.IsClanMaster(user.NickName))
		{
			onComplete(false);
			yield break;
		}
		bool isSuccess = false;
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(223.ToString());
		paramList.Add(ClanUtil.myClan.clid.ToString());
		paramList.Add(user.USN.ToString());
		paramList.Add(Util.encodeUTF_8(msg));
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_CHANGE_MAIN_NOTICE, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// Adds clan data to entries already in SFManager.rankingTop100_List. An empty ranking list
	/// produces an empty string and returns false without sending.
	/// </summary>
	public IEnumerator GetClanSimpleInfos_ForRankingTop100(WebProtocols.OnProtocolComplete onComplete)
	{
		string usns = string.Empty;
		for (int i = 0; i < SFManager.rankingTop100_List.Count; i++)
		{
			usns += SFManager.rankingTop100_List[i].usn;
			if (i != SFManager.rankingTop100_List.Count - 1)
			{
				usns += ",";
			}
		}
		if (string.IsNullOrEmpty(usns))
		{
			onComplete(false);
			yield break;
		}
		bool isSuccess = false;
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(225.ToString());
		paramList.Add(usns);
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_SIMPLE_INFOS, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
			if (isSuccess)
			{
				for (int i = 0; i < this._processor.RecvInfo.result.GetIndexLength(); i++)
				{
					long usn = this._processor.RecvInfo.result.GetValue<long>("usn", i);
					// Reply rows are matched by USN, and a matched ranking entry is updated in
					// place through SetDataEx.
					RankingUserInfo rankingUserInfo = SFManager.rankingTop100_List.Find((RankingUserInfo x) => x.usn.Equals(usn));
					if (rankingUserInfo != null)
					{
						rankingUserInfo.SetDataEx(this._processor.RecvInfo.result, i);
					}
				}
			}
		}));
		onComplete(isSuccess);
		yield break;
	}

	/// <summary>
	/// Does the same for the friends list under the given tab, with the USN string built by
	/// MakeUsnList. If that string is empty, the method returns false without sending.
	/// </summary>
	public IEnumerator GetClanSimpleInfos_ForFriends(FriendTab tab, WebProtocols.OnProtocolComplete onComplete)
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		string usns = this.MakeUsnList(user.friendData[tab]);
		if (string.IsNullOrEmpty(usns))
		{
			onComplete(false);
			yield break;
		}
		bool isSuccess = false;
		List<string> paramList = new List<string>();
		paramList.Clear();
		paramList.Add(225.ToString());
		paramList.Add(usns);
		yield return base.StartCoroutine(this.OnSend_Packet(eProtocol.PROTOCOL_CLAN_SIMPLE_INFOS, paramList, false, delegate(bool bSuccess)
		{
			isSuccess = bSuccess;
			if (isSuccess)
			{
				for (int i = 0; i < this._processor.RecvInfo.result.GetIndexLength(); i++)
				{
					long usn = this._processor.RecvInfo.result.GetValue<long>("usn", i);
					// The callback looks up user.friendData[tab] again when the reply arrives, so
					// the matches come from the list as it is at that moment.
					stFriendInfo stFriendInfo = user.friendData[tab].Find((stFriendInfo x) => x.usn.Equals(usn));
					if (stFriendInfo != null)
					{
						stFriendInfo.SetClanData(this._processor.RecvInfo.result, i);
					}
				}
			}
		}));
		onComplete(isSuccess);
		yield break;
	}
}
