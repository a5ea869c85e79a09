/// <summary>
/// Answer of a platform's initialisation or sign-in: which platform, whether it worked, and why
/// not.
/// </summary>
public delegate void Delegate_PlatformLogin(eLoginType loginType, bool bSuccess, string message);
