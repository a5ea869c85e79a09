using UnityEngine;

namespace Assets.Scripts.Cores.Apps
{
    /// <summary>
    /// The client's versions, set on the persistent root: the build shown to the player and the
    /// protocol version that the version check sends to the server.
    /// </summary>
    public class Versions : Presenter
    {
        public string BuildVersion { get { return Application.version; } }

        public string ServerVersion = "100";
    }
}
