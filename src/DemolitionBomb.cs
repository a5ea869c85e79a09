using Assets.Scripts.InGame.Mode;
using Assets.Scripts.Utility;
using UnityEngine;

/// <summary>
/// A bomb site of the demolition mode. Attackers plant the bomb here, defenders defuse it; once
/// planted it explodes after the fuse time unless defused.
/// </summary>
public class DemolitionBomb : InteractionBase
{
	// Shown while the bomb is planted.
	public GameObject objInstalled;
	public GameObject objExplosion;

	private bool _installed;
	private bool _exploded;

	public float InstalledTime { get; private set; }

	public bool IsBombInstalled()
	{
		return _installed;
	}

	// Only while a round is being played and the site has not blown up.
	public bool IsEnableInteraction()
	{
		DemolitionMode mode = Util.GetGameMode<DemolitionMode>();
		return !_exploded && mode != null && mode.IsRoundPlaying;
	}

	public void SetInstalled(bool bInstall)
	{
		_installed = bInstall;
		InstalledTime = Time.time;
		if (objInstalled != null)
			objInstalled.SetActive(bInstall);
	}

	public void Explode()
	{
		_exploded = true;
		_installed = false;
		if (objInstalled != null)
			objInstalled.SetActive(false);
		if (objExplosion != null)
			objExplosion.SetActive(true);
	}

	public void ResetBomb()
	{
		_exploded = false;
		SetInstalled(false);
		if (objExplosion != null)
			objExplosion.SetActive(false);
	}
}
