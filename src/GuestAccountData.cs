/*
 * Stores the device's unique identifier in its own file as UTF-16 bytes and reads it back as a
 * string. No JSON is involved, even though the loader names its variable that way.
 */
using System.IO;
using System.Text;
using UnityEngine;

public class GuestAccountData : MonoBehaviour {
    private static string FilePath = Application.persistentDataPath + "/GuestAccountInfo";


    public GuestAccountData() { }

    public static bool IsFileExists()
    {
        return File.Exists(FilePath);
    }

    public static void CreateGeustAccountData()
    {
        string deviceUniqueID = SystemInfo.deviceUniqueIdentifier;
        
        // FileMode.Create overwrites any earlier identifier, and the buffer is sized at two bytes
        // per char.
        FileStream fs = new FileStream(FilePath, FileMode.Create, FileAccess.Write, FileShare.Write, deviceUniqueID.Length * 2);
        byte[] strByte = Encoding.Unicode.GetBytes(deviceUniqueID);

        Debug.LogError("게스트 계정 정보: " + deviceUniqueID);
        fs.Write(strByte, 0, strByte.Length);
        fs.Close();
    }

    public static string LoadGuestAccountData()
    {
        // This throws if the file is missing, so check IsFileExists first. An empty file gives
        // string.Empty.
        byte[] bData = File.ReadAllBytes(FilePath);
        if (bData.Length <= 0) return string.Empty;

        string strJson = Encoding.Unicode.GetString(bData);
        Debug.LogError("게스트 계정 정보: " + strJson);

        return strJson;
    }
}
