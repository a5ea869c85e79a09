/*
 * Shows mode-unlock notices one at a time from LobbyUI's ModeOpenQueue. Each Init hides every
 * message, dequeues the next mode, shows its message and reveals the popup frame half a second
 * later. Each new tap moves on to the next queued mode, or closes the popup when the queue is
 * empty. An empty queue at opening closes the popup at once.
 */
using UnityEngine;

using Assets.Scripts.Cores;
using Assets.Scripts.User;

public class PopModeOpen : PopUpPage
{
    public GameObject objPop;
    public GameObject[] objMsg;

    EModeOpenType eModeType = EModeOpenType.None;

    void Awake()
    {
        bPopUpOpen = true;
    }

    public override void EnterPopUp()
    {
        Init();
    }

    public override void ClosePopUp()
    {
        base.ClosePopUp();
    }

    void Init()
    {
        objPop.SetActive(false);
        for (int i = 0; i < objMsg.Length; i++)
        {
            objMsg[i].SetActive(false);
        }

        if (LobbyUI.instance.ModeOpenQueue.Count == 0)
        {
            ClosePopUp();
            return;
        }

        eModeType = LobbyUI.instance.ModeOpenQueue.Dequeue();
    
        SetMode(eModeType);
    }

    void SetMode(EModeOpenType type)
    {
        // objPop is shown 0.5 seconds later, by method name through Invoke. The matching message
        // is activated immediately.
        Invoke("AwakePopUp", 0.5f);
        // Each mode maps to a fixed slot in objMsg, indices 0 to 5. Other values show no message.
        switch(type)
        {
            case EModeOpenType.SpecialMode:
                objMsg[0].SetActive(true);
                break;
            case EModeOpenType.SpecialModeHard:
                objMsg[1].SetActive(true);
                break;
            case EModeOpenType.CoopMode:
                objMsg[2].SetActive(true);
                break;
            case EModeOpenType.CoopModeHard:
                objMsg[3].SetActive(true);
                break;
            case EModeOpenType.PVPMode:
                objMsg[4].SetActive(true);
                break;
            case EModeOpenType.ChampionMode:
                objMsg[5].SetActive(true);
                break;
        }
    }

    void AwakePopUp()
    {
        objPop.SetActive(true);
    }

    void Update()
    {
        if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0))
        {
            // Only the frame a touch begins advances, so each tap steps through one notice.
            if (LobbyUI.instance.ModeOpenQueue.Count > 0)
            {
                Init();
            }
            else
            {
                ClosePopUp();
            }
        }
    }
}
