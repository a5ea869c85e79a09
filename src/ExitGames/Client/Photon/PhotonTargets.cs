namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Lists various groups of RPC-receivers for PhotonNetwork.RPC(). Used to define the value of the Targets parameter.
    /// </summary>
    public enum PhotonTargets
    {
        /// <summary>All clients that are in the same game-instance (same room).</summary>
        All,

        /// <summary>Other clients in the same room (excludes self).</summary>
        Others,

        /// <summary>Only the master client of the room.</summary>
        MasterClient,

        /// <summary>All clients in this room, buffered for new players to get the message when they join.</summary>
        AllBuffered,

        /// <summary>All others in this room, buffered for new players to get the message when they join.</summary>
        OthersBuffered,

        /// <summary>All clients in the same room. The Raiseevent() call is passed on Photon Server and executed locally.</summary>
        AllViaServer,

        /// <summary>All clients in the same room. The Raiseevent() call is passed on Photon Server and executed locally as well as buffered.</summary>
        AllBufferedViaServer,
    }
}
