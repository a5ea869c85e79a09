/*
 * Runs the clan attendance check as soon as the popup is entered. The request coroutine blocks
 * input and marks attendance as checked in ClanUtil.myClanSubInfo whether or not the request
 * succeeded. Only when it succeeded and the server's logic error code is SUCCESS does it copy the
 * clan's and the user's aid points and clan coin from the response and refresh MainClan if that
 * exists. In every case it then updates quest progress from the daily aid point before unblocking
 * input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Assets.Scripts.Cores;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Quest;

namespace Assets.Scripts.Clan
{
	public class PopClan_PopupAttend : PopUpPage
	{
		public static PopClan_PopupAttend instance = null;

		void Awake()
		{
			if (instance == null)
				instance = this;
		}
		public override void EnterPopUp()
		{
			base.EnterPopUp();

			OnSend_ClanAttendance();
			// RefreshUI is called as soon as the coroutine first yields, so it does not wait for
			// the attendance response.
			RefreshUI();
		}

		public override void ClosePopUp()
		{
			if (GetComponent<TweenHelper>() != null)
				GetComponent<TweenHelper>().Reset();

			if (GlobalUI.instance != null)
				GlobalUI.instance.PopUpClose(EPopUpMenu.PopClan_PopupAttend);
		}

		void RefreshUI()
		{

		}

		public void OnSend_ClanAttendance()
		{
			StartCoroutine(_OnSend_ClanAttendance());
		}

		IEnumerator _OnSend_ClanAttendance()
		{
			bool	isSuccess		= false;

			ClanUtil.BlindUI(true);
			yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanAttendance(
				(bool bSuccess) =>
				{
					isSuccess			= bSuccess;

					ClanUtil.myClanSubInfo.bAttendanceChecked			= true;
					return;
				}));
			if (isSuccess)
			{
				// 서버 정보 확인
				WebProcessor.RecvStatus	status			= Core.Presenter.Get<WebProcessor>().RecvInfo;
				if (status.logicErrorCode == eErrorCode.SUCCESS)
				{
					// 출석체크 관련 점수 정보 확보
					ClanUtil.myClan.week_AidPoint		= status.result.GetValue<uint>("clan_aid_point_weekly", 0);
					ClanUtil.myClan.season_AidPoint		= status.result.GetValue<uint>("clan_aid_point_season", 0);

					ClanUtil.myClanSubInfo.daily_AidPoint		= status.result.GetValue<uint>("aid_point_daily", 0);
					ClanUtil.myClanSubInfo.week_AidPoint		= status.result.GetValue<uint>("aid_point_weekly", 0);
					ClanUtil.myClanSubInfo.season_AidPoint		= status.result.GetValue<uint>("aid_point_season", 0);
					ClanUtil.myClanSubInfo.clanCoin				= status.result.GetValue<long>("clan_coin", 0);

					// 메인 클랜 팝업이 열려 있다면 점수에 대하여 바로 새로 고침
					if (MainClan.instance != null)
						MainClan.instance.RefreshUI_Simple();
				}
			}

			// This reads daily_AidPoint as it stands after the request, so when the request fails
			// the quest update gets the previously stored value.
			yield return StartCoroutine(MissionCore.instance.UpdateQuestInfo_Coroutine(new Quest.Quest_Data[] 
				{
					new Quest_CheckValueData(ENewCondition.Get_Item,
								(int)ClanUtil.myClanSubInfo.daily_AidPoint, 5811)
				}
			));

			ClanUtil.BlindUI(false);
		}

		#region 버튼 이벤트 모음
		public void OnClick_Close()
		{
			ClosePopUp();
		}
		#endregion
	}
}
