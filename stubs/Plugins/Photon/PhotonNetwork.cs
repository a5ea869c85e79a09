// Stand-in for Photon PUN's PhotonNetwork (third-party plug-in).

/// <summary>
/// A client that never reaches a Photon server: it is never in a room, and joining or leaving
/// does nothing and answers false, as PUN does before it is connected.
/// </summary>
public static class PhotonNetwork
{
    public static bool inRoom
    {
        get { return false; }
    }

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return false;
    }

    public static bool LeaveRoom(bool becomeInactive = true)
    {
        return false;
    }
}
