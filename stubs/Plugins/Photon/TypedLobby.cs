// Stand-in for Photon PUN's TypedLobby (third-party plug-in).

/// <summary>
/// A lobby to join rooms in; Default is the unnamed lobby every client starts in.
/// </summary>
public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}
