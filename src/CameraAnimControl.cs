/*
 * Drives the lobby camera's Animator through one bool parameter per lobby area, and switches scene
 * objects tied to a camera step. Each page change maps to a parameter name that is remembered in
 * strPrevParam. Returning to the main lobby clears the area bools, but only after some page has
 * set that name. ObjectSwitch records the last step it switched so that the main-lobby return can
 * hide that step's object.
 */
using UnityEngine;

public class CameraAnimControl : MonoBehaviour {

	/// <summary>
	/// The first instance to wake becomes the shared reference; later ones leave it unchanged.
	/// </summary>
	public static CameraAnimControl instance = null;
	
	[System.Serializable]
	public enum ECameraStepObject
	{
		Inven,
		Storage,
		Mission,
		Shop,
		None
	}

	private Animator animCamera;

	public GameObject[] objStepObject;

	/// <summary>
	/// Stays empty until an area page is chosen, which makes a MainLobby request do nothing until
	/// then.
	/// </summary>
	private string strPrevParam = string.Empty;

	/// <summary>
	/// Holds the step from the last successful ObjectSwitch; MainLobby hides that step's object.
	/// </summary>
	private ECameraStepObject eCurrentStep = ECameraStepObject.None;
	
	void Awake()
	{
		if(instance == null)
			instance = this;

		animCamera = this.GetComponent<Animator>();
	}

	public void Set3DCameraMoveing(string param, bool set)
	{
		animCamera.SetBool(param, set);
	}

	public void Init3DCamera()
	{
		// Clears the build-up bool as well, which the MainLobby branch resets only when it is the
		// remembered parameter.
		animCamera.SetBool("Inven_CH_BuildUp" , false);
		animCamera.SetBool("Inven" , false);
		animCamera.SetBool("Storage" , false);
		animCamera.SetBool("Mission" , false);
		animCamera.SetBool("Shop" , false);
		animCamera.SetBool("Mode" , false);
	}

	public void Set3DCameraMoveing(ELobbyPage page ,bool set)
	{
		switch(page)
		{
		case ELobbyPage.MainLobby:
			if(strPrevParam == string.Empty)
				return;

			// After these resets, the shared SetBool below writes the remembered parameter once
			// more with the same value.
			animCamera.SetBool("Inven" , set);
			animCamera.SetBool("Storage" , set);
			animCamera.SetBool("Mission" , set);
			animCamera.SetBool("Shop" , set);
			animCamera.SetBool("Mode" , set);
			ObjectDeActiveControl(eCurrentStep);
			break;
		case ELobbyPage.Inventory:
			strPrevParam = "Inven";
			break;
		case ELobbyPage.MainWeaponInven:
		// These three pages share one camera parameter.
		case ELobbyPage.MainCharacterInven:
		case ELobbyPage.MainWeaponDisassemble:
			strPrevParam = "Inven_CH_BuildUp";
			break;
		case ELobbyPage.Warehouse:
			strPrevParam = "Storage";
			break;
		case ELobbyPage.Mission:
		case ELobbyPage.MainClan:
			strPrevParam = "Mission";
			break;
		case ELobbyPage.Market:
			strPrevParam = "Shop";
			break;
		case ELobbyPage.MultiMode:
			strPrevParam = "Mode";
			break;
		// Other pages change neither the camera nor the lobby character rotation.
		default :
			return;
		}

		// For example, Market with true sets "Shop" to true, then the lobby character rotation is
		// reset.
		animCamera.SetBool(strPrevParam , set);

		if(LobbyUI.instance != null)
			LobbyUI.instance.InitRotateLobbyCharacter();
	}

	public void GetCameraMoveEnd()
	{
	}

	public void ObjectActiveControl(ECameraStepObject step)
	{
		ObjectSwitch(step, true);
	}

	public void ObjectDeActiveControl(ECameraStepObject step)
	{
		ObjectSwitch(step, false);
	}

	private void ObjectSwitch(ECameraStepObject step, bool set)
	{
		// Only Inven passes this check, so index 0 of objStepObject is the only slot used.
		if(step == ECameraStepObject.None || step != ECameraStepObject.Inven)
			return;

		objStepObject[(int)step].SetActive(set);
		eCurrentStep = step;
	}
}
