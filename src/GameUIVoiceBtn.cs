/*
 * Toggles voice transmission from a pair of On/Off objects and reports each change over TCP with
 * message 54. Without a recorder, both objects are hidden and nothing else runs. OnDestroy sends
 * false as the final state.
 */
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.GameNetwork;
using ExitGames.Demos.DemoPunVoice;

public class GameUIVoiceBtn : MonoBehaviour
{
    public GameObject On;
    public GameObject Off;

    protected GameNet Net { get; private set; }

    void Start()
    {
        if (null == CharacterInstantiation.rec)
        {
            On.SetActive(false);
            Off.SetActive(false);
            return;
        }

        Net = Core.Singleton.Get<GameNet>();
        On.SetActive(true);
        Off.SetActive(false);
        CharacterInstantiation.rec.Transmit = On.activeSelf;
    }

    public void Click()
    {
        if (null == CharacterInstantiation.rec)
        {
            return;
        }

        On.SetActive(!On.activeSelf);
        // On has already been flipped on the previous line, so Off always ends up showing the
        // opposite of On.
        Off.SetActive(!On.activeSelf);

        CharacterInstantiation.rec.Transmit = On.activeSelf;

        Net.TCP.GetPacketForSend().Write(On.activeSelf);
        Net.TCP.SendPacket(54);
        Debug.Log("____________________ InGame Voiec Send _____________________");
    }

    public void OnDestroy()
    {
        // Net stays null when Start returned early because there was no recorder, so nothing is
        // sent in that case.
        if (null != Net && null != Net.TCP)
        {
            Net.TCP.GetPacketForSend().Write(false);
            Net.TCP.SendPacket(54);
        }
    }
}
