using System;

/// <summary>
/// Game mode row: how players are matched, play and respawn, the ammo refill rate per weapon type
/// (indexed by WeaponEnumType) and the language-table ids of the loading tips.
/// </summary>
[Serializable]
public class dfModeInfo : dfFactoryItemBase
{
	public eMatchType matchType;
	public ePlayType playType;
	public eModeType modeType;
	public ERespawnType respawnType;
	public float[] ammoIncreaseRate = new float[] { };
	public int[] loadingTipDescIndex = new int[] { };
	public int maxUser;

	/// <summary>
	/// Seconds the match lasts, set from the game server's answer when a match is found.
	/// </summary>
	public float GamePlayTime;
}
