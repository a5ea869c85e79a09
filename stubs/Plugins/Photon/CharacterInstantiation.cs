// Stand-in for Photon Voice's demo CharacterInstantiation (third-party plug-in demo script).
using UnityEngine;

namespace ExitGames.Demos.DemoPunVoice
{
    /// <summary>
    /// Spawns the local voice character on joining a voice room and keeps its recorder in rec. A
    /// client that never joins a voice room leaves rec null.
    /// </summary>
    public class CharacterInstantiation : MonoBehaviour
    {
        public static PhotonVoiceRecorder rec;
    }
}
