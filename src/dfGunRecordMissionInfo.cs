using System;

/// <summary>
/// Weapon-record mission row: the record row it belongs to and its mission number there.
/// </summary>
[Serializable]
public class dfGunRecordMissionInfo : dfQuestFactoryItemBase
{
	public int related_index;
	public int mission_num;
}
