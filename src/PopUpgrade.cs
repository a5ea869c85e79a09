/*
 * Holds three upgrade panel references; InitPopUp, Start and Update have empty bodies.
 */
using UnityEngine;

public class PopUpgrade : MonoBehaviour
{
    public GameObject objGunUp;
    public GameObject objPartsArmorUp;
    public GameObject objSkillUp;

    public void InitPopUp()
    {

    }

    void Start()
    {

    }

    void Update()
    {

    }
}
