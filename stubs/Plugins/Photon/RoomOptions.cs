// Stand-in for Photon PUN's RoomOptions (third-party plug-in).

/// <summary>
/// The settings of a room to create; the code only passes PUN's defaults.
/// </summary>
public class RoomOptions
{
}
