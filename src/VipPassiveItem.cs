/*
 * Holds two label references, uiText and uiNum, with no behaviour.
 */
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;

public class VipPassiveItem : MonoBehaviour
{
    public UILabel uiText;
    public UILabel uiNum;
}
