/*
 * A blocking popup that can also be shown and hidden directly, with m_WatingisWeb set while it is
 * up for a web wait.
 */
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.User;

public class PopStop : PopUpPage
{
    public bool m_WatingisWeb = false;

    void Awake()
    {
        bPopUpOpen = true;
    }

    public void OnWatingWeb()
    {
        m_WatingisWeb = true;
        gameObject.SetActive(true);
    }

    public void OffWaitingWeb()
    {
        m_WatingisWeb = false;
        gameObject.SetActive(false);
    }

    public override void EnterPopUp()
    {
        base.EnterPopUp();
    }

    public override void ClosePopUp()
    {
        base.ClosePopUp();
    }

}
