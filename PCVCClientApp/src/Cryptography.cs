/*
 * Encrypts and decrypts strings and memory streams with AES-CBC and PKCS7 padding, using a key
 * derived from a password and salt through PBKDF2 in PCLCrypto. CreateSalt supplies random salt
 * bytes, and each encrypt or decrypt method first calls CreateDerivedKey, so the same password and
 * salt must be kept to reverse a result. The string pair converts text through UTF-8. The stream
 * pair takes the whole input with ToArray and writes it through a CryptoStream into a new
 * MemoryStream.
 */
using System;
using System.Text;

namespace PCVCClientApp
{
	public class Cryptography
	{
		public static byte[] CreateSalt(uint lengthInBytes)
		{
			// The caller picks the length, so passing 16 gives a 16-byte array of random bytes.
			return PCLCrypto.WinRTCrypto.CryptographicBuffer.GenerateRandom(lengthInBytes);
		}

		/// <summary>
		/// PBKDF2 through PCLCrypto, 32-byte key and 1000 iterations by default; encrypting and
		/// decrypting only match when password, salt and these numbers are the same.
		/// </summary>
		public static byte[] CreateDerivedKey(string password, byte[] salt, int keyLengthInBytes = 32, int iterations = 1000)
		{
			return PCLCrypto.NetFxCrypto.DeriveBytes.GetBytes(password, salt, iterations, keyLengthInBytes);
		}

		public static byte[] EncryptAES(string data, string password, byte[] salt)
		{
			byte[] key = CreateDerivedKey(password, salt);

			// AES-CBC with PKCS7 padding, with no IV passed in, so decryption must use this same
			// setup.
			PCLCrypto.ICryptographicKey SymmetricKey = PCLCrypto.WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(PCLCrypto.SymmetricAlgorithm.AesCbcPkcs7)
				.CreateSymmetricKey(key);
			return PCLCrypto.WinRTCrypto.CryptographicEngine.Encrypt(SymmetricKey,
				Encoding.UTF8.GetBytes(data));
		}

		public static string DecryptAES(byte[] data, string password, byte[] salt)
		{
			byte[] key = CreateDerivedKey(password, salt);

			PCLCrypto.ICryptographicKey SymmetricKey = PCLCrypto.WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(PCLCrypto.SymmetricAlgorithm.AesCbcPkcs7)
				.CreateSymmetricKey(key);
			var retVal = PCLCrypto.WinRTCrypto.CryptographicEngine.Decrypt(SymmetricKey, data);
			// Decodes the plaintext as UTF-8, the encoding EncryptAES applied before encrypting.
			return Encoding.UTF8.GetString(retVal, 0, retVal.Length);
		}

		/// <summary>
		/// Any failure gives null; the returned stream is positioned at its end.
		/// </summary>
		public static System.IO.MemoryStream EncryptStreamAES(System.IO.MemoryStream inputStream, string password, byte[] salt)
		{
			System.IO.MemoryStream encryptedStream = null;
			try
			{
				byte[] key = CreateDerivedKey(password, salt);
				
				
				 PCLCrypto.ICryptographicKey SymmetricKey = PCLCrypto.WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(PCLCrypto.SymmetricAlgorithm.AesCbcPkcs7)
					.CreateSymmetricKey(key);

				 encryptedStream = new System.IO.MemoryStream();
				 PCLCrypto.ICryptoTransform encryptor = PCLCrypto.WinRTCrypto.CryptographicEngine.CreateEncryptor(SymmetricKey);
				PCLCrypto.CryptoStream csEncrypt = new PCLCrypto.CryptoStream(encryptedStream, encryptor, PCLCrypto.CryptoStreamMode.Write);
				// ToArray copies the whole buffer whatever its Position is, so the input stream
				// need not be rewound first.
				var data = inputStream.ToArray();
				csEncrypt.Write(data, 0, data.Length);
				// FlushFinalBlock pads and writes the last block, so 20 input bytes come out as
				// 32, and exactly 16 input bytes also come out as 32.
				csEncrypt.FlushFinalBlock();
				
			}
			catch (Exception ex)
			{ encryptedStream = null; }

			return encryptedStream;
		}

		public static System.IO.MemoryStream DecryptStreamAES(System.IO.MemoryStream inputStream, string password, byte[] salt)
		{
			System.IO.MemoryStream decryptedStream = null;
			try
			{
				byte[] key = CreateDerivedKey(password, salt);

				PCLCrypto.ICryptographicKey SymmetricKey = PCLCrypto.WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(PCLCrypto.SymmetricAlgorithm.AesCbcPkcs7)
				   .CreateSymmetricKey(key);

				decryptedStream = new System.IO.MemoryStream();
				PCLCrypto.ICryptoTransform dcryptor = PCLCrypto.WinRTCrypto.CryptographicEngine.CreateDecryptor(SymmetricKey);
				PCLCrypto.CryptoStream csDecrypt = new PCLCrypto.CryptoStream(decryptedStream, dcryptor, PCLCrypto.CryptoStreamMode.Write);
				var data = inputStream.ToArray();
				csDecrypt.Write(data, 0, data.Length);
				// Here the final flush checks and removes the padding, so a wrong password or salt
				// typically fails at this step and the catch returns null.
				csDecrypt.FlushFinalBlock();

			}
			catch (Exception ex)
			{ decryptedStream = null; }

			return decryptedStream;
		}
	}
}
