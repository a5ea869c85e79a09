/// <summary>
/// Holds a friend's id and name, both empty strings until set.
/// </summary>
public class stFacebookFriendInfo
{
    public string id = string.Empty;
    public string name = string.Empty;
}
