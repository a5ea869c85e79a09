/*
 * Tags a GameObject with a popup menu value, None by default.
 */
using UnityEngine;

public class PopUpEnum : MonoBehaviour
{
    public EPopUpMenu pop = EPopUpMenu.None;
}
