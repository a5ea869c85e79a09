using System;
using System.Security.Cryptography;
using System.Text;

namespace Assets.Scripts.Cores.Apps
{
    /// <summary>
    /// AES-256 (CBC, PKCS7) of the web protocol's parameters and answers. The key is the SHA-256
    /// of the key text and the IV its first 16 bytes; the cipher text is Base64 with '-' and '_'
    /// for '+' and '/', so it can stand in a URL as it is.
    /// </summary>
    public static class CryptoAES256
    {
        public static string AES_encrypt(string plainText, string key)
        {
            using (Aes aes = _Create(key))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(plainText);
                byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                return Convert.ToBase64String(cipher).Replace('+', '-').Replace('/', '_');
            }
        }

        public static string AES_decrypt(string cipherText, string key)
        {
            using (Aes aes = _Create(key))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] cipher = Convert.FromBase64String(cipherText.Trim().Replace('-', '+').Replace('_', '/'));
                byte[] plain = decryptor.TransformFinalBlock(cipher, 0, cipher.Length);
                return Encoding.UTF8.GetString(plain);
            }
        }

        private static Aes _Create(string key)
        {
            byte[] keyBytes = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            byte[] iv = new byte[16];
            Array.Copy(keyBytes, iv, iv.Length);

            Aes aes = Aes.Create();
            aes.KeySize = 256;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = keyBytes;
            aes.IV = iv;
            return aes;
        }
    }
}
