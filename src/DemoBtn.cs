/*
 * Exposes a UI press state as a public flag that other components poll each frame.
 */
using UnityEngine;

public class DemoBtn : MonoBehaviour {

    public bool OnPresse;
	
	void OnPress ( bool isPressed ){
	    OnPresse = isPressed;
	} 
}
