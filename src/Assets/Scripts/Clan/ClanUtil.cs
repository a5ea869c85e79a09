/*
 * Holds the local player's clan state in static fields and turns clan data into display values.
 * These values are mark sprite names and palette colors, tier grades derived from a season
 * aid-point total, and localized position, join-type, rank, history and error strings.
 * SystemMessage builds a line from a server clan update and pushes it to the main clan screen and
 * the chat popup, while ParseErrCode shows a message popup for a server error code. HasClan,
 * IsMyClan and the reward and attendance checks read myClan and myClanSubInfo, so those must be
 * filled first. The validation helpers return an error string, where an empty string means the
 * input passed.
 */
namespace Assets.Scripts.Clan
{
	using Assets.Scripts.Cores;
	using Assets.Scripts.User;
	using Assets.Scripts.Utility;

	using UnityEngine;

	using System.Collections.Generic;

	public static class ClanUtil
    {
		#region Data
		/// <summary>
		/// Shared by every check below; HasClan and IsMyClan depend on its IsValid result and its
		/// clid.
		/// </summary>
		public static ClanInfo myClan = new ClanInfo();
		public static MyClanSubInfo myClanSubInfo = new MyClanSubInfo();		// 내 클랜에만 유효함.
		public static Dictionary<long, bool> myMemberOnlineList = new Dictionary<long, bool>();

		/// <summary>
		/// Fill colors for the first mark layer, 15 entries; GetMarkColor indexes it directly by
		/// the stored byte, and GetMaxSampleCount reports 15 for Mark1_Color to match its length.
		/// </summary>
		public static Color32[] mark1_Colors = new Color32[]
		{
			new Color32(240, 240, 240, 255),		// 흰색
			new Color32(242, 40, 56, 255),		// 빨간색
			new Color32(204, 84, 31, 255),		// 주황색
			new Color32(255, 129, 68, 255),		// 살구색
			new Color32(255, 243, 123, 255),		// 노랑살색
			new Color32(221, 221, 1, 255),		// 노란초록색
			new Color32(129, 186, 73, 255),		// 연두색
			new Color32(0, 196, 142, 255),		// 초록색
			new Color32(138, 199, 255, 255),		// 하늘색
			new Color32(56, 125, 220, 255),		// 파란색
			new Color32(74, 114, 150, 255),		// 파란회색
			new Color32(137, 56, 185, 255),		// 보라색
			new Color32(242, 141, 211, 255),		// 핑크
			new Color32(242, 109, 112, 255),		// 장미색
			new Color32(147, 136, 130, 255),		// 회색
		};

		/// <summary>
		/// Second-layer palette with the same length and entry order as mark1_Colors, so one color
		/// index picks the matching hue in either layer.
		/// </summary>
		public static Color32[] mark2_Colors = new Color32[]
		{
			new Color32(243, 243, 243, 255),		// 흰색
			new Color32(195, 9, 23, 255),		// 빨간색
			new Color32(164, 54, 5, 255),		// 주황색
			new Color32(201, 85, 28, 255),		// 살구색
			new Color32(239, 209, 32, 255),		// 노랑살색
			new Color32(160, 160, 0, 255),		// 노란초록색
			new Color32(91, 146, 42, 255),		// 연두색
			new Color32(0, 142, 104, 255),		// 초록색
			new Color32(0, 174, 255, 255),		// 하늘색
			new Color32(50, 107, 184, 255),		// 파란색
			new Color32(99, 122, 144, 255),		// 파란회색
			new Color32(129, 89, 152, 255),		// 보라색
			new Color32(182, 92, 156, 255),		// 핑크
			new Color32(191, 112, 114, 255),		// 장미색
			new Color32(172, 172, 172, 255),		// 회색
		};
		#endregion// Data


		#region Method
		public static bool HasClan()
		{
			return myClan.IsValid();
		}

		/// <summary>
		/// Zero is the only clan id treated as none; any other value counts as valid without
		/// checking that such a clan exists.
		/// </summary>
		public static bool IsValid(uint clid) { return clid != 0; }
		/// <summary>
		/// Returns false whenever the player has no clan, even if clid equals the stored id.
		/// </summary>
		public static bool IsMyClan(uint clid)
		{
			return HasClan() && clid == myClan.clid;
		}

