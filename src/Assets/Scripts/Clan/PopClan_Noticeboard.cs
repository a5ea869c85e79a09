/*
 * Clan board popup with three tab pages and a shared message label. Entering activates every page,
 * initializes each one with a reference to this popup, resets the tab toggles to the first, and
 * shows only the first page. It then hides the third tab's toggle unless the local user is clan
 * master or admin. OnClick_Tab hides all pages before showing the chosen one, so an index outside
 * 0 to 2 leaves no page visible.
 */
using UnityEngine;

namespace Assets.Scripts.Clan
{
	/*
	클랜 게시판
	 */
	public class PopClan_Noticeboard : PopUpPage
	{
		public static PopClan_Noticeboard instance = null;

		#region 속성 및 멤버 변수
		[System.Serializable]
		public class UI_BasicInfo : ControlHelper
		{
			[HideInInspector] public UILabel				message;				// 게시물 읽기 불가 안내문	

			public override void Init()
			{
				try
				{
					message			= GetUIControl<UILabel>(mainGO, "Message");
				}
				catch
				{

				}
			}
		}

		public UIToggle[]									uiTabButton;

		public PopClan_Noticeboard_Sub1Page					tab1;
		public PopClan_Noticeboard_Sub2Page					tab2;
		public PopClan_Noticeboard_Sub3Page					tab3;

		public UI_BasicInfo									uiBasicInfo;

		#endregion

		void Awake()
		{
			if (instance == null)
				instance = this;

			if (uiBasicInfo != null)
				uiBasicInfo.Init();
		}

		#region 팝업메뉴
		public override void EnterPopUp()
		{
			base.EnterPopUp();

			// 모든 탭을 켜준다.
			tab1.gameObject.SetActive(true);
			tab2.gameObject.SetActive(true);
			tab3.gameObject.SetActive(true);

			// Pages are activated before Init and hidden again by OnClick_Tab(0), so each page is
			// initialized while active even though only one stays shown.
			tab1.Init(this);
			tab2.Init(this);
			tab3.Init(this);

			Assets.Scripts.Utility.Util.InitRadioBtnControl(uiTabButton, 0);

			OnClick_Tab(0);

			// 운영진
			bool bMasterOrAdmin				= ClanUtil.myClan.IsClanMaster() || ClanUtil.myClan.IsClanAdmin();
			// Only the toggle is hidden; tab3 is still activated and initialized for every user.
			uiTabButton[2].gameObject.SetActive(bMasterOrAdmin);
		}

		public override void ClosePopUp()
		{
			if (GetComponent<TweenHelper>() != null)
				GetComponent<TweenHelper>().Reset();

			if (GlobalUI.instance != null)
				GlobalUI.instance.PopUpClose(EPopUpMenu.PopClan_Noticeboard);
		}
		#endregion

		#region 메시지
		/// <summary>
		/// The label stays visible until this is called again with false.
		/// </summary>
		public void ShowMessage(bool bShow, string errMsg = "")
		{
			uiBasicInfo.message.gameObject.SetActive(bShow);
			uiBasicInfo.message.text		= errMsg;
		}
        #endregion

        #region 버튼 이벤트 모음
        public void OnClick_Tab(int n)
		{
			// 모든 탭 페이지를 끈다.
			tab1.gameObject.SetActive(false);
			tab2.gameObject.SetActive(false);
			tab3.gameObject.SetActive(false);

            // 보여줄 탭 페이지를 오픈한다.
            if (n == 0)
			{
				tab1.gameObject.SetActive(true);
				tab1.OnClick_Tab();
			}
			else if(n == 1)
			{
				tab2.gameObject.SetActive(true);
				tab2.OnClick_Tab();
			}
			else if(n == 2)
			{
				tab3.gameObject.SetActive(true);
				tab3.OnClick_Tab();
			}
		}

		public void OnClick_Close()
		{
			ClosePopUp();
		}
        #endregion
    }
}
