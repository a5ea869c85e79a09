/*
 * Shows the clan ranking reward popup. The first instance to run Awake registers as the singleton,
 * and each entry reselects the first tab. Closing resets the attached tween, if there is one, and
 * asks GlobalUI to close this menu entry.
 */
namespace Assets.Scripts.Clan
{
	using Assets.Scripts.Utility;
	using UnityEngine;
	
	public class PopClan_RankingRewardInfo : PopUpPage
	{
		public static PopClan_RankingRewardInfo instance = null;
		
		public UIToggle[] uiTabButton;

		private void Awake()
		{
			if (PopClan_RankingRewardInfo.instance == null)
			{
				PopClan_RankingRewardInfo.instance = this;
			}
		}
		
		public override void EnterPopUp()
		{
			base.EnterPopUp();
			Util.InitRadioBtnControl(this.uiTabButton, 0, false);
		}
		
		public override void ClosePopUp()
		{
			if (base.GetComponent<TweenHelper>() != null)
			{
				base.GetComponent<TweenHelper>().Reset();
			}
			if (GlobalUI.instance != null)
			{
				GlobalUI.instance.PopUpClose(EPopUpMenu.PopClan_RankingRewardInfo);
			}
		}
		
		public void OnClick_Close()
		{
			this.ClosePopUp();
		}
	}
}
