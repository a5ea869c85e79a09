/// <summary>
/// Return codes: NR_Failed is -1 and NR_Success is 1, so the default 0 is NR_Error.
/// </summary>
public enum eReturnCode
{
	NR_Failed = -1,
	NR_Error,
	NR_Success
}
