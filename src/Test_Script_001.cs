/*
 * Test panel of IMGUI buttons that survives scene loads and drives the web view popups through
 * GlobalUI.uiwebview, which must be set before a popup button is pressed. Its buttons open and
 * close the terms and event popups and open a fixed page in the external browser; the first and
 * last buttons do nothing.
 */
using UnityEngine;

public class Test_Script_001 : MonoBehaviour
{
    /// <summary>
    /// Buttons stack in one column at x 50, each 150 by 50, with y rising by 50 from 50 to 350.
    /// </summary>
    private Rect m_Bt_Rect = new Rect(50, 50, 150, 50);
    private Rect m_Bt_m_objectRect = new Rect(50, 100, 150, 50);
    private Rect m_Bt_m_objectExitRect = new Rect(50, 150, 150, 50);
    private Rect m_Bt_termsRect = new Rect(50, 200, 150, 50);
    private Rect m_Bt_termsExitRect = new Rect(50, 250, 150, 50);
    private Rect m_Bt_OpenWebPageRect = new Rect(50, 300, 150, 50);
    private Rect m_Bt_DownloadPageRect = new Rect(50, 350, 150, 50);
    
    void Start ()
    {
        DontDestroyOnLoad(this.gameObject);
    }
    
    void Update ()
    {
        
    }

    void OnGUI()
    {
        if(GUI.Button(m_Bt_Rect, "갱신"))
        {
        }

        if (GUI.Button(m_Bt_m_objectRect, "m_Bt_termsRect"))
        {
            GlobalUI.uiwebview.pop_terms.EnterPopUp();
        }

        if (GUI.Button(m_Bt_m_objectExitRect, "m_Bt_m_termsExitRect"))
        {
            GlobalUI.uiwebview.pop_terms.ClosePopUp();
        }

        if (GUI.Button(m_Bt_termsRect, "m_Bt_EventRect"))
        {
            // The event popup gets a single page whose link is the same address as the page.
            GlobalUI.uiwebview.pop_event.EnterPopUp(new string[] { "http://img.example:10011//File/GameEnding/99/410/12/Jellyfish.jpg" }, new string[] { "http://img.example:10011//File/GameEnding/99/410/12/Jellyfish.jpg" });
        }

        if (GUI.Button(m_Bt_termsExitRect, "m_Bt_EventExitRect"))
        {
            GlobalUI.uiwebview.pop_event.ClosePopUp();
        }

        if (GUI.Button(m_Bt_OpenWebPageRect, "m_Bt_OpenWebPageRect"))
        {
            Application.OpenURL("http://endingpopup.example:10005/Service/KR.aspx?ssn=99&market=12");
        }

        if (GUI.Button(m_Bt_DownloadPageRect, "m_Bt_Exit"))
        {
        }
        
    }
}
