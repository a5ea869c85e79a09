// Stand-in for Google Play Games plug-in's GooglePlayGames.Native.PInvoke.PlatformConfiguration (third-party plug-in).

namespace GooglePlayGames.Native.PInvoke
{
    /// <summary>
    /// The native layer's platform settings. No native Play Games layer exists here, so nothing
    /// creates one.
    /// </summary>
    public abstract class PlatformConfiguration
    {
    }
}