		/// <summary>
		/// Converts a server clan update into text, then shows it on the main clan screen if that
		/// is open and in the chat popup under title string 5003. ALL passes value through
		/// unchanged; every other type formats it as a history line.
		/// </summary>
		public static void SystemMessage(CLAN_UPDATE_TYPE type, string value)
		{
			string strSystemMessage = value;
			if (type != CLAN_UPDATE_TYPE.ALL)
			{
				// 서버에서 지원하지 않을때
				if (string.IsNullOrEmpty(value))
				{
					// A non-ALL update with no value stops here, so nothing reaches either screen.
					return;
				}

				// 그것이 아닐 때에는 파라매터 갈아치우기
				eClanHistoryEvent append = eClanHistoryEvent.Count;
				switch (type)
				{
					case CLAN_UPDATE_TYPE.CUT_JOIN: append = eClanHistoryEvent.Join; break;
					case CLAN_UPDATE_TYPE.CUT_LEAVE: append = eClanHistoryEvent.Leave; break;
					case CLAN_UPDATE_TYPE.CUT_MASTER_CHANGED: append = eClanHistoryEvent.Master_Changed; break;
					case CLAN_UPDATE_TYPE.CUT_ADMIN1_CHANGED: append = eClanHistoryEvent.Admin1_Changed; break;
					case CLAN_UPDATE_TYPE.CUT_ADMIN2_CHANGED: append = eClanHistoryEvent.Admin2_Changed; break;
					case CLAN_UPDATE_TYPE.CUT_ADMIN3_CHANGED: append = eClanHistoryEvent.Admin3_Changed; break;
					case CLAN_UPDATE_TYPE.CUT_KICK: append = eClanHistoryEvent.Kick; break;
				}

				// For example, CUT_KICK maps to Kick, which formats localized string 5037 with
				// value as its argument.
				strSystemMessage = GetHistoryString(append, value);
			}
			else
			{
				strSystemMessage = value;
			}

			if (MainClan.instance != null)
			{
				MainClan.instance.OnRecv_SystemMessage(strSystemMessage);
			}

			// When no chat popup instance exists, the popup is opened and closed at once, before
			// the check below, which adds the message only if an instance is then present.
			if (PopChat.instance == null)
			{
				GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Chat);
				PopChat.instance.ClosePopUp();
			}

			if (PopChat.instance != null)
			{
				string strTitle = Util.GetStringLanguageTable(5003);
				PopChat.instance.SetChattingMsg(1, strTitle, strSystemMessage, 1, 1L);
			}
		}

		public static void ClearChattingMessage()
		{
			if (MainClan.instance != null)
			{
				MainClan.instance.ClearChattingMessage();
			}
		}

		/// <summary>
		/// Sprite numbers are 1-based and padded to two digits: Mark1 with index 0 gives
		/// Icon_ClanF01, and Mark2 with index 9 gives Icon_ClanB10. The color mark types and any
		/// other type return an empty string.
		/// </summary>
		public static string GetMarkSprite(eClanMarkType type, int index)
		{
			string spriteName = string.Empty;
			if (type == eClanMarkType.Mark1)
			{
				spriteName = "Icon_ClanF" + (index + 1).ToString("D2");
			}
			else if (type == eClanMarkType.Mark2)
			{
				spriteName = "Icon_ClanB" + (index + 1).ToString("D2");
			}
			return spriteName;
		}

		/// <summary>
		/// An index of 15 or more is past either palette, so the lookup throws inside the try and
		/// the exception is swallowed. The result then falls back to white, as it does for any mark
		/// type not listed.
		/// </summary>
		public static Color GetMarkColor(eClanMarkType type, byte index)
		{
			try
			{
				if (type == eClanMarkType.Mark1 || type == eClanMarkType.Mark1_Color)
					return mark1_Colors[(int)index];
				else if (type == eClanMarkType.Mark2 || type == eClanMarkType.Mark2_Color)
					return mark2_Colors[(int)index];
			}
			catch { }
			return Color.white;
		}

