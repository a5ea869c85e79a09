/// <summary>
/// Callback receiving a success flag and the adid string.
/// </summary>
public delegate void Delegate_GetADID(bool bSuccess, string adid);
