using System;

/// <summary>
/// Event mission row: the event and mission numbers the server knows it by.
/// </summary>
[Serializable]
public class dfEventMissionInfo : dfQuestFactoryItemBase
{
	public int iEvent_No;
	public int iMission_No;
}
