/// <summary>
/// Passed to WebProcessor.Request as its attempt count: a message-only request is sent once.
/// </summary>
public enum eFlushType
{
    PROTOCOL_ONLY_MESSAGE = 1,
}
