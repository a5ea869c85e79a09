/*
 * Drives the aim and floating NGUI elements through a static instance. One objAim entry, chosen by
 * the current aim type, is kept active. SetAimType switches it from an action state and redraws
 * the reload and interaction countdowns, while DrawAim, AimEffectSet, AimColorSet and
 * ControlRecoil act on the active entry. Enemy markers and damage numbers are created as children
 * of this object.
 */
using UnityEngine;
using Assets.Scripts.Utility;

public class DynamicUI : MonoBehaviour
{
	public static DynamicUI instance = null;

	public GameObject objWarning;
	public GameObject objEnemyHP;
	public GameObject objWeakMark;
	public GameObject objIdent;
	/// <summary>
	/// Indexed by casting EAimType to int, so it needs an entry for every aim type used.
	/// </summary>
	public GameObject[] objAim;
	public GameObject[] objDroneAim;
	public GameObject objDamageText;
	private EDroneAimType eDroneAimType = EDroneAimType.NONE;
	
	private EAimType eAimType;

	private Camera currentCamera;

	public enum EReloadStep
	{
		Ready,
		Action,
		End,
	};

	private EReloadStep eCurrentReloadStep;
	private float fReloadCount;

	public UILabel uiReloadCount;
	public UISprite uiReloadGage;

	public UILabel uiInteractionCount;
	public UISprite uiInteractionGage;

	void Awake()
	{
		if( instance == null ) instance = this;

		for( int i=0; i<objAim.Length; i++ )
		{
			objAim[i].SetActive(false);
		}
		
		// eAimType still holds its default value here, so the aim for enum value zero starts
		// visible.
		objAim[(int)eAimType].SetActive(true);

		InitInteractionUI();
	}

	public void InitInteractionUI()
	{
		if(uiInteractionCount != null) uiInteractionCount.text = 4.0f.ToString("0.0");
		if (uiInteractionGage != null) uiInteractionGage.fillAmount = 0.0f;
	}

	public GameObject CreateDynamicUI(ETraceUIType type)
	{
		GameObject result = null;

		switch( type )
		{
		case ETraceUIType.HP:
			result = NGUITools.AddChild( gameObject, objEnemyHP );
			break;
			
		case ETraceUIType.WeakPoint:
			result = NGUITools.AddChild( gameObject, objWeakMark );
			break;
			
		case ETraceUIType.Warning:
			result = NGUITools.AddChild( gameObject, objWarning );
			break;
			
		default:
			// Any other type returns null after this warning, so callers must check the result.
			Debug.LogWarning( "CreateUI : Wrong Type UI" );
			break;
		}

		return result;
	}

	public void CreateDamageText(Vector3 worldPos, float damage, bool critical, bool weakPoint, bool bMyDamage)
	{
		// Random.Range with int arguments excludes the upper bound, so this is 0 or 1.
		int randType = Random.Range(0, 2);
		GameObject DamageText = NGUITools.AddChild(gameObject, objDamageText);
		DamageText.GetComponent<DynamicText>().SetInfoForReady(worldPos, damage, critical, weakPoint, randType, bMyDamage);
	}

	public void DrawAim( Vector3 screenPos )
	{
		Vector3 aimPos = UIUtil.ConvertPosToUI(screenPos);

		objAim[ (int)eAimType ].transform.localPosition = aimPos;
	}

	public void AimEffectSet()
	{
		TweenHelper helper = objAim[(int)eAimType].GetComponent<TweenHelper>();
		if (helper != null)
		{
			helper.Reset();
		}
	}
	
	public void AimColorSet( bool set )
	{
		if (eAimType == EAimType.Reload)
			return;
				
		ColorHelper helper = objAim[(int)eAimType].GetComponent<ColorHelper>();
		if( helper != null )
		{
			helper.SetSpriteColor( set );
		}

		if(eDroneAimType != EDroneAimType.NONE)
		{
			helper = objDroneAim[(int)eDroneAimType].GetComponent<ColorHelper>();
			if(helper != null)
			{
				helper.SetSpriteColor(set);
			}
		}
	}

	public void ControlRecoil( float current, float max )
	{
		RecoilHelper helper = objAim[(int)eAimType].GetComponent<RecoilHelper>();
		if( helper != null )
		{
			helper.ControlRecoil_UI( current, max );
		}
	}

	public void SetDroneAimType(EDroneAimType type)
	{
		// The previous drone aim is hidden first so at most one shows; passing NONE only hides it.
		if (eDroneAimType != EDroneAimType.NONE)
			objDroneAim[(int)eDroneAimType].SetActive(false);

		eDroneAimType = type;

		if (eDroneAimType == EDroneAimType.NONE)
			return;

		objDroneAim[(int)eDroneAimType].SetActive(true);
	}

