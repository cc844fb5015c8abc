/*
 * Encrypts and decrypts strings in two ways: AES-128 (CBC, PKCS7) keyed from
 * CommonFunctions.SecretKey(), and Triple DES keyed from an MD5 hash of a caller-given string.
 * Strings enter as UTF-8 and leave as Base64, and each decrypt method reverses its matching
 * encrypt method. The AES string methods build a new RijndaelManaged through GetRijndaelManaged
 * and pass it to the byte-array overloads. No state is kept between calls.
 */
using System;
using System.Linq;
using System.Text;

using System.Security.Cryptography;
using Android.Util;

namespace PCVCClientApp.Class
{
    public class Encry
    {
        public RijndaelManaged GetRijndaelManaged(String secretKey)
        {
           
            // The key is the UTF-8 bytes of secretKey, truncated or zero-padded to 16; e.g. a
            // 5-byte key fills bytes 0-4 and leaves 11 zeros, and a 20-byte key keeps its first
            // 16, and these same 16 bytes become the IV.
            var keyBytes = new byte[16];
            var secretKeyBytes = System.Text.Encoding.UTF8.GetBytes(secretKey);
            Array.Copy(secretKeyBytes, keyBytes, Math.Min(keyBytes.Length, secretKeyBytes.Length));

            return new RijndaelManaged
            {
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                KeySize = 128,
                BlockSize = 128,
                Key = keyBytes,
                IV = keyBytes
            };
        }

        /// <summary>
        /// The whole input goes through one TransformFinalBlock call, and PKCS7 always adds
        /// padding, so 16 plain bytes give 32 encrypted bytes.
        /// </summary>
        public Byte[] Encrypt(Byte[] plainBytes, RijndaelManaged rijndaelManaged)
        {
            return rijndaelManaged.CreateEncryptor()
                .TransformFinalBlock(plainBytes, 0, plainBytes.Length);

        }

        public Byte[] Decrypt(Byte[] encryptedData, RijndaelManaged rijndaelManaged)
        {
            return rijndaelManaged.CreateDecryptor()
                .TransformFinalBlock(encryptedData, 0, encryptedData.Length);

        }

        public String Encrypt(String plainText)
        {
            // Null input gives null; Decrypt(String) has no such check.
            if (plainText == null)
                return null;

            var plainBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(Encrypt(plainBytes, GetRijndaelManaged(CommonFunctions.SecretKey())));
        }

        public String Decrypt(String encryptedText)
        {
            var encryptedBytes = Convert.FromBase64String(encryptedText);
            return System.Text.Encoding.UTF8.GetString(Decrypt(encryptedBytes, GetRijndaelManaged(CommonFunctions.SecretKey())));
        }

        public string Encrypt3DES(string toEncrypt, string Key)
        {
            byte[] keyArray;
            // The 3DES IV is eight zero bytes, one DES block.
            byte[] iVArray = new byte[8];
            byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

            keyArray = GetSecretKey(Key);

            var tdes = new TripleDESCryptoServiceProvider();

            tdes.Key = keyArray;

            ICryptoTransform cTransform = tdes.CreateEncryptor(keyArray, iVArray);

            //transform the specified region of bye array to resultArray 

            byte[] resultArray =

            cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            //Release resources held by TripleDes Encryptor 

            tdes.Clear();



            return Convert.ToBase64String(resultArray, 0, resultArray.Length);

        }



        /// <summary> 

        /// decrypt the given string using 3DES algorithm. 

        /// </summary> 

        /// <param name="cipherString">string to be decrypted</param> 

        /// <returns>decrypted string</returns> 

        public string Decrypt3DES(string cipherString, string Key)
        {

            byte[] keyArray;
            byte[] iVArray = new byte[8];
            byte[] toEncryptArray = Convert.FromBase64String(cipherString);

            // Decryption succeeds only when Key hashes to the same key that Encrypt3DES used.
            keyArray = GetSecretKey(Key);

            var tdes = new TripleDESCryptoServiceProvider();

            tdes.Key = keyArray;

            ICryptoTransform cTransform = tdes.CreateDecryptor(keyArray, iVArray);



            //transform the specified region of bye array to resultArray 

            byte[] resultArray =

            cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            //Release resources held by TripleDes Encryptor  

            tdes.Clear();



            //return the Clear decrypted TEXT 


            return Encoding.UTF8.GetString(resultArray);

        }

        private byte[] GetSecretKey(string Key)
        {
            // A null or empty Key falls back to CommonVariables.RENVIRELKey.
            string myKey = string.IsNullOrEmpty(Key) ? CommonVariables.RENVIRELKey : Key;

            MD5CryptoServiceProvider hashmd5;

            hashmd5 = new MD5CryptoServiceProvider();

            var keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes(myKey));



            hashmd5.Clear();



            byte[] desKey = new byte[24];



            for (int i = 0; i < keyArray.Length; i++)

                desKey[i] = keyArray[i];



            // MD5 fills positions 0-15, and this loop copies bytes 0-7 into 16-23, so the first
            // and third 8-byte parts of the 24-byte key are equal.
            for (int i = 0, j = 16; i < 8; )

                desKey[j++] = desKey[i++];



            return desKey;

        }
    }
}
