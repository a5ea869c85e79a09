/// <summary>
/// Callback receiving the IAB initialize success flag and a message.
/// </summary>
public delegate void Delegate_IAB_Initialize(bool bSuccess, string message);
