namespace GooglePlayGames
{
    /// <summary>
    /// Interface used to decouple the PlatformConfiguration (in Native) from
    /// the platform.
    /// </summary>
    internal interface IClientImpl
    {
        /// <summary>
        /// Creates a PlatformConfiguration for the native layer.
        /// </summary>
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();

        /// <summary>
        /// Creates a token client which allows clients to retrieve
        /// an OauthToken and other related meta data.
        /// </summary>
        /// <returns>The token client.</returns>
        TokenClient CreateTokenClient(bool reset);
    }
}
