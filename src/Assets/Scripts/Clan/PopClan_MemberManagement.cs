/*
 * Shows one clan member's details and the management actions the local user may take on them, then
 * carries out the chosen action against the server. A caller first stores the member through
 * InitData. EnterPopUp then caches friendship and fills the labels and the role-gated buttons. The
 * role and kick buttons only open a confirmation box that records the chosen action. Its OK
 * handler starts a coroutine that re-checks roles, blocks input with BlindUI, awaits the web
 * request, broadcasts a clan update on success and finally closes the popup through
 * OnRecv_Management. Friend and visit actions skip the confirmation box and close the popup when
 * they finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using Assets.Scripts.GameNetwork;

namespace Assets.Scripts.Clan
{
	public class PopClan_MemberManagement : PopUpPage
	{
		/// <summary>
		/// Set by the first Awake to run and not cleared by ClosePopUp, so it keeps referring to
		/// this component after the popup closes.
		/// </summary>
		public static PopClan_MemberManagement instance										= null;

        /// <summary>
        /// Holds the labels for the member's nickname and join date and for the clan's master and
        /// three admin names, all found under mainGO.
        /// </summary>
        [System.Serializable]
        public class UI_BasicInfo : ControlHelper
        {
            [HideInInspector] public UILabel				nickname;
			[HideInInspector] public UILabel				joinDate;
            [HideInInspector] public UILabel				masterName;
			[HideInInspector] public UILabel				admin1Name;
			[HideInInspector] public UILabel				admin2Name;
			[HideInInspector] public UILabel				admin3Name;

			public override void Init()
            {
                // An exception from any lookup is swallowed, leaving that label and every label
                // assigned after it null.
                try
                {
					nickname			= GetUIControl<UILabel>(mainGO, "Nickname/Txt_Nickname");
					joinDate			= GetUIControl<UILabel>(mainGO, "ClanJoinDate/Txt_ClanJoinDate");
					masterName			= GetUIControl<UILabel>(mainGO, "Master_Bt/Txt");
					admin1Name			= GetUIControl<UILabel>(mainGO, "Admin1_Bt/Txt");
					admin2Name			= GetUIControl<UILabel>(mainGO, "Admin2_Bt/Txt");
					admin3Name			= GetUIControl<UILabel>(mainGO, "Admin3_Bt/Txt");
				}
                catch
                {

                }
            }
        }

		/// <summary>
		/// Pairs an active object and a greyed-out object for one action button. SetEnable shows
		/// exactly one of the two, and Init starts in the disabled state so no action is offered
		/// before RefreshUI_ButtonInfo runs.
		/// </summary>
		[System.Serializable]
		public class UI_ButtonInfo : ControlHelper
		{
			[HideInInspector] public GameObject				enable_Bt;
			[HideInInspector] public GameObject				disabled_Bt;

			public override void Init()
			{
				try
				{
					enable_Bt			= GetUIGameObject(mainGO, "Enable_Bt");
					disabled_Bt			= GetUIGameObject(mainGO, "Disabled_Bt");

					SetEnable(false);
				}
				catch
				{

				}
			}

			public void SetEnable(bool bEnable)
			{
				enable_Bt.SetActive(bEnable);
				disabled_Bt.SetActive(!bEnable);
			}
		}

		/// <summary>
		/// Each value is the index of that action's entry in uiButtonInfo, so the inspector array
		/// must follow this order, and RefreshUI_ButtonInfo enables buttons by walking the indices
		/// in this order. Count also serves as the "no pending action" value of UI_Messagebox.type.
		/// </summary>
		public enum eButtonInfo
		{
			Friend = 0,
			Visit,
			Kick,
			Master,
			Admin1,
			Admin2,
			Admin3,
			Member,

			Count,
		}


		/// <summary>
		/// Confirmation box shared by the role and kick actions; type records which action OK will
		/// run.
		/// </summary>
		[System.Serializable]
		public class UI_Messagebox : ControlHelper
		{
			[HideInInspector] public UILabel				msg_Txt;

			[HideInInspector] public eButtonInfo			type;

			public override void Init()
			{
				try
				{
					msg_Txt				= GetUIControl<UILabel>(mainGO, "Msg_Txt");
				}
				catch
				{

				}
			}
		}


		public UI_BasicInfo									uiBasicInfo;
		public UI_ButtonInfo[]								uiButtonInfo;
		public UI_Messagebox								uiMessagebox;


		/// <summary>
		/// Static, so every instance shares it. InitData must set it before EnterPopUp, because
		/// ShowMessagebox and the refresh methods read it without a null check; ClosePopUp clears
		/// it.
		/// </summary>
		static ClanMemberInfo								MemberInfo { get; set; }
		/// <summary>
		/// Cached once in EnterPopUp, so a friendship change made while the popup is open is not
		/// seen until the popup is entered again.
		/// </summary>
		bool												IsMyFriend { get; set; }

		public static void InitData(ClanMemberInfo info)
		{
			MemberInfo		= info;
		}

		/// <summary>
		/// uiButtonInfo must be assigned in the inspector because its Length is read
		/// unconditionally, while null entries are skipped here.
		/// </summary>
		void Awake()
		{
			if (instance == null)
				instance = this;

			if (uiBasicInfo != null)
				uiBasicInfo.Init();

			for (var i = 0; i < uiButtonInfo.Length; ++i)
			{
				if (uiButtonInfo[i] != null)
					uiButtonInfo[i].Init();
			}

			if (uiMessagebox != null)
				uiMessagebox.Init();
		}
		/// <summary>
		/// Hides any confirmation left over from a previous opening. IsMyFriend is computed before
		/// RefreshUI because the button refresh reads it to disable Friend.
		/// </summary>
		public override void EnterPopUp()
		{
			base.EnterPopUp();

			ShowMessagebox(false);

			if(MemberInfo != null)
				IsMyFriend = UIUtil.IsFriendStateForUser(MemberInfo.usn);

			RefreshUI();
		}

		/// <summary>
		/// MemberInfo is cleared after GlobalUI is asked to close, so any work that still needs the
		/// member, such as the request callbacks, must finish before this call.
		/// </summary>
		public override void ClosePopUp()
		{
			if (GetComponent<TweenHelper>() != null)
				GetComponent<TweenHelper>().Reset();

			if (GlobalUI.instance != null)
				GlobalUI.instance.PopUpClose(global::EPopUpMenu.PopClan_MemberManagement);

			MemberInfo = null;
		}

		void InitUI()
		{

		}

		void RefreshUI()
		{
			RefreshUI_BasicInfo();

			RefreshUI_ButtonInfo();
		}

		/// <summary>
		/// Each role slot shows the clan's name for it, or the language-table placeholder when that
		/// name is empty or the user has no clan.
		/// </summary>
		void RefreshUI_BasicInfo()
		{
			string emptyString				= Util.GetStringLanguageTable(9011);

			uiBasicInfo.nickname.text		= MemberInfo.nickname;
			uiBasicInfo.joinDate.text		= MemberInfo.joinDate.ToString("yyyy-MM-dd");

			if (ClanUtil.HasClan())
			{
				// > Master
				if (string.IsNullOrEmpty(ClanUtil.myClan.masterName))
					uiBasicInfo.masterName.text		= emptyString;
				else
					uiBasicInfo.masterName.text		= ClanUtil.myClan.masterName;

				// > Admin(1~3)
				if (string.IsNullOrEmpty(ClanUtil.myClan.admin1Name))
					uiBasicInfo.admin1Name.text		= emptyString;
				else
					uiBasicInfo.admin1Name.text		= ClanUtil.myClan.admin1Name;

				if (string.IsNullOrEmpty(ClanUtil.myClan.admin2Name))
					uiBasicInfo.admin2Name.text		= emptyString;
				else
					uiBasicInfo.admin2Name.text		= ClanUtil.myClan.admin2Name;

				if (string.IsNullOrEmpty(ClanUtil.myClan.admin3Name))
					uiBasicInfo.admin3Name.text		= emptyString;
				else
					uiBasicInfo.admin3Name.text		= ClanUtil.myClan.admin3Name;
			}
			else
			{
				uiBasicInfo.masterName.text		= emptyString;
				uiBasicInfo.admin1Name.text		= emptyString;
				uiBasicInfo.admin2Name.text		= emptyString;
				uiBasicInfo.admin3Name.text		= emptyString;
			}
		}

		/// <summary>
		/// Starts with every button disabled and returns with nothing enabled when the member is
		/// the local user. Otherwise it enables a run of buttons according to the user's role, then
		/// switches off the ones that do not fit the member's role.
		/// </summary>
		void RefreshUI_ButtonInfo()
		{
			// 초기화
			for (var i = 0; i < uiButtonInfo.Length; ++i)
				uiButtonInfo[i].SetEnable(false);

			Assets.Scripts.User.User user	= Core.Singleton.Get<GameRegistry>().User;
			if (user.USN == MemberInfo.usn)
				return;

			bool me_ClanMaster			= ClanUtil.myClan.IsClanMaster(user.NickName);
			bool me_ClanAdmin			= ClanUtil.myClan.IsClanAdmin(user.NickName);

			// > 일반 길드원
			//	- 친구신청
			//	- 방문하기
			// > 길드 부단장
			//	- 친구신청
			//	- 방문하기
			//	- 추방하기
			// > 길드 단장
			//	- 친구신청
			//	- 방문하기
			//	- 길드원 추방
			//	- 길드원 조직 변경
			
			// 기본 버튼
			// : 친구신청 / 방문하기 / 추방하기
			for (var i = 0; i < uiButtonInfo.Length; ++i)
			{
				// The button at index i is enabled before the test, so the break keeps it. An
				// ordinary member gets Friend and Visit (0 to 1), an admin gets Friend, Visit and
				// Kick (0 to 2), and a master never breaks and gets every button.
				uiButtonInfo[i].SetEnable(true);

				if (me_ClanMaster == false && me_ClanAdmin == false)
				{
					if (i == (int)eButtonInfo.Visit)
						break;
				}
				else
				{
					if (me_ClanMaster == false && i == (int)eButtonInfo.Kick)
						break;
				}
			}

			// 단장이나 부단장이면 추가 버튼 생성
			// : 조직 배정
			bool u_ClanMaster			= ClanUtil.myClan.IsClanMaster(MemberInfo.nickname);
			bool u_ClanAdmin			= ClanUtil.myClan.IsClanAdmin(MemberInfo.nickname);

			// 내 친구여부
			if (IsMyFriend)
				uiButtonInfo[(int)eButtonInfo.Friend].SetEnable(false);

			// 나는 부단장이나 단장이므로 조직 관리 권한이 있음
			if (me_ClanMaster)
			{
				// 길드원 단장이 아니면 조직 관리 버튼을 표시
				if (u_ClanMaster == false)
				{
					// 길드원이 부단장이면 : 단장 위임 또는 길드원으로 강등
					if (u_ClanAdmin)
					{
						// Of the role buttons this leaves Master and Member, so an admin can be
						// handed the master role or demoted. Friend, Visit and Kick stay as the
						// loop set them.
						uiButtonInfo[(int)eButtonInfo.Admin1].SetEnable(false);
						uiButtonInfo[(int)eButtonInfo.Admin2].SetEnable(false);
						uiButtonInfo[(int)eButtonInfo.Admin3].SetEnable(false);
					}
					else // 길드원이 부단장도 아니면서, 단장도 아니면 : 부단장 단장으로 승급
					{
						// An ordinary member keeps Master and Admin1 to Admin3 and loses Member,
						// since they cannot be demoted further.
						uiButtonInfo[(int)eButtonInfo.Member].SetEnable(false);
					}
				}
			}
			else if (me_ClanAdmin)
			{
				// 길드원이 부단장이거나 단장이면 : 추방 불가
				if (u_ClanMaster || u_ClanAdmin)
				{
					// An admin viewing the master or another admin is left with only Friend and
					// Visit, because Kick was the only extra button the loop gave an admin.
					uiButtonInfo[(int)eButtonInfo.Kick].SetEnable(false);
				}
			}
		}

		/// <summary>
		/// Always clears the text and records type, so a call with false resets the box to no
		/// pending action (Count). Text is built only when the box is shown for a real action. The
		/// colour-wrapped nickname is passed into the language-table format.
		/// </summary>
		void ShowMessagebox(bool bShow, eButtonInfo type = eButtonInfo.Count)
        {
            uiMessagebox.mainGO.SetActive(bShow);
            uiMessagebox.msg_Txt.text		= string.Empty;
			uiMessagebox.type				= type; 

			string nickname					= UIUtil.BBColor(MemberInfo.nickname, "e3a51a");
			if (bShow && type != eButtonInfo.Count)
			{
				// 임페리얼 마스터
				if ( type == eButtonInfo.Master)
				{
					string iStringText		= Util.GetIntLanguageTable(9012, nickname);
					string note				= Util.GetStringLanguageTable(9013);

					// The inline tags show the note on its own line in its own colour and
					// subscript size, and the closing [-] restores the colour before the whole
					// message is wrapped again.
					string message			= iStringText + "[f53b3b][sub]\n" + note + "[/sub][-]";
					uiMessagebox.msg_Txt.text		= UIUtil.BBColor(message, "a4d2fc");
				}
				// 임페리얼 나이트
				else if ( type == eButtonInfo.Admin1 || type == eButtonInfo.Admin2 || type == eButtonInfo.Admin3)
				{
					// Admin1 to Admin3 each map to their own position name, which fills the second
					// argument of text 9014.
					string position			= string.Empty;
					if ( type == eButtonInfo.Admin1)
						position			= Util.GetStringLanguageTable(336);
					else if ( type == eButtonInfo.Admin2)
						position			= Util.GetStringLanguageTable(337);
					else if ( type == eButtonInfo.Admin3)
						position			= Util.GetStringLanguageTable(338);

					string iStringText		= Util.GetIntLanguageTable(9014, nickname, position);
					string note				= Util.GetStringLanguageTable(9015);

					string message			= iStringText + "[808080][sub]\n" + note + "[/sub][-]";
					uiMessagebox.msg_Txt.text		= UIUtil.BBColor(message, "a4d2fc");
				}
				// 임페리얼 워리어
				else if( type == eButtonInfo.Member)
				{
					string iStringText		= Util.GetIntLanguageTable(9016, nickname);
					uiMessagebox.msg_Txt.text		= UIUtil.BBColor(iStringText, "a4d2fc");
				}
				// 추방
				else if ( type == eButtonInfo.Kick)
				{
					string iStringText		= Util.GetIntLanguageTable(9017, nickname);
					uiMessagebox.msg_Txt.text		= UIUtil.BBColor(iStringText, "a4d2fc");
				}
			}
		}

		void OnSend_AppointMaster()
		{
			StartCoroutine(_OnSend_AppointMaster());
		}

		/// <summary>
		/// If a confirm-time check fails, the box is hidden but the popup stays open. On success a
		/// CUT_MASTER_CHANGED update carrying the member's usn and nickname is broadcast and a
		/// message is shown. On failure the error text is built around the master position name.
		/// </summary>
		IEnumerator _OnSend_AppointMaster()
		{
			// 일단 내 클랜인지 검사 (자기 클랜이 아닌 길드원의 경우 해당 UI의 버튼에 대한 동적 제어가 팝업호출 클라이언트가 아닌 다른 곳에서 접근될 수 있음으로
			//	 최종 정보의 결과와 다를 수 있으므로 체크하여 출력 시점의 최신 정보를 참조하도록 보정)
			if (ClanUtil.myClan.IsValid() == false)
			{
				ShowMessagebox(false);

				yield break;
			}

			Assets.Scripts.User.User user		= Core.Singleton.Get<GameRegistry>().User;
			bool me_ClanMaster					= ClanUtil.myClan.IsClanMaster(user.NickName);
			{
				if (me_ClanMaster == false)
				{
					ShowMessagebox(false);

					ClanUtil.ParseErrCode(eErrorCode.ERR_CLAN_CANT_MISMATCH_AUTH);

					yield break;
				}
			}

			bool	isSuccess		= false;

			ClanUtil.BlindUI(true);
			// The callback only records the outcome. OnRecv_Management runs after the request
			// coroutine finishes, so MemberInfo is still set inside the callback, and BlindUI
			// stays on until the popup has been told to close.
			yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanAppointMaster(MemberInfo.usn,
				(bool bSuccess) =>
				{
					isSuccess			= bSuccess;

					if (isSuccess)
					{
						NetUtil.OnSend_NG_CLAN_UPDATE_REQ(MemberInfo.usn, MemberInfo.nickname, CLAN_UPDATE_TYPE.CUT_MASTER_CHANGED);
						string nickname				= UIUtil.BBColor(MemberInfo.nickname, "e3a51a");
						string iStringText			= Util.GetIntLanguageTable(5030, nickname);
						GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, iStringText);
					}
					else
					{
						string position					= Util.GetStringLanguageTable(335);
						string errCode					= Util.GetIntLanguageTable(5065, position);
						ClanUtil.ParseErrCode(errCode, eErrorCode.ERR_UI_CONTROL);
					}
					return;
				}));

			OnRecv_Management(isSuccess);
			ClanUtil.BlindUI(false);
		}

		void OnSend_AppointAdmin(eButtonInfo type)
		{
			StartCoroutine(_OnSend_AppointAdmin(type));
		}

		/// <summary>
		/// Handles both promotion to an admin slot and demotion back to member, chosen by type. The
		/// target's role is read from the current clan data at confirm time.
		/// </summary>
		IEnumerator _OnSend_AppointAdmin(eButtonInfo type)
		{
			// 일단 내 클랜인지 검사 (자기 클랜이 아닌 길드원의 경우 해당 UI의 버튼에 대한 동적 제어가 팝업호출 클라이언트가 아닌 다른 곳에서 접근될 수 있음으로
			//	 최종 정보의 결과와 다를 수 있으므로 체크하여 출력 시점의 최신 정보를 참조하도록 보정)
			if (ClanUtil.myClan.IsValid() == false)
			{
				ShowMessagebox(false);

				yield break;
			}

			Assets.Scripts.User.User user		= Core.Singleton.Get<GameRegistry>().User;
			bool me_ClanMaster					= ClanUtil.myClan.IsClanMaster(user.NickName);
			{
				if (me_ClanMaster == false)
				{
					ShowMessagebox(false);

					ClanUtil.ParseErrCode(eErrorCode.ERR_CLAN_CANT_MISMATCH_AUTH);

					yield break;
				}
			}

			// 선택한 클라이언트의 유효성 검사
			bool u_ClanMaster					= ClanUtil.myClan.IsClanMaster(MemberInfo.nickname);
			bool u_ClanAdmin1					= ClanUtil.myClan.IsClanAdmin(MemberInfo.nickname, eClanPosition.Admin1);
			bool u_ClanAdmin2					= ClanUtil.myClan.IsClanAdmin(MemberInfo.nickname, eClanPosition.Admin2);
			bool u_ClanAdmin3					= ClanUtil.myClan.IsClanAdmin(MemberInfo.nickname, eClanPosition.Admin3);
			bool u_ClanAdmin					= u_ClanAdmin1 || u_ClanAdmin2 || u_ClanAdmin3;
			
			// 대상이 임페리얼 마스터인지 확인
			if ( u_ClanMaster)
			{
				// The master is neither given nor removed from an admin slot here: the box is
				// hidden and the popup stays open.
				ShowMessagebox(false);

				yield break;
			}

			// 입력값 초기화
			long target_usn					= MemberInfo.usn;
			int adminIndex					= 0;
			string bb_nickname				= UIUtil.BBColor(MemberInfo.nickname, "e3a51a");
			// msg is built before the request so the success callback only has to show it, and
			// position_string is reused for the failure text.
			string msg						= string.Empty;
			string position_string			= string.Empty;

			// 임페리얼 워리어로 강등 : 현재 임페리얼 나이트(1~3)을 임페리얼 전사로 강등 처리
			bool bDemoteMember				= type == eButtonInfo.Member;
			{
				// 대상의 직위만 반환하면 됨
				if (bDemoteMember)
				{
					// Demotion takes the slot index from the member's current admin slot. If they
					// hold no slot, the coroutine ends without hiding the box or contacting the
					// server.
					if (u_ClanAdmin1	)			adminIndex		= 1;
					else if (u_ClanAdmin2)			adminIndex		= 2;
					else if (u_ClanAdmin3)			adminIndex		= 3;
					else							yield break;

					// Sending usn 0 with the slot index empties that slot; for example, a member
					// in Admin2 gives the request (0, 2).
					target_usn				= 0;
					position_string			= Util.GetStringLanguageTable(340);
					msg						= Util.GetIntLanguageTable(5066, bb_nickname, position_string);
				}
				// 임페리얼 워리어 → 임페리얼 나이트 : 특정 유저를 임페리얼 나이트(1~3)로 고양
				else
				{
					// 대상이 임페리얼 나이트인지 먼저 체크
					if ( u_ClanAdmin)
					{
						// A member who already holds any admin slot is not moved into another one.
						ShowMessagebox(false);

						yield break;
					}

					// OnClick_Messagebox_OK only passes Admin1 to Admin3 or Member here, so on
					// this branch adminIndex becomes 1, 2 or 3.
					if			(type == eButtonInfo.Admin1)
					{
						adminIndex					= 1;
						position_string				= Util.GetStringLanguageTable(336);
					}
					else if (type == eButtonInfo.Admin2)
					{
						adminIndex					= 2;
						position_string				= Util.GetStringLanguageTable(337);
					}
					else if (type == eButtonInfo.Admin3)
					{
						adminIndex					= 3;
						position_string				= Util.GetStringLanguageTable(338);
					}

					msg						= Util.GetIntLanguageTable(5067, bb_nickname, position_string);
				}
			}
			
			
			bool	isSuccess		= false;

			ClanUtil.BlindUI(true);
			yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanAppointAdmin(target_usn, adminIndex,
				(bool bSuccess) =>
				{
					isSuccess			= bSuccess;

					if (isSuccess)
					{
						// 강등
						if(bDemoteMember)
						{
							// The demotion broadcast names the emptied slot with usn 0 and an
							// empty nickname, matching the request. For example, an emptied Admin2
							// slot gives CUT_ADMIN2_CHANGED.
							CLAN_UPDATE_TYPE demote			= CLAN_UPDATE_TYPE.CUT_UNKNOWN;
							if (adminIndex == 1)				demote = CLAN_UPDATE_TYPE.CUT_ADMIN1_CHANGED;
							else if (adminIndex == 2)			demote = CLAN_UPDATE_TYPE.CUT_ADMIN2_CHANGED;
							else if (adminIndex == 3)			demote = CLAN_UPDATE_TYPE.CUT_ADMIN3_CHANGED;

							NetUtil.OnSend_NG_CLAN_UPDATE_REQ(0, string.Empty, demote);
						}
						// 승급
						else
						{
							CLAN_UPDATE_TYPE promotion		= CLAN_UPDATE_TYPE.CUT_UNKNOWN;
							if (adminIndex == 1)				promotion = CLAN_UPDATE_TYPE.CUT_ADMIN1_CHANGED;
							else if (adminIndex == 2)			promotion = CLAN_UPDATE_TYPE.CUT_ADMIN2_CHANGED;
							else if (adminIndex == 3)			promotion = CLAN_UPDATE_TYPE.CUT_ADMIN3_CHANGED;

							NetUtil.OnSend_NG_CLAN_UPDATE_REQ(MemberInfo.usn, MemberInfo.nickname, promotion);
						}

						GlobalUI.instance.PopUpClick(global::EPopUpMenu.POP_Message, msg);
					}
					else
					{
						string errCode			= Util.GetIntLanguageTable(5065, position_string);
						ClanUtil.ParseErrCode(errCode, eErrorCode.ERR_UI_CONTROL);
					}
					return;
				}));

			OnRecv_Management(isSuccess);
			ClanUtil.BlindUI(false);
		}

		void OnSend_Kick()
		{
			StartCoroutine(_OnSend_Kick());
		}

		/// <summary>
		/// At confirm time the user must be master or admin. An admin is stopped from kicking the
		/// master or another admin, while no target check applies to a master. On success a
		/// CUT_KICK update is broadcast for the member.
		/// </summary>
		IEnumerator _OnSend_Kick()
		{
			// 일단 내 클랜인지 검사 (자기 클랜이 아닌 길드원의 경우 해당 UI의 버튼에 대한 동적 제어가 팝업호출 클라이언트가 아닌 다른 곳에서 접근될 수 있음으로
			//	 최종 정보의 결과와 다를 수 있으므로 체크하여 출력 시점의 최신 정보를 참조하도록 보정)
			if (ClanUtil.myClan.IsValid() == false)
			{
				ShowMessagebox(false);

				yield break;
			}

			Assets.Scripts.User.User user		= Core.Singleton.Get<GameRegistry>().User;
			bool me_ClanMaster					= ClanUtil.myClan.IsClanMaster(user.NickName);
			bool me_ClanAdmin					= ClanUtil.myClan.IsClanAdmin(user.NickName);
			{
				if (me_ClanMaster == false && me_ClanAdmin == false)
				{
					ShowMessagebox(false);

					ClanUtil.ParseErrCode(eErrorCode.ERR_CLAN_CANT_MISMATCH_AUTH);

					yield break;
				}
			}

			// 선택한 클라이언트의 유효성 검사
			bool u_ClanMaster					= ClanUtil.myClan.IsClanMaster(MemberInfo.nickname);
			bool u_ClanAdmin					= ClanUtil.myClan.IsClanAdmin(MemberInfo.nickname);

			// 권한 없이 부단장이 단장을, 또는 부단장이 다른 부단장을 강제 퇴출 시도한 경우 종료
			if (me_ClanAdmin)
			{
				if (u_ClanMaster || u_ClanAdmin)
				{
					ShowMessagebox(false);

					yield break;
				}
			}
			
			bool	isSuccess		= false;

			ClanUtil.BlindUI(true);
			yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanMemberKick(MemberInfo.usn,
				(bool bSuccess) => 
				{
					string bb_nickname			= UIUtil.BBColor(MemberInfo.nickname, "e3a51a");

					isSuccess					= bSuccess;

					if (isSuccess)
					{
						NetUtil.OnSend_NG_CLAN_UPDATE_REQ(MemberInfo.usn, MemberInfo.nickname, CLAN_UPDATE_TYPE.CUT_KICK);

						string iStringText		= Util.GetIntLanguageTable(9018, bb_nickname);
						GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, iStringText);
					}
					else
					{
						string position			= Util.GetIntLanguageTable(9019, bb_nickname);
						ClanUtil.ParseErrCode(position, eErrorCode.ERR_UI_CONTROL);
					}
					return;
				}));

			OnRecv_Management(isSuccess);
			ClanUtil.BlindUI(false);
		}

		/// <summary>
		/// A known friend gets the existing-friend error and the popup closes without a request.
		/// IsMyFriend here is the value cached on entry.
		/// </summary>
		void OnSend_FriendInvite()
		{
			if(IsMyFriend == true)
			{
				UIUtil.CheckFriendErrorCode(eErrorCode.ERR_EXIST_FRIEND_LIST, MemberInfo.nickname);
				ClosePopUp();

				return;
			}

			StartCoroutine(_OnSend_FriendInvite());
		}

		/// <summary>
		/// The popup closes after the request whatever its result. On failure, the error shown is
		/// read from GameRegistry.errCode_Friend rather than from the callback.
		/// </summary>
		IEnumerator _OnSend_FriendInvite()
		{
			ClanUtil.BlindUI(true);
			yield return StartCoroutine
			(
				Core.Presenter.Get<SFManager>().AddFriend(MemberInfo.usn, false,
				(bool bSuccessed) =>
				{
					if (bSuccessed)
					{
						string nickname			= UIUtil.BBColor(MemberInfo.nickname, "e3a51a");
						string iStringText		= Util.GetIntLanguageTable(9020, nickname);
						GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, iStringText);
					}
					else
					{
						UIUtil.CheckFriendErrorCode(Core.Singleton.Get<GameRegistry>().errCode_Friend, MemberInfo.nickname);
					}
					return;
				}
			));
			ClanUtil.BlindUI(false);

			ClosePopUp();
		}

		void OnSend_VisitUser()
		{
			StartCoroutine(_OnSend_VisitUser());
		}

		/// <summary>
		/// Only a successful friend-info fetch leads to the visit: the member info popup is closed,
		/// isFriendPage is set, and the lobby changes to Inventory with MainClan passed as the
		/// previous page. Either way the input block is lifted and this popup closes.
		/// </summary>
		IEnumerator _OnSend_VisitUser()
		{
			bool isSuccess					= false;

			ClanUtil.BlindUI(true);
			yield return StartCoroutine
			(
				Core.Presenter.Get<SFManager>().Get_FriendInfo(MemberInfo.usn,
				(bool bSuccess) =>
				{
					isSuccess				= bSuccess;
					return;
				}
			));

			if (isSuccess)
			{
				// 방문 시 PopClan_MemberInfo 닫기
				if (PopClan_MemberInfo.instance != null)
					PopClan_MemberInfo.instance.ClosePopUp();

				LobbyUI.instance.isFriendPage	= true;
				LobbyUI.instance.ChangeQueuePageLockPrev(ELobbyPage.Inventory, ELobbyPage.MainClan);
			}
			else
			{
				string nickname				= UIUtil.BBColor(MemberInfo.nickname, "e3a51a");
				string iStringText			= Util.GetIntLanguageTable(9021, nickname);
				GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, iStringText);
			}

			ClanUtil.BlindUI(false);
			ClosePopUp();
		}

		/// <summary>
		/// Runs after every management request. On success it reloads the member list, but only if
		/// PopClan_MemberInfo is open. It then always hides the box and closes the popup, which
		/// also clears MemberInfo.
		/// </summary>
		void OnRecv_Management(bool isSuccess)
		{
			if (isSuccess)
			{
				// 관리 후 리스트 갱신
				// 열린 상태일 때만 갱신
				if (PopClan_MemberInfo.instance != null &&
					PopClan_MemberInfo.instance.gameObject.activeSelf == true)
					PopClan_MemberInfo.instance.OnSend_MemberList();
			}

			ShowMessagebox(false);

			ClosePopUp();
		}

		#region 버튼 이벤트 모음
		public void OnClick_Close()
		{
			ClosePopUp();
		}
		public void OnClick_FriendInvite()
		{
			OnSend_FriendInvite();
		}
		public void OnClick_Visit()
		{
			OnSend_VisitUser();
		}
		/// <summary>
		/// The role and kick buttons only open the confirmation box; the request itself is sent
		/// from OnClick_Messagebox_OK.
		/// </summary>
		public void OnClick_ClanMaster()
		{
			ShowMessagebox(true, eButtonInfo.Master);
		}
		public void OnClick_ClanAdmin1()
		{
			ShowMessagebox(true, eButtonInfo.Admin1);
		}
		public void OnClick_ClanAdmin2()
		{
			ShowMessagebox(true, eButtonInfo.Admin2);
		}
		public void OnClick_ClanAdmin3()
		{
			ShowMessagebox(true, eButtonInfo.Admin3);
		}
		public void OnClick_ClanMember()
		{
			ShowMessagebox(true, eButtonInfo.Member);
		}
		public void OnClick_Kick()
		{
			ShowMessagebox(true, eButtonInfo.Kick);
		}
		/// <summary>
		/// Dispatches on the action stored by ShowMessagebox. When the type is Count, meaning
		/// nothing is pending, OK does nothing.
		/// </summary>
		public void OnClick_Messagebox_OK()
		{
			eButtonInfo type			= uiMessagebox.type;
			if (type == eButtonInfo.Master)
				OnSend_AppointMaster();
			else if (type == eButtonInfo.Admin1 ||
					 type == eButtonInfo.Admin2 ||
					 type == eButtonInfo.Admin3 ||
					 type == eButtonInfo.Member)
				OnSend_AppointAdmin(type);
			else if (type == eButtonInfo.Kick)
				OnSend_Kick();
		}
		public void OnClick_Messagebox_Cancel()
		{
			ShowMessagebox(false);
		}
		#endregion
	}
}
