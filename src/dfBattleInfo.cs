using System;

/// <summary>
/// Map row: the Unity scene of the map, its loading pictures, and whether characters block each
/// other there.
/// </summary>
[Serializable]
public class dfBattleInfo : dfFactoryItemBase
{
	public string strSceneName;
	public string[] loadingImageName = new string[] { };
	public bool conflictBetweenCharacter;
}
