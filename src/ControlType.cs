using UnityEngine;

/// <summary>
/// The match's touch controls: fire, the move buttons (one per waypoint direction, each with
/// its effect), reload, fast back and the demolition bomb button.
/// </summary>
public class ControlType : MonoBehaviour
{
	public UIButton btnFire;
	public UIButton[] btnMove;
	public GameObject[] objMoveEff;
	public GameObject objReload;
	public GameObject objFastBack;
	public GameObject objBombInstall;
	public GameObject objBombDefuse;

	// A move button is usable only where a waypoint lies in its direction.
	public void MoveBtnOnOff(int index, bool bEnable)
	{
		btnMove[index].isEnabled = bEnable;
		if (index < objMoveEff.Length && objMoveEff[index] != null)
			objMoveEff[index].SetActive(bEnable);
	}

	// The attackers get the install button, the defenders the defuse button.
	public void ShowDemolitionBomb_Bt(bool bShow, bool bOffence)
	{
		objBombInstall.SetActive(bShow && bOffence);
		objBombDefuse.SetActive(bShow && !bOffence);
	}
}
