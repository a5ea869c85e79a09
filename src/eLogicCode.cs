/// <summary>
/// The logic code a web request sends as its first parameter.
/// </summary>
public enum eLogicCode
{
    LOGIC_GET_MAIL_RESULT = 1,
    LOGIC_SAVE_GCM_TOKEN,
    LOGIC_GET_ATTENDANCE_INFO,
    LOGIC_GET_ATTENDANCE_REWARD,
    LOGIC_GET_FTT_PUSH_REWARD_INFO,
    LOGIC_RECV_FTT_PUSH_REWARD,
    LOGIC_GET_ACTPLAY_INFO,
    LOGIC_BUY_ACTPLAY,
    LOGIC_ALARM_SETTING,
    LOGIC_SAVE_ADID,
    LOGIC_CHECK_USER_TOKEN,
}