		/// <summary>
		/// Number of selectable choices for each mark part; any other type gives 0.
		/// </summary>
		public static int GetMaxSampleCount(eClanMarkType type)
		{
			if (type == eClanMarkType.Mark1)			return 20;
			else if (type == eClanMarkType.Mark1_Color)		return 15;
			else if (type == eClanMarkType.Mark2)			return 10;
			else if (type == eClanMarkType.Mark2_Color)		return 15;
			
			return 0;
		}

		/// <summary>
		/// Returns the message for the first rule that fails, or an empty string when the name
		/// passes. The checks run in this order: empty, length from 2 to 8 characters, prohibited
		/// words under the nickname filter, then the nickname character rules. A 9-character name
		/// stops at the length message before the word filter runs.
		/// </summary>
		public static string VerifyClanName(string name)
		{
			if (string.IsNullOrEmpty(name))
				return Util.GetStringLanguageTable(5004);// "클랜명을 입력하세요.";
			if (name.Length < 2 || name.Length > 8)
				return Util.GetStringLanguageTable(5005);// "클랜명은 2자에서 8자까지만 가능합니다.";
			if (ProhibitWordFilter.IsContainProhibitWord(name, ProhibitWordFilter.EFilterType.Nick))
				return Util.GetStringLanguageTable(5006);// "클랜명에 사용할 수 없는 단어가 포함되어 있습니다.";
			if (UIUtil.IsPossibleNick(name) == false)
				return Util.GetStringLanguageTable(139);// "사용할 수 없는 닉네임 입니다.";

			return string.Empty;
		}

		/// <summary>
		/// Casts the tier enum to int to pick the icon, so the icon lookup depends on eClanTier's
		/// numeric values.
		/// </summary>
		public static string GetTierMark(uint season_AidPoint)
		{
			eClanTier grade = GetTierGrade(season_AidPoint);
			return UIUtil.GetTierIconString((int)grade);
		}

		/// <summary>
		/// Any grade without a case falls back to string 373.
		/// </summary>
		public static string GetClanTierString(uint season_AidPoint)
		{
			switch (GetTierGrade(season_AidPoint))
			{
				case eClanTier.Bronze:		return Util.GetStringLanguageTable(9160);
				case eClanTier.Silver:		return Util.GetStringLanguageTable(9161);
				case eClanTier.Gold:		return Util.GetStringLanguageTable(9162);
				case eClanTier.Platinum:	return Util.GetStringLanguageTable(9163);
				case eClanTier.Diamond:		return Util.GetStringLanguageTable(9164);
				case eClanTier.Master:		return Util.GetStringLanguageTable(9165);
			}
			return Util.GetStringLanguageTable(373);
		}

		public static Color GetTierColor(uint season_AidPoint)
		{
			switch (GetTierGrade(season_AidPoint))
			{
				case eClanTier.Bronze:		return new Color(0.8f, 0.5f, 0.2f);
				case eClanTier.Silver:		return new Color(0.75f, 0.75f, 0.75f);
				case eClanTier.Gold:		return new Color(1f, 0.84f, 0f);
				case eClanTier.Platinum:	return new Color(0.75f, 0.94f, 0.45f);
				case eClanTier.Diamond:		return new Color(0.35f, 0.69f, 1f);
				case eClanTier.Master:		return new Color(1f, 0.5f, 0f);
			}
			return Color.white;
		}

		/// <summary>
		/// Maps the season aid-point total to a tier by descending thresholds, each inclusive:
		/// 22500 Silver, 87000 Gold, 165000 Platinum, 315000 Diamond, 525000 Master, and anything
		/// lower Bronze. For example, 100000 is at least 87000 but below 165000, so it is Gold.
		/// </summary>
		public static eClanTier GetTierGrade(uint season_AidPoint)
		{
			{
				if (season_AidPoint >= 525000u)
					return eClanTier.Master;
				if (season_AidPoint >= 315000u)
					return eClanTier.Diamond;
				if (season_AidPoint >= 165000u)
					return eClanTier.Platinum;
				if (season_AidPoint >= 87000u)
					return eClanTier.Gold;
				if (season_AidPoint >= 22500u)
					return eClanTier.Silver;
				return eClanTier.Bronze;
			}
		}

