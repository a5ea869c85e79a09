/*
 * Picks which rigidbody velocities get serialized: linear, angular, or both.
 */
namespace ExitGames.Client.Photon
{
    public enum OnSerializeRigidBody
    {
        OnlyVelocity = 0,
        OnlyAngularVelocity = 1,
        All = 2,
    };
}
