/*
 * Unity component tagging a GameObject with an EDetailType, None unless set.
 */
using UnityEngine;

public class DetailType : MonoBehaviour
{
    public EDetailType detailType = EDetailType.None;
}
