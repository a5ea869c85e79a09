/// <summary>
/// Outcome of an in-app billing flow: success, or the plug-in's and Google's codes with a message.
/// </summary>
public class stResult_IAB_Flow
{
    public bool bSuccess;
    public int nP2U_MsgNo;
    public int nGoogle_Code;
    public string strMsg = string.Empty;

    public stResult_IAB_Flow()
    {
    }

    public stResult_IAB_Flow(bool success, int p2uMsgNo = 0, int googleCode = 0, string msg = "")
    {
        bSuccess = success;
        nP2U_MsgNo = p2uMsgNo;
        nGoogle_Code = googleCode;
        strMsg = msg;
    }
}
