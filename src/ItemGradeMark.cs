/*
 * Shows an item's rank as stars for ranks 1 to 5 and as moons from 6 up, rank 7 lighting two
 * moons; rank 0 shows nothing. The effect variant lights all but the last mark and moves the star
 * or moon effect's parent onto that mark before playing it. Both public entry points first hide
 * every mark and effect.
 */
using UnityEngine;

public class ItemGradeMark : MonoBehaviour 
{
    
    public GameObject objStarGroup;
    public GameObject objMoonGroup;
    public GameObject[] objStar;
    public GameObject[] objMoon;

    public GameObject objStarEff;
    public GameObject objMoonEff;
    
    public void SetGrade(int rank) 
    {
        Init();
        GradeSetting(rank);
    }

    public void SetGradeWithEffect(int rank)
    {
        Init();
        GradeSettingWithEffect(rank);
    }

    /// <summary>
    /// Indexes objMoon over the objStar range, so objMoon needs at least as many entries as
    /// objStar; the effects may be null here.
    /// </summary>
    void Init() 
    {
        objStarGroup.SetActive(false);
        objMoonGroup.SetActive(false);

        for (int i = 0; i < objStar.Length; i++)
        {
            objStar[i].SetActive(false);
            objMoon[i].SetActive(false);
        }
        
        if(objStarEff != null)
        objStarEff.SetActive(false);

        if (objMoonEff != null)
        objMoonEff.SetActive(false);
    }

    void GradeSetting(int rank) 
    {
        if (rank == 0)
            return;               

        if (rank < 6)
        {
            objStarGroup.SetActive(true);
            for (int i = 0; i < rank; i++)
            {
                objStar[i].SetActive(true);
            }
        }
        else
        {
            objMoonGroup.SetActive(true);
            for (int i = 0; i < (rank - 5); i++)
            {
                objMoon[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Example: rank 3 lights stars 0 and 1 and plays the effect on star 2; rank 7 lights moon 0
    /// and plays it on moon 1.
    /// </summary>
    void GradeSettingWithEffect(int rank)
    {
        if (rank == 0)
            return;

        if (rank < 6)
        {
            objStarGroup.SetActive(true);
            for (int i = 0; i < rank - 1; i++)
            {
                objStar[i].SetActive(true);
            }
            objStarEff.transform.parent.transform.localPosition = objStar[rank - 1].transform.localPosition;
            ActivateFX(objStarEff);
        }
        else
        {
            objMoonGroup.SetActive(true);
            for (int i = 0; i < (rank - 6); i++)
            {
                objMoon[i].SetActive(true);
            }
            objMoonEff.transform.parent.transform.localPosition = objMoon[rank - 6].transform.localPosition;
            ActivateFX(objMoonEff);
        }

    }

    /// <summary>
    /// An inactive object is only enabled; an active one has its particle system replayed with
    /// children.
    /// </summary>
    void ActivateFX(GameObject obj)
    {
        if (obj.activeSelf == false)
        {
            obj.SetActive(true);
        }
        else
        {
            obj.GetComponent<ParticleSystem>().Play(true);
        }
    }

    void DeActivateFX()
    {
        if (objStarEff.activeSelf == true)
        {
            objStarEff.SetActive(false);
        }

        if (objMoonEff.activeSelf == true)
        {
            objMoonEff.SetActive(false);
        }
    }
}
