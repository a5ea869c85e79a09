/// <summary>
/// Chat modes of NG_CHAT_MSG_REQ; the values are those of eCHATTING_TYPE.
/// </summary>
public enum NGUSER_CHAT_MODE : byte
{
    NCM_ALL = 1,
    NCM_CLAN = 2,
    NCM_PARTY = 3,
}
