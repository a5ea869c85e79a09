/// <summary>
/// Callback receiving a success flag and an stGetGCMToken.
/// </summary>
public delegate void Delegate_GetGCMToken(bool bSuccess, stGetGCMToken tokenInfo);
