/// <summary>
/// Answer of SDK_Initializer once every requested SDK is ready or one has failed.
/// </summary>
public delegate void Delegate_SDK_Initializer(bool bSuccess, string message);