		/// <summary>
		/// Returns the threshold of the tier above the current one, using the same bounds as
		/// GetTierGrade. For example, 100000 points returns 165000, and 0 means the total is
		/// already Master. Keep both methods' thresholds in step when changing either.
		/// </summary>
		public static int GetNextTierScore(uint season_AidPoint)
		{
			if (season_AidPoint >= 525000u)
				return 0;
			else if (season_AidPoint >= 315000u)
				return (int)525000u;
			else if (season_AidPoint >= 165000u)
				return (int)315000u;
			else if (season_AidPoint >= 87000u)
				return (int)165000u;
			else if (season_AidPoint >= 22500u)
				return (int)87000u;
			else
				return (int)22500u;
		}

		/// <summary>
		/// Casts the raw grade to eClanPosition; values with no case fall through to string 338,
		/// the same text as Admin3.
		/// </summary>
		public static string GetPositionString(int positionGrade)
		{
			switch ((eClanPosition)positionGrade)
			{
				case eClanPosition.Master:	return Util.GetStringLanguageTable(335); //'군단장'
				case eClanPosition.Admin1:	return Util.GetStringLanguageTable(336); //'염역단장'
				case eClanPosition.Admin2:	return Util.GetStringLanguageTable(337); //'여단장'
				case eClanPosition.Admin3:	return Util.GetStringLanguageTable(338); //'대대장'
				case eClanPosition.Admin:	return Util.GetStringLanguageTable(339); //'중대장'
				case eClanPosition.Member:	return Util.GetStringLanguageTable(340); //'대원'
			}
			return Util.GetStringLanguageTable(338); //'대대장'
		}

		/// <summary>
		/// Unknown join types show the same text as Closed (347).
		/// </summary>
		public static string GetJoinTypeString(int joinType)
		{
			switch ((eClanJoinType)joinType)
			{
				case eClanJoinType.Closed:		return Util.GetStringLanguageTable(347); //'모집 중단'
				case eClanJoinType.Free:		return Util.GetStringLanguageTable(348); //'즉시 가입'
				case eClanJoinType.Approval:	return Util.GetStringLanguageTable(349); //'가입 승인'
			}
			return Util.GetStringLanguageTable(347); //'모집 중단'
		}

		/// <summary>
		/// The rank index is cast to eRankType; values with no case fall back to the RCT string
		/// 5010.
		/// </summary>
		public static string GetJoinRankNameString(int rankIndex)
		{
			switch ((eRankType)rankIndex)
			{
				case eRankType.RCT:	return Util.GetStringLanguageTable(5010); //"신병 훈련병"
				case eRankType.PVT:	return Util.GetStringLanguageTable(5011); //"훈련 이병"
				case eRankType.PFC:	return Util.GetStringLanguageTable(5012); //"일병"
				case eRankType.CPL:	return Util.GetStringLanguageTable(5013); //"상병"
				case eRankType.SGT:	return Util.GetStringLanguageTable(5014); //"병장"
				case eRankType.SSG:	return Util.GetStringLanguageTable(5015); //"하사"
				case eRankType.SFC:	return Util.GetStringLanguageTable(5016); //"중사"
				case eRankType.MSG:	return Util.GetStringLanguageTable(5017); //"상사"
				case eRankType.CSM:	return Util.GetStringLanguageTable(5018); //"원사"
				case eRankType.LT2:	return Util.GetStringLanguageTable(5019); //"임관전 소위"
				case eRankType.LT1:	return Util.GetStringLanguageTable(5020); //"임관전 중위"
				case eRankType.CPT:	return Util.GetStringLanguageTable(5021); //"대위"
				case eRankType.MAJ:	return Util.GetStringLanguageTable(5022); //"소령"
				case eRankType.LTC:	return Util.GetStringLanguageTable(5023); //"중령"
				case eRankType.COL:	return Util.GetStringLanguageTable(5024); //"대령"
				case eRankType.BG:	return Util.GetStringLanguageTable(5025); //"준장"
				case eRankType.MG:	return Util.GetStringLanguageTable(5026); //"소장"
				case eRankType.LTG:	return Util.GetStringLanguageTable(5027); //"중장"
				case eRankType.GEN:	return Util.GetStringLanguageTable(5028); //"대장"
				case eRankType.GA:	return Util.GetStringLanguageTable(5029); //"원수"
			}
			return Util.GetStringLanguageTable(5010); //"신병 훈련병"
		}

