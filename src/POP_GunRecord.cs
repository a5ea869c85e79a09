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
		Mission_BaseManager manager = MissionCore.instance.Get(eMissionManager.GunMission);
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
