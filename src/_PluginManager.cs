/*
 * Gives one entry point to the platform plugins for login, logout, push and ad IDs, in-app billing
 * and Google Play services, plus a few client-file flags. Initialize must run first. It caches the
 * Google Play, Facebook and Android plugins from Core.Presenter and finds or adds an IABv3
 * component on the same object. Most other methods, including every AndroidLog call, forward to
 * one of those references. Each ADID or push-token registration runs on its own
 * AndroidMetaDataRegister component added to this object. Once GameStarted has run, pause and
 * resume events decide whether to pause, resume or offer a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Security.Cryptography;

using UnityEngine;
using UnityEngine.SceneManagement;

using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Utility;

#pragma warning disable CS0618
public class stAccountInfoForAccountLink
{
	public long		usn = 0;
	public string	nick = string.Empty;
	public int		level = 0;
	public eLoginType aType = eLoginType.TYPE_COUNT;

	/// <summary>
	/// Returns each field to its starting value, with TYPE_COUNT standing for no login type set.
	/// </summary>
	public void clear()
	{
		usn = 0;
		nick = string.Empty;
		level = 0;
		aType = eLoginType.TYPE_COUNT;
	}
}

public class PluginManager : Presenter, Assets.Scripts.Cores.Interfaces.IInitializer, Assets.Scripts.Cores.Interfaces.IDestroyer
{
	public bool isViewFTT_NoticeBoardLobby = false;
	/// <summary>
	/// Set when the app pauses after GameStarted. On resume it decides whether more than five
	/// minutes passed, and then it is reset to null.
	/// </summary>
	DateTime? _FocusOutTime = null;
	public static double NoticeBoardLatestStamp = 0;
	public stAccountInfoForAccountLink stInfoForAccountLink = new stAccountInfoForAccountLink();
	/// <summary>
	/// Stays false until GameStarted, so pause and resume events during startup are ignored.
	/// </summary>
	private bool bGameStarted = false;

	public float GetUserTokenCheckTerm_Sec() {return userTokenCheckTerm_Sec;} // 로그인후 ~n초 마다 userToken 검증
	public void SetUserTokenCheckTerm_Sec(float f) { userTokenCheckTerm_Sec = f; }
	public void SetLoginProc( WebProc_Login proc ) { }
	public string GetADID() { return _androidADID; }
	public string getIDFA() { return _iOS_IDFA; }


	public string GetGcmToken() { return _gcmToken; }
	// Google
	public GooglePlayPlugin.GoogleAccount Info_GoogleAcccount { get { return _googlePlayPlugin.GoogleAccountInfo; } }

	// Facebook
	public FacebookPlugin.FackbookAccount Info_FacebookAccount { get { return _facebookPlugin.FacebookAccountInfo; } }
	/// <summary>
	/// Like the account properties above, this reads through a plugin cached by Initialize and
	/// throws a null reference error if read before it.
	/// </summary>
	public List<stFacebookFriendInfo> FacebookFriends { get { return _facebookPlugin.Friends; } }

	/// <summary>
	/// Mirrors the static isNewInstall, which GameStarted clears.
	/// </summary>
	public bool IsNewInstall { get { return isNewInstall; } }

	public static string BundleID = "com.AlsaNia.SFIM_IAP"; // 번들 아이디
	public static string BundleVersion = "1.0.6"; // 번들 버전
	public static int BundleVersion_Code = 106; // 번들 버전 
	public static bool IsCacheCleanAndDownBundles = true; // 앱 재실행시 리소스 다운로드 유무

	// Device
	public static string PhoneNumber = string.Empty;
	public static bool isNewNoticeBoard = true;	// 새로운 공지
	public static string timeZoneID = string.Empty;
	public static string timeZoneOffset = string.Empty;

	public static eLoginType LastLoginType = eLoginType.TYPE_LOGOUT;

	// NewInstall
	public static bool isNewInstall = true;

	// 약관 URL
	public string URL_Terms { get { return termsURL; } }
	public string URL_Privacy { get { return privacyURL; } }
	public string URL_Cancel { get { return cancelURL; } }

	public void SetTermsURL(string term, string privacy, string cancel)
	{
		termsURL = term;
		privacyURL = privacy;
		cancelURL = cancel;
	}

	/// <summary>
	/// Returns the billing module's current purchase record, which is null after EndPurchase.
	/// </summary>
	public stPurchaseData GetPurchaseData()
	{
		return mIAB_Module.purchaseItemInfo;
	}

	/// <summary>
	/// StartPurchase and EndPurchase bracket one purchase. The start sets doPurchase and gives the
	/// billing module a fresh stPurchaseData to fill. The end clears the flag and drops that
	/// record.
	/// </summary>
	public void StartPurchase()
	{
		doPurchase = true;
		mIAB_Module.purchaseItemInfo = new stPurchaseData();
	}

	public void EndPurchase(	)
	{
		doPurchase = false;
		mIAB_Module.purchaseItemInfo = null;
	}

	public bool DoPurchase()
	{
		return doPurchase;
	}

	// Proccess
	void StartProc()
	{
		doProc = true;
	}

	void EndProc()
	{
		doProc = false;
	}

	public bool DoProc()
	{
		return doProc;
	}

	/// <summary>
	/// Must run before almost every other method, since they use these cached references. An IABv3
	/// already on the object is reused, so calling this again adds no second component.
	/// </summary>
	public void Initialize()
	{
		_googlePlayPlugin	= Core.Presenter.Get<GooglePlayPlugin>();
		_facebookPlugin		= Core.Presenter.Get<FacebookPlugin>();
		mIAB_Module			= gameObject.GetComponent<IABv3>();
		if (null == mIAB_Module) {
			mIAB_Module		= gameObject.AddComponent<IABv3>();
		}

		_androidPlugin		= Core.Presenter.Get<AndroidPlugin>();

		InitTimeZoneInfo();
	}

	/// <summary>
	/// The null check covers a Destroy that arrives before Initialize ever ran.
	/// </summary>
	public void Destroy()
	{
		if(mIAB_Module != null) {
			mIAB_Module.Destroy();
		}
	}
	
		
	/// <summary>
	/// Ensures a client file is loaded. A missing file, or one that fails to load, is replaced by a
	/// newly created one that is saved at once.
	/// </summary>
	public void CheckSettingFile()
	{
		if (false == ClientFileManager.IsFileExists()) {
			ClientFileManager.CreateClientFile();
			ClientFileManager.SaveClientFile();
		} else {
			if (!ClientFileManager.LoadClientFile()) {
				ClientFileManager.CreateClientFile();
				ClientFileManager.SaveClientFile();
			}
		}
	}

	public void CompleteCheckTerms()
	{
		AndroidLog( "CompleteCheckTerms" );
		ClientFileManager.completeCheckTerms();
	}

	public void SetLastLoginType( eLoginType t )
	{
		AndroidLog( "SetLastLoginType: " + t.ToString());
		ClientFileManager.setLastLoginType( (int)t );
	}

	/// <summary>
	/// Maps a login type to a one-letter code. Any type not listed, such as TYPE_GUEST, falls back
	/// to D, the same code as a device login.
	/// </summary>
	public string GetPlatformCode( eLoginType t )
	{
		if ( t == eLoginType.TYPE_DEVICE ) return "D";
		if ( t == eLoginType.TYPE_FACEBOOK ) return "F";
		if ( t == eLoginType.TYPE_KAKAO ) return "K";
		if ( t == eLoginType.TYPE_NAVER ) return "N";
		if ( t == eLoginType.TYPE_GOOGLE ) return "G";
		if ( t == eLoginType.TYPE_LINE ) return "L";

		if ( t == eLoginType.TYPE_GAMECENTER ) return "I";

		return "D";
	}

	/// <summary>
	/// Marks startup as done. It enables pause handling and clears the new-install flag both in the
	/// client file and in the static field.
	/// </summary>
	public void GameStarted()
	{
		AndroidLog( "GameStarted" );

		bGameStarted = true;
		ClientFileManager.NoNewIntall();
		isNewInstall = false;
	}

	#region 로그인
	// 플랫폼 별 로그인 시작
	public void Request_PlatformLogin(eLoginType loginType, Delegate_PlatformLogin callback)
	{
		// Only Google and Facebook start a real sign-in, and they hand the callback to the plugin.
		// Every other type is answered at once with failure.
		switch (loginType)
		{
			case eLoginType.TYPE_GOOGLE:
				_googlePlayPlugin.Login(callback);
				break;

			case eLoginType.TYPE_FACEBOOK:
				_facebookPlugin.Login(callback);
				break;

			case eLoginType.TYPE_GAMECENTER:
				callback(loginType, false, "can't use gamecenter.");
				break;

			default:
				callback(loginType, false, "Invalid login type: " + (int)loginType);
				break;
		}
	}

	// 계정 정보 설정
	public void SetAccountInfo(eLoginType loginType)
	{
		// Copies the signed-in platform's account ID into the registry user and sets the login
		// type, so it belongs after a successful Request_PlatformLogin. A guest account file is
		// created on first use and then loaded. GameCenter and unlisted types leave the user
		// unchanged.
		switch(loginType)
		{
			case eLoginType.TYPE_GOOGLE:
				Core.Singleton.Get<GameRegistry>().User.Account = _googlePlayPlugin.GoogleAccountInfo.ID;
				Core.Singleton.Get<GameRegistry>().User.LoginType = eLoginType.TYPE_GOOGLE;
				break;

			case eLoginType.TYPE_FACEBOOK:
				Core.Singleton.Get<GameRegistry>().User.Account = _facebookPlugin.FacebookAccountInfo.ID;
				Core.Singleton.Get<GameRegistry>().User.LoginType = eLoginType.TYPE_FACEBOOK;
				break;

			case eLoginType.TYPE_GAMECENTER:
				break;

			case eLoginType.TYPE_GUEST:
				if (!GuestAccountData.IsFileExists())
				{
					GuestAccountData.CreateGeustAccountData();
				}

				Core.Singleton.Get<GameRegistry>().User.Account = GuestAccountData.LoadGuestAccountData();
				Core.Singleton.Get<GameRegistry>().User.LoginType = eLoginType.TYPE_GUEST;
				break;

			default:
				break;
		}
	}
	#endregion
	/// <summary>
	/// Signs out of both plugins whatever the current login was. It records TYPE_LOGOUT and resets
	/// the stored terms agreement, saving the file before the restart popup is shown.
	/// </summary>
	public void Logout()
	{
		AndroidLog("Logout");

		_googlePlayPlugin.Logout();
		_facebookPlugin.Logout();
		
		SetLastLoginType(eLoginType.TYPE_LOGOUT);

		ClientFileManager.Data.completeCheckTerms = false;
		ClientFileManager.SaveClientFile();

		Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Restart(Util.GetStringLanguageTable(51));
	}

	/// <summary>
	/// Signs out of a single platform and, unlike Logout, leaves the client file and the last login
	/// type untouched.
	/// </summary>
	public void PlatformLogout(eLoginType t)
	{
		AndroidLog("PlatformLogout: " + t.ToString());

		switch(t)
		{
			case eLoginType.TYPE_GOOGLE:
				_googlePlayPlugin.Logout();
				break;

			case eLoginType.TYPE_FACEBOOK:
				_facebookPlugin.Logout();
				break;

			case eLoginType.TYPE_GAMECENTER:
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// The ID is a fixed value, and only the offset comes from the device. The offset is a sign
	/// plus hh:mm: UTC+9 gives +09:00, UTC-3:30 gives -03:30, and a zero offset gets no sign,
	/// giving 00:00. Abs is needed because a negative span has negative Hours and Minutes.
	/// </summary>
	public void InitTimeZoneInfo()
	{
		timeZoneID = "Seoul";
		timeZoneOffset = string.Empty;
		TimeSpan timeZoneOffsetTimeSpan = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
		if (timeZoneOffsetTimeSpan < TimeSpan.Zero)
		{
			timeZoneOffset = "-";
		}
		else if (timeZoneOffsetTimeSpan > TimeSpan.Zero)
		{
			timeZoneOffset = "+";
		}
		timeZoneOffset += string.Format("{0:D2}:{1:D2}", Math.Abs(timeZoneOffsetTimeSpan.Hours), Math.Abs(timeZoneOffsetTimeSpan.Minutes));
	}

	/// <summary>
	/// Tears down every GameObject and the Core services before reloading the Begin scene.
	/// GameObject.Destroy only takes effect at the end of the frame, so BeginScene can still be
	/// found below and asked to release its objects.
	/// </summary>
	public void RestartGame()
	{
		AndroidLog("RestartGame");

		foreach (GameObject g in GameObject.FindObjectsOfType<GameObject>())
		{
			GameObject.Destroy(g);
		}

		Core.Presenter.Get<UI_BeforeLoadBundle>().Destroy();
		Core.Destroy();

		// 캐쉬 초기화 되었는지 확인.
		if (null != GameObject.FindObjectOfType<BeginScene>())
		{
			GameObject.FindObjectOfType<BeginScene>().DestoryObjs();
		}

		GC.Collect();
		SceneManager.LoadScene("Begin");
	}


	#region GCM
	public void AddLocalPush(eLocalPushIDs i, string title, string message, int remainTimeSec)
	{
		AndroidLog("AddLocalPush");
		_androidPlugin.AddLocalPush(i, title, message, remainTimeSec);
	}

	public void CancelLocalPush(eLocalPushIDs i)
	{
		AndroidLog("CancelLocalPush");
		_androidPlugin.CancelLocalPush(i);
	}

	/// <summary>
	/// Unity calls this on pause and on resume. Worked example: a pause at 10:00 and a resume at
	/// 10:06 give FiveMinutesAgo as 10:01, which is later than the pause time, so a restart popup
	/// appears instead of a resume. While the resource manager is in any patch state other than
	/// Release or FinalRelease, the resume is skipped and the pause time is discarded.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (true == pauseStatus)
		{
			if (bGameStarted)
			{
				_FocusOutTime = System.DateTime.Now;
				AndroidLog("_FocusOutTime: " + _FocusOutTime.ToString());
				Debug.LogError(_FocusOutTime.ToString());
				Noti_OnPause();
			}
		}
		else
		{
			if (bGameStarted)
			{
				bool isReopen = false;
				if (_FocusOutTime != null)
				{
					System.DateTime FiveMinutesAgo = System.DateTime.Now.AddMinutes(-5);
					if (FiveMinutesAgo > _FocusOutTime)
					{
						isReopen = true;
					}
				}

				// 익스패션 체크중이거나 체크 -> 다운로드 이행중
				if ( Core.Presenter.Get<ResourceManager>().PATCH_TYPE != ResourceManager.PATCHType.Release
					&& Core.Presenter.Get<ResourceManager>().PATCH_TYPE != ResourceManager.PATCHType.FinalRelease)
				{
					isReopen = false;
					_FocusOutTime = null;
					return; 
				}

				// Cleared before branching, so a later resume without a new pause cannot reuse the
				// old time.
				_FocusOutTime = null;

				if (isReopen)
				{
					Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Restart(Util.GetStringLanguageTable(10016));
				}
				else
				{
					Noti_OnResume();
				}
			}
		}
	}

	public void Noti_OnPause()
	{
		AndroidLog("Noti_OnPause");

		if (null != GameUI.instance)
		{
			AndroidLog("Noti_OnPause() - Pause Game");
			GameUI.instance.OpenPauseState();
		}
	}

	/// <summary>
	/// Closes the pause state only while a cutscene is playing or the result window is shown;
	/// otherwise the pause stays open.
	/// </summary>
	public void Noti_OnResume()
	{
		AndroidLog("Noti_OnResume()");

		if (null != GameUI.instance)
		{
			bool isCutscene = null != CutSceneControl.instance ? CutSceneControl.instance.IsCutscenePlaying() : false;
			bool isResultWnd = GameUI.IsShowResultWnd();

			if(true == isCutscene || true == isResultWnd)
			{
				AndroidLog("Noti_OnResume() - Resume Game");
				GameUI.instance.ClosePauseState();
			}
		}
	}
	#endregion

	#region iOS에서 사용하는 푸시토큰

	public void iOS_RequestPushToken()
	{
		Debug.Log("iOS_RequestPushToken()은 ipa에서만 가능");
	}

	// 푸시토큰 복구
	public void iOS_OnReceivePushToken(string token)
	{
		// A null or empty token is rejected before it can replace the stored one.
		if (null == token || token.Length < 1)
		{
			Debug.LogError("Get iOS Push Token Error!!");
			return;
		}

		AndroidLog("Regist iOS Push Token: " + token);
		_gcmToken = token;

		// 전화번호를 사용하지 않으므로 우선 빈값으로 전송
		PhoneNumber = string.Empty;

		// GCM Token 전송
		AndroidMetaDataRegister _register = gameObject.AddComponent<AndroidMetaDataRegister>();
		// On success the register component is destroyed in the callback; on failure it remains on
		// this object.
		StartCoroutine(_register.Start_MetaDataRegister(
			eProtocol.PROTOCOL_SAVE_GCM_TOKEN,
			(isSuccess) =>
			{
				if (false == isSuccess)
				{
					Debug.LogError("iOS Push Token 등록 실패");
				}
				else
				{
					AndroidLog("iOS Token 등록 성공");
					Destroy(_register);
				}
			}));
	}
	#endregion

	#region iOS Purchase
	// iOS-IAP Function
	public void iOS_PurchaseManagerInitialize(List<string> productIDs, OnComplete_Init_iOS_Purchase callback)
	{
		// Both branches report success with error code 0 right away. An empty product list only
		// adds a log line and a native alert first.
		iOS_InitPurchaseCallback = callback;

		if (0 >= productIDs.Count)
		{
			Debug.Log("ProductID 없음");
			IOSMessage.Create("Error", "Need check iOS productID");
			iOS_InitPurchaseCallback(true, 0, string.Empty);
		}
		else { iOS_InitPurchaseCallback(true, 0, string.Empty); }
	}

	/// <summary>
	/// Forwards a later result to the callback stored by iOS_PurchaseManagerInitialize, so that
	/// method must have run first.
	/// </summary>
	public void iOS_OnCompletePurchaseManagerInitialize(bool bSuccess, int errorCode, string errorMessage)
	{
		iOS_InitPurchaseCallback(bSuccess, errorCode, errorMessage);
	}

	/// <summary>
	/// Saves the transaction ID for iOS_PurchaseResult and reports success at once with empty
	/// transaction, product and receipt fields.
	/// </summary>
	public void iOS_Purchase(string productID, string tID, OnComplete_iOS_Purchase callback)
	{
		_tID = tID;
		iOS_PurchaseCallback = callback;
		iOS_PurchaseCallback(true, 0, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
	}

	public void iOS_PurchaseResult(bool bSuccess, int errorCode, string errorMessage, string tID = "", string TransactionIdentifier = "", string ProductIdentifier = "", string Receipt = "")
	{
		// The stored callback is used once and then cleared. Any exception, including a null
		// callback when no purchase is pending, is swallowed.
		try
		{
			iOS_PurchaseCallback(bSuccess, errorCode, errorMessage, _tID, TransactionIdentifier, ProductIdentifier, Receipt);
			iOS_PurchaseCallback = null;
		}
		catch { }
	}

	#endregion

	public void GetRegistIDFA()
	{
	}

	// AndroidMetaData 설정 및 AdID 수신
	public void GetAndroidMetaData(Delegate_GetAndroidMetaData callback)
	{
		AndroidLog("GetAndroidMetaData");
		// The Android plugin answers through three callbacks: the caller's, plus the GCM token and
		// ADID handlers below, which store and register each value.
		_androidPlugin.GetAndroidMetaData(callback, OnComplete_GetGcmToken, OnComplete_GetADID);
	}

	public void OnComplete_GetADID(bool bSuccess, string adid)
	{
		if (!bSuccess)
		{
			Debug.LogError("Get ADID Error!!");
			return;
		}

		AndroidLog("Regist ADID: " + adid);
		_androidADID = adid;

		// ADID Server에 전송
		AndroidMetaDataRegister _register = gameObject.AddComponent<AndroidMetaDataRegister>();
		// This register component is destroyed whether or not the server call succeeds.
		StartCoroutine(_register.Start_MetaDataRegister(
			eProtocol.PROTOCOL_SAVE_ADID,
			(isSuccess) => {
				if (!isSuccess)
				{
					Debug.LogError("ADID 등록 실패");
				}
				else
				{
					AndroidLog("ADID 등록 성공");
				}
				Destroy(_register);
			}
		));
	}
	public void OnComplete_GetGcmToken(bool bSuccess, stGetGCMToken tokenInfo)
	{
		if (!bSuccess)
		{
			Debug.LogError("Get GCM Token Error!!");
			return;
		}
		AndroidLog("Regist GCM Token: " + tokenInfo.strGcmToken);
		_gcmToken = tokenInfo.strGcmToken;

		// GCM Token 전송
		AndroidMetaDataRegister _register = gameObject.AddComponent<AndroidMetaDataRegister>();
		// Here the register component is destroyed only after a successful send.
		StartCoroutine(_register.Start_MetaDataRegister(
			eProtocol.PROTOCOL_SAVE_GCM_TOKEN, 
			(isSuccess) =>{
				if (!isSuccess)
				{
					Debug.LogError("GCM Token 등록 실패");
				}
				else
				{
					AndroidLog("GCM Token 등록 성공");
					Destroy(_register);
				}
			}));
	}
	// IAB 초기화
	public void IAB_Initialize(Delegate_IAB_Initialize callback)
	{
		AndroidLog("IAB_Initialize");
		mIAB_Module.Initialize(callback);
	}

	// 이전 미소비 아이템 갱신
	public void IAB_UpdateConsumeFlow(Delegate_IAB_Flow callback)
	{
		AndroidLog("IAB_UpdateConsumeFlow");
		mIAB_Module.UpdateConsumeFlow(callback);
	}

	// 결제
	public void IAB_PurchaseItem(Delegate_IAB_Flow callback)
	{
		AndroidLog("IAB_PurchaseItem"); 
		// Runs the consume flow first so earlier unconsumed purchases are settled. A failed update
		// is passed straight to the caller, and no purchase flow starts.
		mIAB_Module.UpdateConsumeFlow((UpdateResult) =>
		{
			if (!UpdateResult.bSuccess)
			{
				callback(UpdateResult);
				return;
			}

			mIAB_Module.PurchaseFlow(callback);
		});
	}

	public void OnNotification_UpdateGoogleInventory()
	{
		AndroidLog("OnNotification_UpdateGoogleInventory");
	}
	private void NotiComplete_UpdateGoogleInventory(bool bSuccess)
	{
		if (!bSuccess)
		{
			Debug.LogError("구글 인벤토리 갱신 실패");
			return;
		}

		AndroidLog("구글 인벤토리 갱신 완료");
	}

	/// <summary>
	/// Every log goes through the Android plugin, so any caller, including the pause handler, needs
	/// Initialize to have run.
	/// </summary>
	public void AndroidLog(string log)
	{
		_androidPlugin.AndroidLog(log);
	}

	#region Facebook
	public void Facebook_LogPurchase(float price, string pID)
	{
		_facebookPlugin.LogPurchase(price, pID);
	}

	public bool GetFacebookAuthenticated()
	{
		return _facebookPlugin.GetAuthenticated();
	}

	public void Facebook_AppInvite()
	{
		AndroidLog("Facebook_AppInvite");
	}
	#endregion

	#region GooglePlayPlugin
	public bool GetGoogleAuthenticated()
	{
		return _googlePlayPlugin.GetAuthenticated();
	}

	public void Google_ShowLeaderboard()
	{
		AndroidLog("Google_ShowLeaderboard");
		_googlePlayPlugin.ShowLeaderboard();
	}

	public void Google_UpdateLeaderboard(Type_Google_LeaderBoard a, long value, OnComplete_Bool callback)
	{
		AndroidLog("Google_UpdateLeaderboard");
		_googlePlayPlugin.UpdateLeaderboard(Get_GPGS_ID_LeaderBoard(a), value, callback);
	}

	public void Google_ShowAchievement()
	{
		AndroidLog("Google_ShowAchievement");
		_googlePlayPlugin.ShowAchievement();
	}

	public void Google_UpdateAchievement(Type_Update_Google_Achievement t, Type_Google_Achievement a, int steps, OnComplete_Bool callback)
	{
		AndroidLog("Google_UpdateAchievement");
		_googlePlayPlugin.UpdateAchievement(t, Get_GPGS_ID_Achievement(a), steps, callback);
	}

	#endregion
	#region GooglePlayPlugin ID
	/// <summary>
	/// The switch maps no values, so every achievement type yields an empty string, and that empty
	/// ID is what the update call sends.
	/// </summary>
	public string Get_GPGS_ID_Achievement(Type_Google_Achievement t)
	{
		switch (t)
		{
			default:
				break;
		}
		return string.Empty;
	}

	/// <summary>
	/// As with achievements, every leaderboard type yields an empty ID.
	/// </summary>
	public string Get_GPGS_ID_LeaderBoard(Type_Google_LeaderBoard t)
	{
		switch (t)
		{
			default:
				break;
		}
		return string.Empty;
	}

	// 결제 프로세스 관련
	bool doPurchase = false;
	bool doProc = false;

	public static bool Is_iOS_Review = false; // 유니티 내부 플래그로 IAP필요함. AppStore 심사중에 사용하는 값. 
	public delegate void OnComplete_Bool(bool bSuccess);
	public delegate void OnComplete_String(string value);

	public delegate void OnComplete_Init_iOS_Purchase(bool bSuccess, int errorCode = 0, string errorMessage = "");
	OnComplete_Init_iOS_Purchase iOS_InitPurchaseCallback = null;

	public delegate void OnComplete_iOS_Purchase(bool bSuccess, int errorCode, string errorMessage, string tID, string TransactionIdentifier, string ProductIdentifier, string Receipt);
	OnComplete_iOS_Purchase iOS_PurchaseCallback = null;

	public static int androidVersion = 0; // Android 7.0이상 Notification 설정 uri permission 
	public static bool needRequestPermissions = false; // Update 권한위해 수락/동의 필요, 7.0이상 푸쉬 메시지 받을 수 있는 권한
	public static bool isChkTerms = false;		// 약관동의 결과 체크중인지					
	/// <summary>
	/// Default interval returned by GetUserTokenCheckTerm_Sec until SetUserTokenCheckTerm_Sec
	/// changes it.
	/// </summary>
	float userTokenCheckTerm_Sec = 59.0f;
	#endregion
	private string _androidADID = string.Empty;
	private string _iOS_IDFA = string.Empty;
	private string _gcmToken = string.Empty; 
	private AndroidPlugin _androidPlugin = null;

	private IABv3		mIAB_Module = null;
	private GooglePlayPlugin _googlePlayPlugin = null;
	private FacebookPlugin _facebookPlugin = null;


	private string termsURL = string.Empty;
	private string privacyURL = string.Empty;
	private string cancelURL = string.Empty;

	/// <summary>
	/// Transaction ID saved by iOS_Purchase and passed back by iOS_PurchaseResult in place of the
	/// tID argument that method receives.
	/// </summary>
	private string _tID = string.Empty;
}