		/// <summary>
		/// Formats a localized template with value. Events without a case, including Count, give an
		/// empty string, which SystemMessage still passes on to both screens.
		/// </summary>
		public static string GetHistoryString(eClanHistoryEvent type, string value)
		{
			switch (type)
			{
				case eClanHistoryEvent.Master_Changed:		return Util.GetIntLanguageTable(5030, value);		// "{0}님이 군단장을 맡았습니다.";
				case eClanHistoryEvent.Admin1_Changed:		return Util.GetIntLanguageTable(5031, value);		// "{0}님이 염역단장을 맡았습니다.";
				case eClanHistoryEvent.Admin2_Changed:		return Util.GetIntLanguageTable(5032, value);		// "{0}님이 여단장을 맡았습니다.";
				case eClanHistoryEvent.Admin3_Changed:		return Util.GetIntLanguageTable(5033, value);		// "{0}님이 대대장을 맡았습니다.";
				case eClanHistoryEvent.Admin_Changed:		return Util.GetIntLanguageTable(5034, value);		// "{0}님이 중대장을 맡았습니다.";
				case eClanHistoryEvent.Join:				return Util.GetIntLanguageTable(5035, value);		// "{0}님이 클랜에 가입하였습니다.";
				case eClanHistoryEvent.Leave:				return Util.GetIntLanguageTable(5036, value);		// "{0}님이 클랜에서 탈퇴하였습니다.";
				case eClanHistoryEvent.Kick:				return Util.GetIntLanguageTable(5037, value);		// "{0}님이 강제 탈퇴 되었습니다.";
				case eClanHistoryEvent.Tier_Upgrade:		return Util.GetIntLanguageTable(5038, value);		// "클랜이 {0} 등급으로 승급했습니다.";
			}
			return string.Empty;
		}
		#endregion// Method

