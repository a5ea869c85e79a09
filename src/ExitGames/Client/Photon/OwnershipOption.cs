/*
 * Three ownership options, numbered implicitly from 0 for Fixed to 2.
 */
namespace ExitGames.Client.Photon
{
    public enum OwnershipOption
    {
        Fixed,
        Takeover,
        Request
    };
}
