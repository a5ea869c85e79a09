using Assets.Scripts.Cores;
using UnityEngine;

/// <summary>
/// The mission popup: the missions now running, one row each with its name and progress. A cleared
/// mission's row claims its reward when clicked; the mission manager redraws the popup when its
/// data changes.
/// </summary>
public class Pop_Mission : PopUpPage
{
	public static Pop_Mission instance;

	public LobbyGrid missionGrid;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public override void EnterPopUp()
	{
		base.EnterPopUp();
		UpdatePage();
	}

	public void UpdatePage()
	{
		DrawMissions(missionGrid, eMissionManager.Mission);
	}

	/// <summary>
	/// Draws the running missions of one manager into the grid (the mission, event mission and
	/// weapon record popups show them alike).
	/// </summary>
	public static void DrawMissions(LobbyGrid missionGrid, eMissionManager kind)
	{
		Mission_BaseManager manager = MissionCore.instance.Get(kind);
		missionGrid.DeleteAllChild();
		missionGrid.transform.DetachChildren();
		foreach (int key in manager.nowList)
		{
			MissionData data = manager.GetMissionData(key);
			dfQuestFactoryItemBase info = data == null ? null : manager.GetMissionFactoryItem(data.mission_Key);
			if (info == null)
			{
				continue;
			}
			GameObject row = missionGrid.AddItem();
			UILabel label = row.GetComponentInChildren<UILabel>(true) ?? row.AddComponent<UILabel>();
			label.text = info.QuestName + " " + Mathf.Min(data.clear_count, info.ClearCount) + "/" + info.ClearCount;
			UIButton button = row.GetComponentInChildren<UIButton>(true) ?? row.AddComponent<UIButton>();
			int missionKey = data.mission_Key;
			button.isEnabled = data.clear_f && !data.give_item_f;
			EventDelegate.Set(button.onClick, () => manager.StartCoroutine(manager.Reward(missionKey)));
		}
		UIGrid grid = missionGrid.GetComponent<UIGrid>();
		if (grid != null)
		{
			grid.Reposition();
		}
	}
}
