/*
 * Synchronization modes, numbered implicitly from 0 for Off to 3 for UnreliableOnChange.
 */
namespace ExitGames.Client.Photon
{
    public enum ViewSynchronization
    {
        Off,
        ReliableDeltaCompressed,
        Unreliable,
        UnreliableOnChange
    };
}
