/// <summary>
/// Holds one token string, which is empty until set.
/// </summary>
public class stGetGCMToken
{
    public string strGcmToken = string.Empty;
}
