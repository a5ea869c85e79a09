// Stand-in for Stan's Assets IOS Native's IOSProductTemplate (third-party plug-in).

/// <summary>
/// A product the store was asked about; none is ever loaded from the store here.
/// </summary>
public class IOSProductTemplate
{
    private readonly string _id;

    public IOSProductTemplate(string id)
    {
        _id = id;
    }

    public string Id
    {
        get { return _id; }
    }

    public bool IsAvaliable
    {
        get { return false; }
    }
}
