// Stand-in for Stan's Assets IOS Native's ISN_Logger (third-party plug-in).
using UnityEngine;

/// <summary>
/// IOS Native's log, written to the Unity console.
/// </summary>
public static class ISN_Logger
{
    public static void Log(object message, LogType logType = LogType.Log)
    {
        switch (logType)
        {
            case LogType.Error:
            case LogType.Exception:
            case LogType.Assert:
                Debug.LogError(message);
                break;
            case LogType.Warning:
                Debug.LogWarning(message);
                break;
            default:
                Debug.Log(message);
                break;
        }
    }
}
