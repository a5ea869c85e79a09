using UnityEngine;

/// <summary>
/// Base of the lobby pages that LobbyUI moves between: EnterPage shows the page, ClosePage hides it.
/// </summary>
public class LobbyPage : MonoBehaviour
{
    public bool pageOpen;

    public virtual void EnterPage()
    {
        pageOpen = true;
        gameObject.SetActive(true);
    }

    public virtual void EnterPage(int gateWay)
    {
        EnterPage();
    }

    public virtual void UpdatePage()
    {
    }

    public virtual void ClosePage()
    {
        pageOpen = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Called when LobbyUI leaves this page for another one.
    /// </summary>
    public virtual void ChangeTargetPage()
    {
        ClosePage();
    }
}
