// Stand-in for Photon Voice's PhotonVoiceRecorder (third-party plug-in).
using UnityEngine;

/// <summary>
/// The microphone side of a voice speaker; Transmit only keeps the flag, nothing is recorded.
/// </summary>
public class PhotonVoiceRecorder : MonoBehaviour
{
    public bool Transmit { get; set; }
}
