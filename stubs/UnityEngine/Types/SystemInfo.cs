// Stand-in for UnityEngine.SystemInfo (Unity engine): describes this machine.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static string _deviceUniqueIdentifier;

        // A hash of the machine's id (or its name), the same on every run on this machine.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (_deviceUniqueIdentifier == null)
                {
                    string seed = Environment.MachineName;
                    try
                    {
                        if (File.Exists("/etc/machine-id"))
                        {
                            seed = File.ReadAllText("/etc/machine-id").Trim() + seed;
                        }
                    }
                    catch (IOException)
                    {
                    }
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(seed));
                    _deviceUniqueIdentifier = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return _deviceUniqueIdentifier;
            }
        }

        public static string deviceModel
        {
            // Always "PC" here; Unity reports the device's own model.
            get { return "PC"; }
        }

        public static string operatingSystem
        {
            // Gives .NET's OS description, whose wording differs from Unity's operatingSystem
            // text.
            get { return RuntimeInformation.OSDescription; }
        }
    }
}
