/*
 * Notice that push and SMS consent was granted, showing a fixed message with the local date and
 * fading in. Fn_Alpha alternates on each call: the first starts a fade-out after timer_sec
 * seconds, the second tells BeginScene the terms were agreed and hides the popup.
 */
using UnityEngine;
using System.Collections;
using System;

public class Pop_TermsPushPop : MonoBehaviour
{

    public TweenAlpha alpha;

    public UILabel Text;
    bool bisshow = false;
    float timer_sec = 2.0f;

    public void EnterPopup()
    {
        string dt = System.DateTime.Now.ToString("yyyy.MM.dd");
        Text.text = "푸시 및 SMS 수신이 허용되었습니다." + "\n" + dt;

        alpha.from = 0.0f;
        alpha.to = 1.0f;
        if (GetComponent<TweenHelper>() != null)
        {
            GetComponent<TweenHelper>().Reset();
        }

        gameObject.SetActive(true);
    }

    public void Fn_Alpha()
    {
        bisshow = !bisshow;
        if (bisshow)
        {
            StartCoroutine("_Fn_Show");
        }
        else
        {
            BeginScene sceneManager = FindObjectOfType(typeof(BeginScene)) as BeginScene;
            sceneManager.OnClick_Agree_433_Terms_Button();
            this.gameObject.SetActive(false);
        }
    }

    private IEnumerator _Fn_Show()
    {
        yield return new WaitForSeconds(timer_sec);
        alpha.from = 1.0f;
        alpha.to = 0.0f;
        alpha.ResetToBeginning();
        alpha.enabled = true;
    }

    public void Btn_Agree()
    {
        this.gameObject.SetActive(false);
    }
}
