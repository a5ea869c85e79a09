/*
 * Sends game-result, purchase-receipt, mission and mail requests to the web server as coroutines,
 * and stores the replies on the shared user and manager objects. Each public coroutine only wraps
 * a private one, waits for it, and then passes its results to the caller's callback. The private
 * coroutines follow one sequence on the shared _processor. They build a positional parameter list
 * whose first entry is the protocol number, then yield ReadyRequest and then a signed Request.
 * After that they read RecvInfo.result row by row, call EndRequest and report. The server reads
 * the parameters by position, so their order in each list must not change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;		// List 사용
using System;							// try, catch, finally 사용
using System.Text;						// StringBuilder
using JsonFx.Json;
using ExitGames.Client.Photon;			// Photon DataBase 저장에 사용
using Hashtable = System.Collections.Hashtable;

using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Interfaces;
using Assets.Scripts.User;
using Assets.Scripts.Utility;

// Protocol에 대한 정의는 game_protocol.js / item_protocol.js / log_protocol.js 참조.

public partial class WebProtocols : Presenter, IInitializer {
	#region Coroutine [GameResult]
	/// <summary>
	/// Reports one finished game and, on success, fills SFManager.InGameRewardData from the reply.
	/// The parameters after the protocol number are sent in the order of the signature. autoClear
	/// travels as "Y" or "N", and the four buff item strings are passed as given.
	/// </summary>
	private IEnumerator _GetGameResult(long usn, int gamePlay_id, int gameType_id, 
		bool autoClear, string buffItem_01, string buffItem_02, string buffItem_03, string buffItem_04,
		long char_isn, long mercenaryA_isn, long mercenaryB_isn,
		int win_lose, int ranking, uint pvp_room_no, int add_gold, int aid_point, int kill_count, int assist_count,
		OnProtocolComplete onComplete) {
		// Both request steps write their outcome into this one flag, so the last step that ran
		// decides what onComplete receives.
		bool	isSuccess = false;
		
		// Resets the error state so that a failure recorded by SetErrorCode below belongs to this
		// call.
		ClearErrorCode();
		
		List<string>	paramList = new List<string>();								// 입력매개변수 리스트
		paramList.Clear();															// 입력매개변수 초기화
		paramList.Add(Convert.ToString((int) eProtocol.PROTOCOL_GAMERESULT));		// 프로토콜
		paramList.Add(Convert.ToString(usn));										// 유저번호
		paramList.Add(Convert.ToString(gamePlay_id));								// 게임번호
		paramList.Add(Convert.ToString(gameType_id));								// 게임종류
		paramList.Add(autoClear == true ? "Y" : "N");								// 오토클리어 사용여부
		paramList.Add(buffItem_01);													// 오토클리어버프아이템 사용여부_0
		paramList.Add(buffItem_02);													// 오토클리어버프아이템 사용여부_1
		paramList.Add(buffItem_03);													// 오토클리어버프아이템 사용여부_2
		paramList.Add(buffItem_04);													// 오토클리어버프아이템 사용여부_3
		paramList.Add(Convert.ToString(char_isn));									// 사용한 캐릭터 시리얼번호
		paramList.Add(Convert.ToString(mercenaryA_isn));							// 사용한 용병1 시리얼번호
		paramList.Add(Convert.ToString(mercenaryB_isn));							// 사용한 용병2 시리얼번호
		paramList.Add(Convert.ToString(win_lose));									// 승/패
		paramList.Add(Convert.ToString(ranking));									// 순위
		paramList.Add(Convert.ToString(pvp_room_no));								// 난투대전방 번호
		paramList.Add(Convert.ToString(add_gold));									// 추가된 골드양
		paramList.Add(Convert.ToString(aid_point));									// 획득한 어시스트
		paramList.Add(Convert.ToString(kill_count));								// 획득한 킬수
		paramList.Add(Convert.ToString(assist_count));								// 획득한 어시스트

		// If preparing the request fails, the method returns early: no signed Request is sent and
		// EndRequest is not called.
		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_GAMERESULT,
				paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));

		if (!isSuccess) {
			SetErrorCode();
			// After SetErrorCode, the no-network case is logged apart from a server logic error
			// code.
			if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
				Debug.LogError("_GetGameResult() - Can't use network");
			else
				Debug.LogError("_GetGameResult() - Error Code: " + _processor.RecvInfo.logicErrorCode);
			onComplete(false);
			yield break;
		}

		// PHP 웹 서버에 보내는 query 문장
		yield return StartCoroutine(_processor.Request((int)(WebProcessor.REQUEST_TYPE.REQUEST_TYPE_SIGN), delegate(bool bSuccess) { isSuccess = bSuccess; }));
		
		// A failed signed request records the error code but still falls through to EndRequest and
		// onComplete(false).
		if (!isSuccess) {
			SetErrorCode();
			Debug.LogError("_GetGameResult() - Error Code: " + _processor.RecvInfo.logicErrorCode);
		}
		else {
			// One ItemReward instance is refilled by SetData for every reply row instead of a new
			// one per row.
			ItemReward rewardData = new ItemReward();
			SFManager sfManager = Core.Presenter.Get<SFManager>();

			// Each reply row is one reward. Items from every row are appended to rewardItems, and
			// this method never clears that list.
			for (int i = 0; i < _processor.RecvInfo.result.GetIndexLength(); i++) {
				rewardData.SetData(_processor.RecvInfo.result, i);
				ItemInven itemInven = rewardData.MakeItemInven();
				// A row for which MakeItemInven gives null adds no item, but row 0 still supplies
				// exp and gold below.
				if (itemInven != null) {
					sfManager.InGameRewardData.rewardItems.Add(itemInven);
				}

				// Exp and gold come only from the first row. With three rows, items come from all
				// three but exp and gold from row 0. With zero rows, both are left untouched.
				if (i == 0) {
					sfManager.InGameRewardData.exp = rewardData.give_exp;
					sfManager.InGameRewardData.gold = rewardData.give_gold;
				}
			}

		}

		// Reached on both outcomes of the signed request, so EndRequest pairs only with a
		// successful ReadyRequest.
		_processor.EndRequest();

		onComplete(isSuccess);
	} /* _GetGameResult() */
	#endregion
	#region Coroutine [CreateGoogleTID]
	/// <summary>
	/// Asks the server for a transaction id before a store purchase. It passes success and the id
	/// to onComplete; the id stays empty on failure.
	/// </summary>
	public IEnumerator CreateGoogleTID(string pID, string iID, float price, int price_kr, Action<bool, string> onComplete)
	{
		bool	isSuccess	= false;
		string	tID			= string.Empty;
		Debug.Log("CreateGoogleTID_1");
		yield return StartCoroutine(_CreateGoogleTID(pID, iID, price, price_kr, delegate(bool bSuccess, string strTID)
		{
			isSuccess	= bSuccess;
			tID			= strTID;
		}));

		Debug.Log("CreateGoogleTID_2");
		onComplete(isSuccess, tID);
	}

	/// <summary>
	/// Unlike the other requests, the user number here is read from GameRegistry instead of being
	/// passed in.
	/// </summary>
	private IEnumerator _CreateGoogleTID(string pID, string iID, float price, int price_kr, Action<bool, string> onComplete) {
		bool	isSuccess	= false;
		string	tID			= string.Empty;

		ClearErrorCode();
		// market and platform are overwritten by the plugin lookups just below; currency is sent
		// with this fixed value.
		int market = 99;
		int platform = 99;
		int currency = 2;

		market = (int)PluginUtils.GetMarketCode();
		platform = (int) PluginUtils.GetPlatformCode();

		List<string>	paramList = new List<string>();								// 입력매개변수 리스트
		paramList.Clear();															// 입력매개변수 초기화
		paramList.Add(Convert.ToString((int) eProtocol.PROTOCOL_CREATE_GOOGLE_TID_NEW));		// 프로토콜
		paramList.Add(Convert.ToString(Core.Singleton.Get<GameRegistry>().User.USN));
		paramList.Add(Convert.ToString(market));
		paramList.Add(pID);
		paramList.Add(Convert.ToString(platform));
		paramList.Add(iID);
		paramList.Add(Convert.ToString(currency));
		paramList.Add(Convert.ToString(price));
		paramList.Add(Convert.ToString(price_kr));
		paramList.Add(Convert.ToString((int)PluginUtils.GetOS_Code()));		// OS

		// Maps the device language to the code the server receives. Any language not listed, such
		// as German, sends "UNKNOWN", and Chinese sends "ZH-CN".
		string _language = string.Empty;
		if(Application.systemLanguage == SystemLanguage.English)			// ENGLISH
			_language = "EN";
		else if(Application.systemLanguage == SystemLanguage.Japanese)		// Japanese
			_language = "JP";
		else if(Application.systemLanguage == SystemLanguage.Thai)			// THAILAND
			_language = "TH";
		else if(Application.systemLanguage == SystemLanguage.Chinese)		// 중국어
			_language = "ZH-CN";
		else if(Application.systemLanguage == SystemLanguage.Korean)			// 한국어
			_language = "KO";
		else
			_language = "UNKNOWN";	

		paramList.Add(_language);
		// A user with LoginType NONE sends two empty strings; any other user sends Account twice.
		// Either way the list ends with the same number of entries.
		if(Core.Singleton.Get<GameRegistry>().User.LoginType == eLoginType.NONE)
		{
			paramList.Add(string.Empty);
			paramList.Add(string.Empty);
		}
		else
		{
			paramList.Add(Core.Singleton.Get<GameRegistry>().User.Account);
			paramList.Add(Core.Singleton.Get<GameRegistry>().User.Account);
		}
		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_CREATE_GOOGLE_TID_NEW,
				paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));

		// On a preparation failure the caller gets false with the still-empty id.
		if (!isSuccess) {
			SetErrorCode();
			if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
				Debug.LogError("_CreateGoogleTID() - Can't use network");
			else
				Debug.LogError("_CreateGoogleTID() - Error Code: " + _processor.RecvInfo.logicErrorCode);
			onComplete(false, tID);
			yield break;
		}

		// PHP 웹 서버에 보내는 query 문장
		yield return StartCoroutine(_processor.Request((int)(WebProcessor.REQUEST_TYPE.REQUEST_TYPE_SIGN), delegate(bool bSuccess) { isSuccess = bSuccess; }));

		if (!isSuccess) {
			SetErrorCode();
			Debug.LogError("_CreateGoogleTID() - Error Code: " + _processor.RecvInfo.logicErrorCode);
		}
		else {
			// Row 0 is checked for "tid" first and for "tx_idx" only if "tid" is absent. Whichever
			// is found becomes both the returned id and the payload of PluginManager's purchase
			// data.
			if(_processor.RecvInfo.result.ContainsKey("tid", 0))
			{
				Core.Presenter.Get<PluginManager>().GetPurchaseData().pInfo.payload = _processor.RecvInfo.result.GetValue("tid", 0);
				tID = _processor.RecvInfo.result.GetValue("tid", 0);
			}
			else if(_processor.RecvInfo.result.ContainsKey("tx_idx", 0))
			{
				// An exception while reading tx_idx is only logged. tID then stays empty, and the
				// length check below turns that into failure.
				try
				{
					Core.Presenter.Get<PluginManager>().GetPurchaseData().pInfo.payload = _processor.RecvInfo.result.GetValue("tx_idx", 0);
					tID = _processor.RecvInfo.result.GetValue("tx_idx", 0);
				}
				catch(Exception e)
				{
					Debug.LogError("error: " + e.ToString());
				}

			}
			else
			{
				// A reply that has neither key counts as failure even though the request itself
				// succeeded.
				isSuccess = false;
			}

			// An empty id also fails. For example, a reply with "tid" set to "" yields false and
			// "".
			if(tID == null || tID.Length < 1)
			{
				isSuccess = false;
			}
		}

		_processor.EndRequest();

		onComplete(isSuccess, tID);
	} /* CreateGoogleTID() */
	#endregion
	#region Coroutine [Receipt]
	/// <summary>
	/// Verifies a Google purchase receipt. It reports success, the granted item, and whether the
	/// receipt had already been granted before.
	/// </summary>
	public IEnumerator VerifyGoogleRecipt(stPurchaseData reqData, Action<bool, NewItemInfo, bool> onComplete)
	{
		bool	isSuccess	= false;
		NewItemInfo	newItemInfo	= new NewItemInfo();
		bool duplicateRecipt = false;

		yield return StartCoroutine(_VerifyGoogleRecipt(reqData, delegate(bool bSuccess, NewItemInfo stNewItemInfo, bool isDuplicateRecipt)
		{
			isSuccess = bSuccess;
			newItemInfo = stNewItemInfo;
			duplicateRecipt = isDuplicateRecipt;
		}));
		
		onComplete(isSuccess, newItemInfo, duplicateRecipt);
	}

	/// <summary>
	/// On a duplicate receipt, isSuccess stays true and data is an empty NewItemInfo, so callers
	/// must check the duplicate flag before using the item.
	/// </summary>
	private IEnumerator _VerifyGoogleRecipt(stPurchaseData reqData, Action<bool, NewItemInfo, bool> onComplete)
	{
		bool isSuccess = false;
		NewItemInfo data	= new NewItemInfo();
		bool duplicateRecipt = false;
		ClearErrorCode();

		List<string>	paramList = new List<string>();								// 입력매개변수 리스트
		paramList.Clear();															// 입력매개변수 초기화
		paramList.Add(Convert.ToString((int) eProtocol.PROTOCOL_VERIFY_GOOGLE_RECIPT));		// 프로토콜
		paramList.Add(Convert.ToString(Core.Singleton.Get<GameRegistry>().User.USN));
		paramList.Add(Convert.ToString(reqData.iInfo.iItemIndex));
		paramList.Add(Convert.ToString(reqData.iInfo.iItemCount));
		// The purchase JSON and the signature are URL-escaped as UTF-8 because they may hold
		// characters reserved in a URL. The payload and orderID are sent as they are.
		paramList.Add(WWW.EscapeURL(reqData.pInfo.originalJson, Encoding.UTF8));
		paramList.Add(WWW.EscapeURL(reqData.pInfo.signature, Encoding.UTF8));
		paramList.Add(reqData.pInfo.payload);
		// Only an exactly empty orderID is replaced with the fixed "9999"; a null orderID is not.
		if(reqData.pInfo.orderID == string.Empty)
			reqData.pInfo.orderID = "9999";

		paramList.Add(reqData.pInfo.orderID);

		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_VERIFY_GOOGLE_RECIPT,
				paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));

		if (!isSuccess) {
			SetErrorCode();
			if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
				Debug.LogError("_VerifyGoogleRecipt() - Can't use network");
			else
				Debug.LogError("_VerifyGoogleRecipt() - Error Code: " + _processor.RecvInfo.logicErrorCode);
			// This early failure passes a null NewItemInfo, whereas the later paths always pass a
			// non-null one.
			onComplete(false, null, false);
			yield break;
		}

		// PHP 웹 서버에 보내는 query 문장
		yield return StartCoroutine(_processor.Request((int)(WebProcessor.REQUEST_TYPE.REQUEST_TYPE_SIGN), 
				delegate(bool bSuccess) { isSuccess = bSuccess; }));
		
		if (!isSuccess) {
			SetErrorCode();
			Debug.LogError("_VerifyGoogleRecipt() - Error Code: " + _processor.RecvInfo.logicErrorCode);
		}
		else if(Core.Presenter.Get<WebProcessor>().RecvInfo.logicErrorCode == eErrorCode.ERR_DUPLICATE_GOOGLE_RECIPT)
		{
			duplicateRecipt = true;
			Debug.Log("이미 지급이 완료된 아이템\n" + reqData.pInfo.originalJson);
		}
		else
		{
			// The granted item is taken from reply row 0.
			data.SetData(Core.Presenter.Get<WebProcessor>().RecvInfo.result, 0);
		}

		_processor.EndRequest();
		
		onComplete(isSuccess, data, duplicateRecipt);
	}
	#endregion
	#region Coroutine [IOSReceipt]
	/// <summary>
	/// Verifies an iOS receipt, with the same three results as the Google check.
	/// </summary>
	public IEnumerator Verify_iOS_Recipt(int iItemIndex, int iItemCount, string receipt, string tID, string transactionID, Action<bool, NewItemInfo, bool> onComplete)
	{
		bool	isSuccess	= false;
		NewItemInfo	newItemInfo	= new NewItemInfo();
		bool duplicateRecipt = false;

		yield return StartCoroutine(_Verify_iOS_Recipt(iItemIndex, iItemCount, receipt, tID, transactionID, delegate(bool bSuccess, NewItemInfo stNewItemInfo, bool isDuplicateRecipt)
                                                       {
			isSuccess = bSuccess;
			newItemInfo = stNewItemInfo;
			duplicateRecipt = isDuplicateRecipt;
		}));
		
		onComplete(isSuccess, newItemInfo, duplicateRecipt);
	}
	
	/// <summary>
	/// The receipt itself is not part of the parameter list; it travels as POST data set on the
	/// WebProcessor.
	/// </summary>
	private IEnumerator _Verify_iOS_Recipt(int iItemIndex, int iItemCount, string receipt, string tID, string transactionID, Action<bool, NewItemInfo, bool> onComplete)
	{
		bool isSuccess = false;
		NewItemInfo data	= new NewItemInfo();
		bool duplicateRecipt = false;
		ClearErrorCode();

		List<string>	paramList = new List<string>();								// 입력매개변수 리스트
		paramList.Clear();															// 입력매개변수 초기화
		paramList.Add(Convert.ToString((int) eProtocol.PROTOCOL_VERIFY_IOS_RECEIPT));		// 프로토콜
		paramList.Add(Convert.ToString(Core.Singleton.Get<GameRegistry>().User.USN));
		paramList.Add(Convert.ToString(iItemIndex));
		paramList.Add(Convert.ToString(iItemCount));

		// The literal "post" is followed by tID and transactionID, in the positions the server
		// reads.
		paramList.Add("post");
		paramList.Add(tID);
		paramList.Add(transactionID);

		// The receipt is stored under key "u5" before ReadyRequest runs. It is cleared inside the
		// callback of the signed Request, once that request completes.
		Dictionary<string, string> postData = new Dictionary<string,string>();
		postData.Add("u5", receipt);
		Core.Presenter.Get<WebProcessor>().setPostData(postData);

		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_VERIFY_IOS_RECEIPT,
				paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		
		if (!isSuccess) {
			SetErrorCode();
			if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
				Debug.LogError("_Verify_iOS_Recipt() - Can't use network");
			else
				Debug.LogError("_Verify_iOS_Recipt() - Error Code: " + _processor.RecvInfo.logicErrorCode);
			onComplete(false, null, false);
			yield break;
		}
		
		// PHP 웹 서버에 보내는 query 문장
		yield return StartCoroutine(_processor.Request((int)(WebProcessor.REQUEST_TYPE.REQUEST_TYPE_SIGN), 
		                                               delegate(bool bSuccess) { isSuccess = bSuccess; Core.Presenter.Get<WebProcessor>().clearPostData(); }));
		
		if (!isSuccess) {
			SetErrorCode();
			Debug.LogError("_Verify_iOS_Recipt() - Error Code: " + _processor.RecvInfo.logicErrorCode);
		}
		else if(Core.Presenter.Get<WebProcessor>().RecvInfo.logicErrorCode == eErrorCode.ERR_DUPLICATE_GOOGLE_RECIPT)
		{
			duplicateRecipt = true;
			Debug.Log("이미 지급이 완료된 아이템\n" + transactionID);
		}
		else
		{
			// As on the Google path, the granted item comes from row 0.
			data.SetData(Core.Presenter.Get<WebProcessor>().RecvInfo.result, 0);
		}

		_processor.EndRequest();

		onComplete(isSuccess, data, duplicateRecipt);
	}
	#endregion

	#region Mission
	/// <summary>
	/// Reloads the user's mission progress and forwards only the success flag.
	/// </summary>
	public IEnumerator LoadMissionResult(long usn, OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		
		yield return StartCoroutine(_LoadMissionResult(usn, delegate(bool bSuccess) { isSuccess = bSuccess; } ));
		
		onComplete(isSuccess);
	}
	
	/// <summary>
	/// The mission and mail coroutines neither call ClearErrorCode nor SetErrorCode. Their logs
	/// read RecvInfo.logicErrorCode directly.
	/// </summary>
	private IEnumerator _LoadMissionResult(long usn, OnProtocolComplete onComplete)
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		bool	isSuccess	= false;

		List<string>	paramList = new List<string>();								// 입력매개변수 리스트
		paramList.Clear();															// 입력매개변수 초기화
		paramList.Add(((int)eProtocol.PROTOCOL_LOAD_MISSION_INFO).ToString());		// 프로토콜
		paramList.Add(usn.ToString());												// 유저번호

		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_LOAD_MISSION_INFO, paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));

		if (!isSuccess) {
			if (_processor.RecvInfo.logicErrorCode == eErrorCode.ERR_CANT_USE_NETWORK) {
				Debug.LogError("LoadMissionResult() - Can't use network");
			}
			else {
				Debug.LogError("LoadMissionResult() - Error Code: " + _processor.RecvInfo.logicErrorCode);
			}

			onComplete(false);
			yield break;
		}

		// PHP 웹 서버에 보내는 query 문장
		yield return StartCoroutine(_processor.Request(((int)WebProcessor.REQUEST_TYPE.REQUEST_TYPE_SIGN), delegate(bool bSuccess) { isSuccess = bSuccess; }));

		if (isSuccess) {
			// 프로토콜 수행 결과를 분석한다.
			WebProcessor.JSResult result = _processor.RecvInfo.result;
			
			// user.missiondata is cleared and refilled only when the signed request succeeded and
			// returned a result. Otherwise the previous list is kept.
			if (result != null) {
				user.missiondata.Clear();
				for (int i = 0, nCount = result.GetIndexLength(); i < nCount; i++) {
					st_MissionData data = new st_MissionData();
					// Each reply row becomes one st_MissionData through its SetData.
					data.SetData(result, i);
					user.missiondata.Add(data);
				}
			}
		}

		_processor.EndRequest();
		
		onComplete(isSuccess);
	}

	/// <summary>
	/// Saves mission progress; clear_value is sent as a single unchanged string.
	/// </summary>
	public IEnumerator SaveMissionResult(long usn, string clear_value, OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		
		yield return StartCoroutine(_SaveMissionResult(usn, clear_value, delegate(bool bSuccess) { isSuccess = bSuccess; } ));
		
		onComplete(isSuccess);
	}

	private IEnumerator _SaveMissionResult(long usn, string clear_value, OnProtocolComplete onComplete)
	{
		bool	isSuccess	= false;
		
		List<string>	paramList = new List<string>();								// 입력매개변수 리스트
		paramList.Clear();															// 입력매개변수 초기화
		paramList.Add(((int) eProtocol.PROTOCOL_SAVE_MISSION_RESULT).ToString());		// 프로토콜
		paramList.Add(usn.ToString());												// 유저번호
		paramList.Add(clear_value);

		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_SAVE_MISSION_RESULT, paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		
		if (!isSuccess) {
			if (_processor.RecvInfo.logicErrorCode == eErrorCode.ERR_CANT_USE_NETWORK) 
				Debug.LogError("SaveMissionResult() - Can't use network");
			else
				Debug.LogError("SaveMissionResult() - Error Code: " + _processor.RecvInfo.logicErrorCode);
			onComplete(false);
			yield break;
		}
		
		// PHP 웹 서버에 보내는 query 문장
		yield return StartCoroutine(_processor.Request((int)(WebProcessor.REQUEST_TYPE.REQUEST_TYPE_SIGN), delegate(bool bSuccess) { isSuccess = bSuccess; }));
		
		// A failure is only logged; no reply data is read on either outcome.
		if (!isSuccess) {
			Debug.LogError("SaveMissionResult() - Error Code: " + _processor.RecvInfo.logicErrorCode);
		}
		
		_processor.EndRequest();
		
		onComplete(isSuccess);
	}

	/// <summary>
	/// Hands the inner coroutine's success flag and reward array straight to onComplete.
	/// </summary>
	public IEnumerator RewardMission(long usn, int mission_no, Action<bool, st_MissionRewardData[]> onComplete)
	{
		yield return StartCoroutine(_RewardMission(usn, mission_no, delegate(bool bSuccess, st_MissionRewardData[] data) { onComplete(bSuccess, data); } ));
	}
	
	/// <summary>
	/// Collects one st_MissionData reward per reply row. On any failure the caller gets an empty
	/// array, never null.
	/// </summary>
	private IEnumerator _RewardMission(long usn, int mission_no, Action<bool, st_MissionRewardData[]> onComplete)
	{
		bool	isSuccess	= false;
		List<st_MissionRewardData> rewardData = new List<st_MissionRewardData>();

		List<string>	paramList = new List<string>();								// 입력매개변수 리스트
		paramList.Clear();															// 입력매개변수 초기화
		paramList.Add(((int) eProtocol.PROTOCOL_REWARD_MISSION).ToString());		// 프로토콜
		paramList.Add(usn.ToString());												// 유저번호
		paramList.Add(mission_no.ToString());
		
		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_REWARD_MISSION, paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		
		if (!isSuccess) {
			if (_processor.RecvInfo.logicErrorCode == eErrorCode.ERR_CANT_USE_NETWORK) 
				Debug.LogError("RewardMission() - Can't use network");
			else
				Debug.LogError("RewardMission() - Error Code: " + _processor.RecvInfo.logicErrorCode);
			onComplete(false, rewardData.ToArray());
			yield break;
		}
		
		// PHP 웹 서버에 보내는 query 문장
		yield return StartCoroutine(_processor.Request((int)(WebProcessor.REQUEST_TYPE.REQUEST_TYPE_SIGN), delegate(bool bSuccess) { isSuccess = bSuccess; }));
		
		if (!isSuccess) {
			Debug.LogError("RewardMission() - Error Code: " + _processor.RecvInfo.logicErrorCode);
		}
		else {
			// 프로토콜 수행 결과를 분석한다.
			WebProcessor.JSResult result = _processor.RecvInfo.result;
			
			// A success with a null result also yields an empty array.
			if (result != null) {
				for (int i = 0, nCount = result.GetIndexLength(); i < nCount; i++) {
					st_MissionRewardData data = new st_MissionRewardData();
					data.SetData(result, i);
					rewardData.Add(data);
				}
			}
		}
		
		_processor.EndRequest();
		
		onComplete(isSuccess, rewardData.ToArray());
	}
	#endregion
	
	#region Mail
	/// <summary>
	/// Fetches the mail list and then recounts mail items, reporting success only when both steps
	/// succeed.
	/// </summary>
	public IEnumerator ReadMailList(long usn, bool view_f, OnProtocolComplete onComplete)
	{
		bool isSuccess = false;

		yield return StartCoroutine(_ReadMailList(usn, false, delegate(bool bSuccess) { isSuccess = bSuccess; }) );
		// Must run after the list call, because ReadMailCount counts the mails just cached in
		// user.MailDatas. It always reports true, so the combined flag equals the list result.
		yield return StartCoroutine(ReadMailCount(usn, delegate(bool bSuccess) { isSuccess = isSuccess && bSuccess; }) );

		onComplete(isSuccess);
	}
	
	private IEnumerator _ReadMailList(long usn, bool view_f, OnProtocolComplete onComplete)
	{
		bool	isSuccess	= false;
		
		List<string>	paramList = new List<string>();								// 입력매개변수 리스트
		paramList.Clear();															// 입력매개변수 초기화
		paramList.Add(((int) eProtocol.PROTOCOL_READ_MAIL_LIST).ToString());		// 프로토콜
		paramList.Add(usn.ToString());												// 유저번호
		// The flag is sent as "Y" or "N".
		paramList.Add(view_f == true ? "Y" : "N");

		User user = Core.Singleton.Get<GameRegistry>().User;
		// The cached mailbox is emptied before the request, so any failure leaves it empty rather
		// than stale.
		user.MailDatas.Clear();

		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_READ_MAIL_LIST, paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		
		// Returns without EndRequest, as in the other preparation failures.
		if (!isSuccess) {
			onComplete(false);
			yield break;
		}
		
		// PHP 웹 서버에 보내는 query 문장
		yield return StartCoroutine(_processor.Request((int)(WebProcessor.REQUEST_TYPE.REQUEST_TYPE_SIGN), delegate(bool bSuccess) { isSuccess = bSuccess; }));
		
		if (!isSuccess) {
		} else {
			WebProcessor.JSResult result = _processor.RecvInfo.result;

			List<MailInfo> infos = new List<MailInfo>();
			
			if (result != null) {
				for (int i = 0, nCount = result.GetIndexLength(); i < nCount; i++) {
					MailInfo info = new MailInfo();
					info.SetData(result, i);
					infos.Add(info);
				}
			}

			// 시간순으로 재배열(임시)
			infos.Sort(delegate(MailInfo a, MailInfo b) {
				return b.regdate.CompareTo(a.regdate);
			} );

			// Mails are stored keyed by their seq.
			for( int i = 0; i < infos.Count; i++ )	{
				user.MailDatas.Add( infos[i].seq, infos[i] );
			}
		}

		_processor.EndRequest();
		
		onComplete(isSuccess);
	}
	
	public IEnumerator SendMail(long usn, long send_usn, string nick, 
			string title, string message, int giveitemindex, bool gm_f, int give_count, OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		
		yield return StartCoroutine(_SendMail(usn, send_usn, nick, title, message, giveitemindex, gm_f, give_count, delegate(bool bSuccess) { isSuccess = bSuccess; } ));
		
		onComplete(isSuccess);
	}
	
	/// <summary>
	/// Sends a mail from usn to send_usn, optionally carrying give_count of item giveitemindex.
	/// </summary>
	private IEnumerator _SendMail(long usn, long send_usn, string nick,
			string title, string message, int giveitemindex, bool gm_f, int give_count, OnProtocolComplete onComplete)
	{
		bool	isSuccess	= false;
		
		List<string>	paramList = new List<string>();								// 입력매개변수 리스트
		paramList.Clear();															// 입력매개변수 초기화
		paramList.Add(((int) eProtocol.PROTOCOL_SEND_MAIL).ToString());				// 프로토콜
		paramList.Add(usn.ToString());												// 유저번호
		paramList.Add(send_usn.ToString());
		// Nickname, title and message go through Util.encodeUTF_8 before they join the parameter
		// list.
		paramList.Add(Util.encodeUTF_8(nick));
		paramList.Add(Util.encodeUTF_8(title));
		paramList.Add(Util.encodeUTF_8(message));
		paramList.Add(giveitemindex.ToString());
		// The gm_f flag is sent as "Y" or "N".
		paramList.Add(gm_f == true ? "Y" : "N");
		paramList.Add(give_count.ToString());

		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_SEND_MAIL, 
		                                                    paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		
		if (!isSuccess) {
			onComplete(false);
			yield break;
		}
		
		// PHP 웹 서버에 보내는 query 문장
		yield return StartCoroutine(_processor.Request((int)(WebProcessor.REQUEST_TYPE.REQUEST_TYPE_SIGN), delegate(bool bSuccess) { isSuccess = bSuccess; }));

		// EndRequest runs whatever the signed request reported, and onComplete forwards that
		// result.
		_processor.EndRequest();

		Debug.Log("Success_Send_Mail");
		onComplete(isSuccess);
	}

	/// <summary>
	/// Recomputes user.mailcount locally from the cached mails without any network request. It sums
	/// give_count over mails whose give_itemid has a dfItemInfo row in GameFactory. For example,
	/// counts 3 and 2 with known ids plus 4 with an unknown id give 5.
	/// </summary>
	public IEnumerator ReadMailCount(long usn, OnProtocolComplete onComplete)
	{
		User user = Core.Singleton.Get<GameRegistry>().User;

		int count = 0;
		int mailType = 0;

		foreach( KeyValuePair<long, MailInfo > pair in user.MailDatas )
		{
			mailType = pair.Value.give_itemid;
			
			dfItemInfo itemFact	= Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(mailType);
			if (itemFact != null)
			{
				count += pair.Value.give_count;
			}
			

		}

		Core.Singleton.Get<GameRegistry>().User.mailcount = count;

		onComplete(true);
		yield break;
	}
		
	/// <summary>
	/// Server-side variant of the mail count. It sums the "cnt" field of reply rows whose
	/// give_itemid maps to a dfItemInfo row.
	/// </summary>
	private IEnumerator _ReadMailCount(long usn, OnProtocolComplete onComplete)
	{
		bool	isSuccess	= false;
		
		// mailcount is zeroed first, so it stays 0 if either request step fails.
		Core.Singleton.Get<GameRegistry>().User.mailcount = 0;
		
		List<string>	paramList = new List<string>();								// 입력매개변수 리스트
		paramList.Clear();															// 입력매개변수 초기화
		paramList.Add(((int) eProtocol.PROTOCOL_READ_MAIL_COUNT).ToString());		// 프로토콜
		paramList.Add(usn.ToString());												// 유저번호
		
		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_READ_MAIL_COUNT, paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		
		if (!isSuccess) {
			onComplete(false);
			yield break;
		}
		
		// PHP 웹 서버에 보내는 query 문장
		yield return StartCoroutine(_processor.Request((int)(WebProcessor.REQUEST_TYPE.REQUEST_TYPE_SIGN), delegate(bool bSuccess) { isSuccess = bSuccess; }));
		
		if (!isSuccess) {
		}
		else {
			// 프로토콜 수행 결과를 분석한다.
			WebProcessor.JSResult result = _processor.RecvInfo.result;
			int count = 0;
			int mailType = 0;

			if (result != null) {
				for (int i = 0, nCount = result.GetIndexLength(); i < nCount; i++) {
					mailType = result.GetValue<int>( "give_itemid" , i );
					
					dfItemInfo itemFact	= Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(mailType);
					if (itemFact != null)
					{
						count += Convert.ToInt32(result.GetValue("cnt", i));
					}
	

				}
			}
			
			Core.Singleton.Get<GameRegistry>().User.mailcount = count;
			
		}
		
		_processor.EndRequest();
		
		onComplete(isSuccess);
	}

	/// <summary>
	/// Wraps _GetMailResult for one mailbox entry and forwards its success flag.
	/// </summary>
	public IEnumerator GetMailResult(long usn, long mail_box_seq, OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		
		yield return StartCoroutine(_GetMailResult(usn, mail_box_seq, delegate(bool bSuccess) { isSuccess = bSuccess; } ));
		
		onComplete(isSuccess);
	}
	#endregion
}
