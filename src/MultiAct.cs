/*
 * Lobby page that marks itself open on Awake and otherwise behaves as the base LobbyPage.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.Network;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;

public class MultiAct : LobbyPage
{
    private void Awake()
    {
        pageOpen = true;
    }

    public override void EnterPage()
    {
        base.EnterPage();
    }
}
