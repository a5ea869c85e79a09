/// <summary>
/// Passed to WebProcessor.Request as its attempt count: a post is sent once.
/// </summary>
public enum eMethod
{
    METHOD_POST = 1,
}
