/*
 * Appends numbered, timestamped PVP send and receive lines to a file under the persistent data
 * path, only while isPVPLogWrite is set.
 */
using System;
using System.IO;
using UnityEngine;

public static class SimpleLogWrite
{
  public static bool isPVPLogWrite = false;
  public static int sendLog_count = 0;
  public static int receiveLog_count = 0;

  public static void GamePVPSendLog(string fileName, string text)
  {
    if (!isPVPLogWrite)
      return;
    // The counter is incremented before formatting, so the first line is numbered [1].
    ++sendLog_count;
    string text1 = "[" + sendLog_count.ToString() + "] [" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "] [SEND] - " + text;
    LogTextWriteFile(fileName, text1);
  }

  public static void GamePVPReceiveLog(string fileName, string text)
  {
    if (!isPVPLogWrite)
      return;
    ++receiveLog_count;
    string text1 = "[" + receiveLog_count.ToString() + "] [" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "] [RECEIVE] - " + text;
    LogTextWriteFile(fileName, text1);
  }

  public static void LogTextWriteFile(string fileName, string text)
  {
    // fileName is joined to the path directly, so it needs its own leading separator, such as
    // "/pvp.txt".
    File.AppendAllText(Application.persistentDataPath + fileName, text + Environment.NewLine);
  }

  public static void Delete_LogTextWriteFile(string fileName)
  {
        // flag is always true, so deletion targets the same persistent data folder that
        // LogTextWriteFile writes to.
        bool flag = true;
        string path = !flag ?
          Application.dataPath + fileName :
          Application.persistentDataPath + fileName;
    File.Delete(path);
  }
}
