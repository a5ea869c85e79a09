/// <summary>
/// Answer of AndroidPlugin.GetAndroidMetaData: whether the application's meta data could be read.
/// </summary>
public delegate void Delegate_GetAndroidMetaData(bool bSuccess);
