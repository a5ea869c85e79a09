/*
 * Lobby page that shows either the player's clan page or the clan list, depending on whether the
 * player has a clan or is visiting one. Entering the page resets the static visitClan, hides both
 * subpages and starts a coroutine that requests the clan name and then the clan info while the UI
 * is blinded; when it finishes, RefreshUI picks the subpage. Visiting copies a ClanInfo into
 * visitClan, and ending a visit, joining or closing resets it. Chat and system messages are
 * forwarded to the clan page.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Cores;
using Assets.Scripts;
using Assets.Scripts.GameNetwork;
using Assets.Scripts.User;
using Assets.Scripts.Utility;

namespace Assets.Scripts.Clan
{
    public class MainClan : LobbyPage
    {
        public MainClan_Page clanPage;
        public MainClan_ListPage clanListPage;

		public MainClan()
		{

		}

		/// <summary>
		/// Awake sets this only when it is still null, so a later MainClan never replaces the first
		/// one.
		/// </summary>
		public static MainClan instance = null;

		private void Awake()
		{
			if (instance == null)
			{
				instance = this;
			}
		}

		/// <summary>
		/// Static and shared, so a visited clan is kept across pages until Init clears it on enter,
		/// close, end of visit or join.
		/// </summary>
		public static ClanInfo visitClan = new ClanInfo();

		public override void EnterPage()
		{
            ClanUtil.BlindUI(false);
            base.EnterPage();
            pageOpen = true;
            visitClan.Init();

            // Both subpages stay hidden until the fetch coroutine calls RefreshUI and shows one of
            // them.
            clanPage.gameObject.SetActive(false);
            clanListPage.gameObject.SetActive(false);

            OnSend_MyClanInfo(false, false);
		}

		public override void ClosePage()
		{
            ClanUtil.CloseAllPopups();
            visitClan.Init();

			base.ClosePage();
		}

		public override void ChangeTargetPage()
		{
			base.ChangeTargetPage();
		}

        public void OnVisitClan(ClanInfo clanInfo)
        {
            visitClan.CopyFrom(clanInfo);

            RefreshUI();
        }

        public void OnEndVisit()
        {
            visitClan.Init();            

            clanPage.gameObject.SetActive(false);
            clanListPage.gameObject.SetActive(true);
        }

        public void OnJoinClan(bool bBroadcast)
        {
            ClanUtil.CloseAllPopups();

            if (clanPage != null)
                clanPage.gameObject.SetActive(true);
            if(clanListPage != null)
                clanListPage.gameObject.SetActive(false);

            visitClan.Init();

            OnSend_MyClanInfo(true, bBroadcast);
        }

		public void RefreshUI()
		{
			// The clan page wins when the player has a clan or is visiting a valid clan; otherwise
			// the list is shown and re-initialised.
			if (ClanUtil.HasClan() || visitClan.IsValid())
			{
                clanPage.gameObject.SetActive(true);
                clanListPage.gameObject.SetActive(false);

                {
                    clanPage.Init();
                }
            }
			else
			{
                clanPage.gameObject.SetActive(false);
                clanListPage.gameObject.SetActive(true);

                {
                    clanListPage.Init();
                }
            }
		}

        public void RefreshUI_Simple()
        {
            // Does nothing while this page is inactive, and even when active it refreshes only the
            // clan page, never the list.
            if (this.gameObject.activeSelf == false)
                return;

            if(clanPage.gameObject.activeSelf)
            {
                clanPage.RefreshUI();
            }
        }

        private void OnSend_MyClanInfo(bool bFirstJoin, bool bBroadcast)
        {
            StartCoroutine(_OnSend_MyClanInfo(bFirstJoin, bBroadcast));
        }

        /// <summary>
        /// The info request runs only if the name request succeeded. If the info request fails, it
        /// shows a message and closes the page, yet RefreshUI and the final unblind still run
        /// afterwards.
        /// </summary>
        IEnumerator _OnSend_MyClanInfo(bool bFirstJoin, bool bBroadcast)
        {
            bool isSuccess = false;

            ClanUtil.BlindUI(true);

            yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetMyClanName(
                (bSuccess) =>
                {
                    isSuccess = bSuccess;
                })
            );

            if (isSuccess)
            {
                yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetMyClanInfo(
                    (bSuccess) =>
                    {
                        isSuccess = bSuccess;
                        if (isSuccess == false)
                        {
                            ClanUtil.BlindUI(false);

                            string strMessage = Util.GetStringLanguageTable(9048);
                            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, strMessage);
                            OnClick_Close();
                        }
                    })
                );
            }

            // Only a successful first join that asked for a broadcast sends the join update.
            // EnterPage passes false for both flags, so entering the page never broadcasts.
            if(isSuccess && bFirstJoin == true && bBroadcast == true)
            {
                User.User user = Core.Singleton.Get<GameRegistry>().User;
                NetUtil.OnSend_NG_CLAN_UPDATE_REQ((long)user.USN, user.NickName, CLAN_UPDATE_TYPE.CUT_JOIN, 1);
            }

            RefreshUI();
            ClanUtil.BlindUI(false);
        }

        public void OnRecv_Chat(string nickname, string message)
        {
            clanPage.OnRecv_Chat(nickname, message);
        }

        public void OnRecv_SystemMessage(string message)
        {
            clanPage.OnRecv_SystemMessage(message);
        }

        public void ClearChattingMessage()
        {
            clanPage.ClearChattingMessage();
        }

        public void OnClick_Close()
        {
            // Popups are closed before returning to the previous lobby page.
            ClanUtil.CloseAllPopups();

            LobbyUI.instance.ChangePrevPage();
		}
    }
}
