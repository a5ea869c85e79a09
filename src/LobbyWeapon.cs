using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using UnityEngine;

/// <summary>
/// Stands in for the battle Weapon (which is disabled) on a weapon shown in the lobby: it takes the
/// weapon's hand IK profiles and plays its muzzle flash at the barrel when the lobby character
/// shoots.
/// </summary>
public class LobbyWeapon : MonoBehaviour
{
	public string dirName = string.Empty;
	public string muzzleFlashPrefabName = string.Empty;
	public Weapon weaponCom;
	public IKProfile[] weaponIK;

	private GameObject _muzzleFlash;

	public void InitialLobbyWeapon()
	{
		weaponIK = weaponCom != null ? weaponCom.weaponIK : null;
		if (string.IsNullOrEmpty(muzzleFlashPrefabName))
		{
			return;
		}
		GameObject template = Core.Presenter.Get<ResourceManager>().Get(dirName, muzzleFlashPrefabName, ResourceManager.ResourceCategory.Effects, typeof(GameObject)) as GameObject;
		if (template == null)
		{
			return;
		}
		Transform fireStart = transform.Find("bullet Spawn Pos");
		_muzzleFlash = Instantiate(template);
		_muzzleFlash.transform.parent = fireStart != null ? fireStart : transform;
		_muzzleFlash.transform.localPosition = Vector3.zero;
		_muzzleFlash.transform.localRotation = Quaternion.identity;
	}

	public void PostFire()
	{
		ParticleSystem flash = _muzzleFlash != null ? _muzzleFlash.GetComponent<ParticleSystem>() : null;
		if (flash != null)
		{
			flash.Stop();
			flash.Clear();
			flash.Play();
		}
	}
}
