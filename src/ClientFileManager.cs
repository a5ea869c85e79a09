/*
 * Keeps a small settings record in a file under Unity's persistent data path, stored as JSON in
 * UTF-16 (Encoding.Unicode). The static Data field holds the record in memory. CreateClientFile or
 * LoadClientFile must run before the setters, because each setter changes Data and then rewrites
 * the whole file through SaveClientFile. LoadClientFile also copies three of the fields into
 * static PluginManager state.
 */
using Assets.Scripts.Cores.Interfaces;
using JsonFx.Json;
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class ClientFileData
{
    public bool isNewInstall = true;
    public bool completeCheckTerms = false;
    public int lastLoginType = -1;
    public string cancelURL = string.Empty;
    public string gcmToken = string.Empty;

}

public class ClientFileManager
{
    /// <summary>
    /// The path is fixed when the class is first used, and all the methods here read and write this
    /// single file.
    /// </summary>
    private static string FilePath = Application.persistentDataPath + "/SettingData";
    public static string timeFormat = "yyyy-MM-dd";


    /// <summary>
    /// This is null until CreateClientFile or LoadClientFile assigns it. The setters below
    /// dereference it directly.
    /// </summary>
    public static ClientFileData Data;

    public static bool IsFileExists()
    {
        return File.Exists(FilePath);
    }

    public static void DeleteSettingFile()
    {
        File.Delete(FilePath);
    }

    public static void CreateClientFile()
    {
        Data = new ClientFileData();

        SaveClientFile();
    }

    public static void SaveClientFile()
    {
        string strJson = JsonWriter.Serialize(Data);

        // FileMode.Create truncates any existing file. The buffer size is the UTF-16 byte count:
        // two bytes for each char, so 10 chars of JSON give 20 bytes.
        FileStream fs = new FileStream(FilePath, FileMode.Create, FileAccess.Write, FileShare.Write, strJson.Length * 2);
        byte[] strByte = Encoding.Unicode.GetBytes(strJson);
        fs.Write(strByte, 0, strByte.Length);

        fs.Close();
    }

    public static bool LoadClientFile()
    {
        // File.ReadAllBytes throws when the file is missing, so IsFileExists is the check to make
        // before calling this.
        byte[] bData = File.ReadAllBytes(FilePath);
        // An empty file returns false and leaves Data as it was.
        if (bData.Length <= 0) return false;

        string strJson = Encoding.Unicode.GetString(bData);
        // Data is reset before parsing. If deserialization throws, Data is left as a fresh default
        // record and the method returns false.
        Data = new ClientFileData();
        try
        {
            Data = JsonReader.Deserialize<ClientFileData>(strJson);
        }
        catch (Exception)
        {
            return false;
        }

        PluginManager.isNewInstall = Data.isNewInstall;
        PluginManager.isChkTerms = Data.completeCheckTerms;
        // The stored int is cast as it is, so the default -1 reaches PluginManager unchanged.
        PluginManager.LastLoginType = (eLoginType)Data.lastLoginType;
        return true;
    }
    public static void NoNewIntall()
    {
        Data.isNewInstall = false;
        SaveClientFile();
    }
    public static void completeCheckTerms()
    {
        Data.completeCheckTerms = true;
        SaveClientFile();
    }

    public static void setLastLoginType(int lastLoginType)
    {
        Data.lastLoginType = lastLoginType;
        SaveClientFile();
    }
}
