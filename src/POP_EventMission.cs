using Assets.Scripts.Cores;
using UnityEngine;

/// <summary>
/// The event mission popup: the event missions now running, one row each with its name and
/// progress. A cleared mission's row claims its reward when clicked; the mission manager redraws
/// the popup when its data changes.
/// </summary>
public class POP_EventMission : PopUpPage
{
	public LobbyGrid missionGrid;

	public override void EnterPopUp()
	{
		base.EnterPopUp();
		Refresh();
	}

	public void Refresh()
	{
		Pop_Mission.DrawMissions(missionGrid, eMissionManager.EventMission);
	}
}
