// Stand-in for Stan's Assets IOS Native's GK_Player (third-party plug-in).

/// <summary>
/// A Game Center player.
/// </summary>
public class GK_Player
{
    private readonly string _id;
    private readonly string _alias;
    private readonly string _displayName;

    public GK_Player(string id, string alias, string displayName)
    {
        _id = id;
        _alias = alias;
        _displayName = displayName;
    }

    public string Id
    {
        get { return _id; }
    }

    public string Alias
    {
        get { return _alias; }
    }

    public string DisplayName
    {
        get { return _displayName; }
    }
}