		/// <summary>
		/// Passes no fallback text, so an unmapped code shows the popup with an empty message.
		/// </summary>
		public static void ParseErrCode(eErrorCode errorCode)
		{
			ParseErrCode(string.Empty, errorCode);
		}
		/// <summary>
		/// SUCCESS doubles as "not supplied" and is replaced by the logic error code from
		/// WebProcessor's last response, so passing SUCCESS explicitly behaves like omitting the
		/// argument. Codes without a case use defaultMsg, and the popup is shown in every case.
		/// </summary>
		public static void ParseErrCode(string defaultMsg, eErrorCode errorCode = eErrorCode.SUCCESS)
		{
			string msg = string.Empty;
			if (errorCode == eErrorCode.SUCCESS)
				errorCode = Core.Presenter.Get<WebProcessor>().RecvInfo.logicErrorCode;

			switch (errorCode)
			{
				case eErrorCode.ERR_BAN_NICKNAME: msg = Util.GetStringLanguageTable(9004); break;
				case eErrorCode.ERR_CLAN_ALREADY_JOIN_REQ: msg = Util.GetStringLanguageTable(5039); break;
				case eErrorCode.ERR_CLAN_DUPLICATE_CLANNAME: msg = Util.GetStringLanguageTable(9003); break;
				case eErrorCode.ERR_CLAN_BREAKOUT_MEMBER_EXIST: msg = Util.GetStringLanguageTable(9027); break;
				case eErrorCode.ERR_CLAN_BREAKOUT_NOT_MASTER: msg = Util.GetStringLanguageTable(5040); break;
				case eErrorCode.ERR_CLAN_OVER_JOIN_COUNT: msg = Util.GetStringLanguageTable(5041); break;
				case eErrorCode.ERR_CLAN_NOT_MASTER_OR_ADMIN: msg = Util.GetStringLanguageTable(5040); break;
				case eErrorCode.ERR_CLAN_MASTER_LEAVE_ERROR: msg = Util.GetStringLanguageTable(5042); break;
				case eErrorCode.ERR_CLAN_NOT_MEMBER: msg = Util.GetStringLanguageTable(5043); break;
				case eErrorCode.ERR_CLAN_NOT_JOIN: msg = Util.GetStringLanguageTable(5044); break;
				case eErrorCode.ERR_CLAN_MYCLAN_EXIST: msg = Util.GetStringLanguageTable(5045); break;
				case eErrorCode.ERR_CLAN_NOT_CREATE_GOLD: msg = Util.GetStringLanguageTable(123); break;
				case eErrorCode.ERR_CLAN_NOT_CREATE_LEVEL: msg = Util.GetStringLanguageTable(5046); break;
				case eErrorCode.ERR_CLAN_OVER_JOINREQ_USER: msg = Util.GetStringLanguageTable(5047); break;
				case eErrorCode.ERR_CLAN_NOT_FOUND_USER: msg = Util.GetStringLanguageTable(5048); break;
				case eErrorCode.ERR_CLAN_OVER_MEMBER_NOT_JOIN: msg = Util.GetStringLanguageTable(5049); break;
				case eErrorCode.ERR_CLAN_OVER_MEMBER_COUNT: msg = Util.GetStringLanguageTable(5050); break;
				case eErrorCode.ERR_CLAN_NOT_JOIN_LEVEL: msg = Util.GetStringLanguageTable(5051); break;
				case eErrorCode.ERR_CLAN_OVER_DAILY_AID: msg = Util.GetStringLanguageTable(5052); break;
				case eErrorCode.ERR_CLAN_OVER_AID_REWARD: msg = Util.GetStringLanguageTable(5053); break;
				case eErrorCode.ERR_CLAN_LACK_AIDPOINT: msg = Util.GetStringLanguageTable(5054); break;
				case eErrorCode.ERR_CLAN_OVER_SHOP_REFRESH_COUNT: msg = Util.GetStringLanguageTable(5055); break;
				case eErrorCode.ERR_CLAN_LACK_CLANCOIN: msg = Util.GetStringLanguageTable(5056); break;
				case eErrorCode.ERR_CLAN_OVER_SHOP_BUY_COUNT: msg = Util.GetStringLanguageTable(5057); break;
			}
			if (string.IsNullOrEmpty(msg))
			{
				msg = defaultMsg;
			}
			GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, msg);
		}

		/// <summary>
		/// The player's rank index, derived from their level, must be at least joinRank; for
		/// example, currRank 3 against joinRank 5 is rejected. After that, any joinType other than
		/// 0 passes.
		/// </summary>
		public static bool CheckEnableJoin(int joinRank, int joinType)
		{
			User user = Core.Singleton.Get<GameRegistry>().User;
			int currRank = UIUtil.GetCurrRankIndex(user.Level);
			if (currRank < joinRank) return false;
			if (joinType == 0)	// 모집 중단
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// An empty result means the message is acceptable. The character check runs before the
		/// prohibited-word check, so only the text for the first failure is returned.
		/// </summary>
		public static string CheckMessageString(string message)
		{
			string msg = string.Empty;
			if (UIUtil.IsPossibleNickEx(message) == false)
				msg = Util.GetStringLanguageTable(5062);
			else if (ProhibitWordFilter.IsContainProhibitWord(message, ProhibitWordFilter.EFilterType.Nick))
				msg = Util.GetStringLanguageTable(5063);// "입력할 수 없는 단어가 포함되어 있습니다.";

			return msg;
		}

		// ========================================================================== //
		/* ANCHOR: 화면막기 겸 창 닫기
		 * BlindUI(true) -> Close Popup -> BlindUI(false) */
		public static void BlindUI(bool bShow)
		{
			// Returns quietly while the global UI is absent, so such calls neither show nor hide
			// the blocker.
			if (GlobalUI.instance == null)
				return;

			if (bShow)
			{
				GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_AlphaStop);
			}
			else
			{
				GlobalUI.instance.PopUpClose(EPopUpMenu.PopClan_AlphaStop);
			}
		}

		/// <summary>
		/// Closes each clan popup whose instance exists and whose GameObject is active, leaving
		/// inactive or never-created popups alone. A new clan popup must be added here to be
		/// covered.
		/// </summary>
		public static void CloseAllPopups()
		{
			if (PopClan_ChangeMark.instance != null && PopClan_ChangeMark.instance.gameObject.activeSelf)												PopClan_ChangeMark.instance.ClosePopUp();
			if (PopClan_ClanSetting.instance != null && PopClan_ClanSetting.instance.gameObject.activeSelf)												PopClan_ClanSetting.instance.ClosePopUp();
			if (PopClan_MemberInfo.instance != null && PopClan_MemberInfo.instance.gameObject.activeSelf)													PopClan_MemberInfo.instance.ClosePopUp();
			if (PopClan_MemberManagement.instance != null && PopClan_MemberManagement.instance.gameObject.activeSelf)										PopClan_MemberManagement.instance.ClosePopUp();
			if (PopClan_Noticeboard.instance != null && PopClan_Noticeboard.instance.gameObject.activeSelf)												PopClan_Noticeboard.instance.ClosePopUp();
			if (PopClan_PopupAttend.instance != null && PopClan_PopupAttend.instance.gameObject.activeSelf)													PopClan_PopupAttend.instance.ClosePopUp();
			if (PopClan_PopupBreakup.instance != null && PopClan_PopupBreakup.instance.gameObject.activeSelf)												PopClan_PopupBreakup.instance.ClosePopUp();
			if (PopClan_PopupClanName.instance != null && PopClan_PopupClanName.instance.gameObject.activeSelf)												PopClan_PopupClanName.instance.ClosePopUp();
			if (PopClan_PopupMainNotice.instance != null && PopClan_PopupMainNotice.instance.gameObject.activeSelf)											PopClan_PopupMainNotice.instance.ClosePopUp();
			if (PopClan_PopupMenuJoin.instance != null && PopClan_PopupMenuJoin.instance.gameObject.activeSelf)												PopClan_PopupMenuJoin.instance.ClosePopUp();
			if (PopClan_PopupNotice.instance != null && PopClan_PopupNotice.instance.gameObject.activeSelf)												PopClan_PopupNotice.instance.ClosePopUp();
			if (PopClan_PopupReward.instance != null && PopClan_PopupReward.instance.gameObject.activeSelf)													PopClan_PopupReward.instance.ClosePopUp();
			if (PopClan_Market.instance != null && PopClan_Market.instance.gameObject.activeSelf)															PopClan_Market.instance.ClosePopUp();
			if (PopClan_RankingRewardInfo.instance != null && PopClan_RankingRewardInfo.instance.gameObject.activeSelf)										PopClan_RankingRewardInfo.instance.ClosePopUp();
		}
		// ========================================================================== //

		public static int GetShopRefreshCost(int refreshCount)
		{
			// The first three refreshes (counts 0 to 2) are free; after that they cost 10, 20 and
			// 40, then 60 for every refresh from count 6 on. Negative counts also return 0.
			if (refreshCount >= 6) return 60;
			if (refreshCount == 5) return 40;
			if (refreshCount == 4) return 20;
			if (refreshCount == 3) return 10;
			return 0;
		}

		/// <summary>
		/// Aid-point milestones of 100, 250 and 400 unlock one, two and three rewards. Returns true
		/// when the daily total has unlocked more rewards than clanRewardCount has claimed, and
		/// false when the player has no clan. For example, 260 points with one reward claimed
		/// passes the 250 check (1 &lt; 2), while 260 with two claimed does not.
		/// </summary>
		public static bool CheckRemainAidPointRewards()
		{
			if (HasClan() == false) return false;
			bool hasReward = false;
			uint daily_AidPoint = myClanSubInfo.daily_AidPoint;
			int rewardCount = (int)myClanSubInfo.clanRewardCount;
			if (daily_AidPoint >= 400 && rewardCount < 3) hasReward = true;
			if (daily_AidPoint >= 250 && rewardCount < 2) hasReward = true;
			if (daily_AidPoint >= 100 && rewardCount < 1) hasReward = true;
			return hasReward;
		}
		/// <summary>
		/// True only when the player is in a clan and the attendance flag in myClanSubInfo is still
		/// false.
		/// </summary>
		public static bool CheckRemainAttendance()
		{
			if (HasClan() == false) return false;
			return myClanSubInfo.bAttendanceChecked == false;
		}
    }
}
