using Assets.Scripts.Cores;
using UnityEngine;

/// <summary>
/// The weapon record popup: the weapon record missions now running, one row each with its name and
/// progress. A cleared mission's row claims its reward when clicked; the mission manager redraws
/// the popup when its data changes.
/// </summary>
public class POP_GunRecord : PopUpPage
{
	public LobbyGrid missionGrid;

	public override void EnterPopUp()
	{
		base.EnterPopUp();
		RefreshPage();
	}

	public void RefreshPage()
	{
		Pop_Mission.DrawMissions(missionGrid, eMissionManager.GunMission);
	}
}
