/*
 * Fills the page's labels and sprites from the cached own-clan data in ClanUtil, adds incoming
 * clan chat and system lines to the chat list, and sends typed chat through the lobby scene. Init
 * only calls RefreshUI, so RefreshUI must be called again whenever ClanUtil.myClan changes. The
 * OnClick handlers just open the matching popup through GlobalUI.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.GameNetwork.Data;
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.Clan
{
	/// <summary>
	/// The own clan's page inside MainClan: the clan's name, mark, tier, points, members and notice,
	/// the clan chat, and the buttons that open the clan popups.
	/// </summary>
	public class MainClan_Page : MonoBehaviour
	{
		public UILabel uiClanName;
		public UISprite uiClanMark1;
		public UISprite uiClanMark2;
		public UISprite uiTierMark;
		public UILabel uiTierName;
		public UILabel uiMasterName;
		public UILabel uiMemberCount;
		public UILabel uiWeekPoint;
		public UILabel uiSeasonPoint;
		public UILabel uiClanCoin;
		public UILabel uiNotice;
		public UITextList uiChatting;
		public UIInput uiChatInput;

		public void Init()
		{
			RefreshUI();
		}

		public void RefreshUI()
		{
			// This assumes myClan is set, because a null clan throws on the next line.
			ClanInfo clan = ClanUtil.myClan;
			uiClanName.text = clan.clanName;
			UIUtil.SetClanMarkIcon(clan.clanMarkInfo.ConvertToString(), uiClanMark1, uiClanMark2);
			// The tier mark and the tier name both come from the season points, not the week
			// points.
			uiTierMark.spriteName = ClanUtil.GetTierMark(clan.season_AidPoint);
			uiTierName.text = ClanUtil.GetClanTierString(clan.season_AidPoint);
			uiMasterName.text = clan.masterName;
			uiMemberCount.text = clan.memberCount.ToString();
			uiWeekPoint.text = clan.week_AidPoint.ToString();
			uiSeasonPoint.text = clan.season_AidPoint.ToString();
			uiClanCoin.text = ((long)ClanUtil.myClanSubInfo.clanCoin).ToString();
			uiNotice.text = clan.notice;
		}

		public void OnRecv_Chat(string nickname, string message)
		{
			// Each line shows the nickname in square brackets, followed by the message.
			uiChatting.Add("[" + nickname + "] " + message);
		}

		public void OnRecv_SystemMessage(string message)
		{
			// System lines are wrapped in a BBCode colour so they stand apart from player chat.
			uiChatting.Add(UIUtil.BBColor(message, "21ab99"));
		}

		public void ClearChattingMessage()
		{
			uiChatting.Clear();
		}

		public void OnSubmit_Chat()
		{
			string text = uiChatInput.value;
			LobbyScene scene = Core.ScenePresenter as LobbyScene;
			// If the input is empty, or the current scene isn't the lobby, nothing is sent and the
			// typed text stays in the box.
			if (string.IsNullOrEmpty(text) || scene == null)
			{
				return;
			}
			// The chat channel goes as the byte value of CHAT_CLAN.
			scene.RequestChatMessage((byte)eCHATTING_CONTENTS.CHAT_CLAN, text);
			// The input is cleared only after the request has been issued.
			uiChatInput.value = string.Empty;
		}

		public void OnClick_MemberInfo()
		{
			GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_MemberInfo);
		}

		public void OnClick_Noticeboard()
		{
			GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_Noticeboard);
		}

		public void OnClick_Donation()
		{
			GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_Donation);
		}

		public void OnClick_Market()
		{
			GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_Market);
		}

		public void OnClick_RankInfo()
		{
			GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_RankInfo);
		}

		public void OnClick_Attend()
		{
			GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_PopupAttend);
		}

		public void OnClick_Setting()
		{
			GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_ClanSetting);
		}
	}
}
