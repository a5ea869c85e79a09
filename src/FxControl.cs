/*
 * Reveals a row of items one at a time: after fDelayTime each step turns on its particle object,
 * plays the item's tween and schedules the next step. A step marked through SetInterrupt instead
 * hands its item code and star count to LobbyUI, opens the weapon popup and pauses; Update
 * resumes, without the delay, once LobbyUI clears bIsFxInterrupt. Init sizes the per-step arrays
 * to maxCount and must precede SetInterrupt; Reset rewinds the row and the step counter.
 */
using UnityEngine;
using Assets.Scripts.Cores;

public class FxControl : MonoBehaviour 
{
    public GameObject[] objItem;
    public GameObject[] objFx;
    public float fDelayTime;    

    /// <summary>
    /// Per-step arrays of length maxCount filled by SetInterrupt; a star count defaults to 1.
    /// </summary>
    bool[] bStepInterrupt;
    string[] strItemCode;
    int[] iGunStar;
    [HideInInspector]
    public bool bEndFx = true;
    public int maxCount;
    /// <summary>
    /// Next step to play; only Reset sets it back to 0, Init does not.
    /// </summary>
    int count;
    [HideInInspector]
    public bool bPlayFx = false;

    public void Init() 
    {
        bStepInterrupt = new bool[maxCount];
        strItemCode = new string[maxCount];
        iGunStar = new int[maxCount];
        
        for (int i = 0; i < bStepInterrupt.Length; i++)
        {            
            bStepInterrupt[i] = false;
            strItemCode[i] = string.Empty;
            iGunStar[i] = 1;
        }

        bEndFx = false;        
    }

    public void SetInterrupt(int index, string itemcode, bool interrupt, int gunstar = 1) 
    {
        bStepInterrupt[index] = interrupt;
        strItemCode[index] = itemcode;
        iGunStar[index] = gunstar;
    }
    
    public void Play() 
    {
        Invoke("FxStart", fDelayTime);
    }

    /// <summary>
    /// One step; bEndFx becomes true once the last step has played, whether it paused or not.
    /// </summary>
    void FxStart() 
    {
        if (count >= maxCount)
        {
            bEndFx = true;
            return;
        }
                
        if(!objFx[count].activeSelf)
        {
            objFx[count].SetActive(true);
        }
        else
        {
            objFx[count].GetComponent<ParticleSystem>().Play(true);
        }        
        
        objItem[count].GetComponent<UITweener>().enabled = true;
        objItem[count].GetComponent<UITweener>().PlayForward();           

        count++;

        // count was already advanced, so count - 1 is the step just shown.
        if (bStepInterrupt[count - 1] == true)
        {
            LobbyUI.instance.strNewItemcCode = strItemCode[count - 1];
            LobbyUI.instance.iNewWeaponGunStar = iGunStar[count - 1];
            LobbyUI.instance.bIsFxInterrupt = true;
            
            bPlayFx = true;
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_GetWeapon);
            
            if (count >= maxCount)
            {
                bEndFx = true;
            }

            return;
        }
        else
        {
            (Core.ScenePresenter as LobbyScene).UISound.Play("UI_Item_Pick", Assets.Scripts.Sound.UISound.Trigger.Custom);
        

            if (count >= maxCount)
            {
                bEndFx = true;
                return;
            }

            Invoke("FxStart", fDelayTime);
        }
    }

    /// <summary>
    /// Polls while a step is paused and resumes on the frame LobbyUI clears its interrupt flag.
    /// </summary>
    void Update() 
    {        
        if (bPlayFx == false)
            return;

        if (LobbyUI.instance.bIsFxInterrupt == false)
        {            
            bPlayFx = false;
            FxStart();                            
        }
            
    }

    public void Reset()
    {
       for(int i = 0; i < objItem.Length; i++)
        {
            if (objItem[i].GetComponent<UIWidget>() == null)
                continue;

            objItem[i].GetComponent<UIWidget>().alpha = 0;
        }

       for (int i = 0; i < objItem.Length; i++)
       {
           if (objItem[i].GetComponent<UITweener>() == null)
               continue;

           objItem[i].GetComponent<UITweener>().ResetToBeginning();
           objItem[i].GetComponent<UITweener>().enabled = false;
       }

       for (int i = 0; i < objFx.Length; i++)
       {
           if (objFx[i] == null)
               continue;

           objFx[i].SetActive(false);
       } 
       
        count = 0;
        bPlayFx = false;
        Debug.Log("AA " + count);
    }
}
