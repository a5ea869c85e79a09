/*
 * Log verbosity levels; Full follows Informational and so equals 2.
 */
namespace ExitGames.Client.Photon
{
    public enum PhotonLogLevel
    {
        ErrorsOnly = 0,
        Informational = 1,
        Full
    }
}
