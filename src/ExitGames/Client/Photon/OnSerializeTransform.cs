/*
 * Picks which transform parts get serialized; values run 0 to 4.
 */
namespace ExitGames.Client.Photon
{
    public enum OnSerializeTransform
    {
        OnlyPosition = 0,
        OnlyRotation,
        OnlyScale,
        PositionAndRotation,
        All
    };
}
