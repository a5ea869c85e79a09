using UnityEngine;

/// <summary>
/// Base of every popup that GlobalUI opens. The overloads with arguments only keep the callback and
/// show the popup; a popup that uses the argument overrides them.
/// </summary>
public class PopUpPage : MonoBehaviour
{
    public delegate void ProcessAction();

    public ProcessAction ActionFunc;

    public bool bPopUpOpen;

    public virtual void EnterPopUp()
    {
        Open();
    }

    public virtual void EnterPopUp(string msg)
    {
        Open();
    }

    public virtual void EnterPopUp(int type)
    {
        Open();
    }

    public virtual void EnterPopUp(ProcessAction Func)
    {
        ActionFunc = Func;
        Open();
    }

    public virtual void EnterPopUp(ProcessAction Func, int msgType)
    {
        ActionFunc = Func;
        Open();
    }

    public virtual void EnterPopUp(ProcessAction Func, string msg)
    {
        ActionFunc = Func;
        Open();
    }

    /// <summary>
    /// A popup opened with data of its own type (GlobalUI.PopUpClick with an object).
    /// </summary>
    public virtual void EnterPopUp(object data)
    {
        Open();
    }

    public virtual void ClosePopUp()
    {
        bPopUpOpen = false;
        gameObject.SetActive(false);
    }

    public bool IsShow()
    {
        return bPopUpOpen && gameObject.activeSelf;
    }

    private void Open()
    {
        bPopUpOpen = true;
        gameObject.SetActive(true);
    }
}
