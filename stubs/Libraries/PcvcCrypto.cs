// Stands in for the iAgent maker's PcvcCrypto library (Com.Meldadex.Appinvoke), which is not published:
// Decrypt reverses the AES the calling app uses, as Encry does (AES-128-CBC, PKCS7, key = IV = the first
// 16 bytes of the UTF-8 key, zero-padded; Base64 text in, UTF-8 text out).
using System;
using System.Security.Cryptography;
using System.Text;

namespace Com.Meldadex.Appinvoke
{
    public static class PcvcCrypto
    {
        public static string Decrypt(string key, string encryptedText)
        {
            byte[] keyBytes = new byte[16];
            byte[] given = Encoding.UTF8.GetBytes(key);
            Array.Copy(given, keyBytes, Math.Min(keyBytes.Length, given.Length));
            using (Aes aes = Aes.Create())
            {
                aes.Key = keyBytes;
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(encryptedText), keyBytes, PaddingMode.PKCS7));
            }
        }
    }
}
