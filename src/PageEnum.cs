/*
 * Stores a target lobby page and an integer gateway value on a GameObject.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using JsonFx.Json;
using UnityEngine;

public class PageEnum : MonoBehaviour {
    public ELobbyPage targetPage = ELobbyPage.None;
    public int gateWay = 0;
}