	public void SetAimType(EActionState state, EWeaponType type, float reloadTime, float interactionTime, bool bInteraction)
	{
		EAimType prev = eAimType;
		
		switch( state )
		{
		case EActionState.Idle:
			if (bInteraction)
			{
				eAimType = EAimType.Interaction;
			}
			else
			{
				eAimType = EAimType.Default;
			}
			break;
			
		case EActionState.Reload:
			eAimType = EAimType.Reload;
			switch(eCurrentReloadStep)
			{
				//================================
				// 재장전 준비
				//================================
			case EReloadStep.Ready:
				{
					// On the first Reload call, the aim change at the end also resets the step to
					// Ready, so this branch runs on two calls in a row before counting starts.
					fReloadCount = reloadTime;

					uiReloadCount.text = (Mathf.Floor(fReloadCount * 10.0f) / 10.0f).ToString();
					uiReloadGage.fillAmount = fReloadCount / reloadTime;

					eCurrentReloadStep = EReloadStep.Action;
				}
				break;
				//================================
				// 재장전 액션
				//================================
			case EReloadStep.Action:
				{
					fReloadCount -= Time.deltaTime;

					// Truncates to one decimal: 2.37 becomes floor(23.7)/10 = 2.3.
					float tmpTime = Mathf.Floor(fReloadCount * 10.0f) / 10.0f;
					if (tmpTime < 0.0f)
						tmpTime = 0.0f;

					// Values under 10 get one integer digit and values over 10 get two; at exactly
					// 10.0 neither branch runs and the label keeps its old text.
					if (tmpTime / 10.0f < 1.0f)
					{
						uiReloadCount.text = tmpTime.ToString("0.0");
					}
					else if (tmpTime / 10.0f > 1.0f)
					{
						uiReloadCount.text = tmpTime.ToString("00.0");
					}

					float tmpPercentage = fReloadCount / reloadTime;
					// Once the count drops below zero, the gauge is pinned at 0 and the step moves
					// to End, where it waits for an aim change.
					if (tmpPercentage >= 0.0f)
					{
						uiReloadGage.fillAmount = tmpPercentage;
					}
					else
					{
						uiReloadGage.fillAmount = 0.0f;
						eCurrentReloadStep = EReloadStep.End;
					}
				}
				break;
			case EReloadStep.End:
				{
				}
				break;
			}
			break;
			
		case EActionState.Interaction:
			eAimType = EAimType.Interaction;
			// interactionTime is elapsed time out of a fixed 4 seconds: 1.5 shows 2.5 left and a
			// 0.375 gauge, and anything past 4 shows 0.0 with a full gauge.
			float interactTime = 4.0f - interactionTime;
			interactTime = Mathf.Max(interactTime, 0.0f);
			uiInteractionCount.text = interactTime.ToString("0.0");

			float interactPercentage = interactionTime / 4.0f;
			interactPercentage = Mathf.Clamp01(interactPercentage);
			uiInteractionGage.fillAmount = interactPercentage;
			break;
		default :
			eAimType = GetAimType(type);
			break;
		}



		if( prev != eAimType )
		{
			// Any aim change, including into or out of Reload, restarts the reload step machine
			// and swaps which aim object is active.
			eCurrentReloadStep = EReloadStep.Ready;
			objAim[ (int)prev ].SetActive( false );
			objAim[ (int)eAimType ].SetActive( true );

		}
	}
	
	public EAimType GetAimType(EWeaponType type)
	{
		switch( type )
		{
		case EWeaponType.Assault :
			return EAimType.Rifle;
			
		case EWeaponType.Machinegun :
			return EAimType.Rifle;
			
		case EWeaponType.Sniper :
			return EAimType.Sniper;
			
		case EWeaponType.Rocket :
			return EAimType.Rocket;
		}
		
		return EAimType.Default;
	}

	public void SetCurrentCamera(Camera cam, bool flag)
	{
		DynamicHelper[] helperArray = GetComponentsInChildren<DynamicHelper>();

		for(int i = 0; i < helperArray.Length; i++)
		{

			// Only active DynamicHelper children are found by default, and currentCamera is set
			// inside the loop, so with no helpers it keeps its old value.
			if(flag)
			{
				helperArray[i].SetCurrentCamera(cam);
				currentCamera = cam;
			}
			else
			{
				helperArray[i].SetCurrentCamera(GameEngine.instance.currentGameinfo.currentGameCamera.GetComponent<Camera>());
				currentCamera = GameEngine.instance.currentGameinfo.currentGameCamera.GetComponent<Camera>();
			}

		}
	}


	public Camera GetBaseCamera()
	{
		return currentCamera;
	}
}
