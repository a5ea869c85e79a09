/// <summary>
/// Step of the web login run after a platform sign-in, told whether the sign-in succeeded.
/// </summary>
public delegate void WebProc_Login(bool bSuccess);
