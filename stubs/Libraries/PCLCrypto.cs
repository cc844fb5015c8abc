// Stands in for PCLCrypto (WinRTCrypto / NetFxCrypto), which the package registry does not serve for
// this framework: the members Cryptography.cs calls, handing on to System.Security.Cryptography.
using System.IO;
using System.Security.Cryptography;
using Ssc = System.Security.Cryptography;

namespace PCLCrypto
{
    /// <summary>
    /// Only AES in CBC mode with PKCS7 padding exists here, whereas PCLCrypto's enum names many
    /// more algorithms.
    /// </summary>
    public enum SymmetricAlgorithm { AesCbcPkcs7 }

    public enum CryptoStreamMode { Read = Ssc.CryptoStreamMode.Read, Write = Ssc.CryptoStreamMode.Write }

    /// <summary>
    /// This interface is empty here, whereas PCLCrypto's key also gives its key size and can be
    /// exported.
    /// </summary>
    public interface ICryptographicKey { }

    /// <summary>
    /// This interface is empty here, so a transform can only be used through the CryptoStream
    /// below, whereas PCLCrypto's exposes block sizes and TransformBlock and TransformFinalBlock.
    /// </summary>
    public interface ICryptoTransform { }

    public interface ICryptographicBuffer
    {
        byte[] GenerateRandom(uint length);
    }

    public interface IDeriveBytes
    {
        byte[] GetBytes(string password, byte[] salt, int iterations, int countBytes);
    }

    public interface ISymmetricKeyAlgorithmProvider
    {
        ICryptographicKey CreateSymmetricKey(byte[] keyMaterial);
    }

    public interface ISymmetricKeyAlgorithmProviderFactory
    {
        ISymmetricKeyAlgorithmProvider OpenAlgorithm(SymmetricAlgorithm algorithm);
    }

    /// <summary>A missing IV is a zero IV, as PCLCrypto uses for CBC.</summary>
    public interface ICryptographicEngine
    {
        byte[] Encrypt(ICryptographicKey key, byte[] data, byte[] iv = null);
        byte[] Decrypt(ICryptographicKey key, byte[] data, byte[] iv = null);
        ICryptoTransform CreateEncryptor(ICryptographicKey key, byte[] iv = null);
        ICryptoTransform CreateDecryptor(ICryptographicKey key, byte[] iv = null);
    }

    public static class WinRTCrypto
    {
        public static ICryptographicBuffer CryptographicBuffer { get; } = new Buffer();
        public static ISymmetricKeyAlgorithmProviderFactory SymmetricKeyAlgorithmProvider { get; } = new AesFactory();
        public static ICryptographicEngine CryptographicEngine { get; } = new Engine();

        class Buffer : ICryptographicBuffer
        {
            public byte[] GenerateRandom(uint length) => RandomNumberGenerator.GetBytes((int)length);
        }

        class AesFactory : ISymmetricKeyAlgorithmProviderFactory, ISymmetricKeyAlgorithmProvider
        {
            /// <summary>
            /// The algorithm argument is ignored and AES-CBC with PKCS7 is always given, whereas
            /// PCLCrypto opens the algorithm asked for.
            /// </summary>
            public ISymmetricKeyAlgorithmProvider OpenAlgorithm(SymmetricAlgorithm algorithm) => this;
            public ICryptographicKey CreateSymmetricKey(byte[] keyMaterial) => new AesKey { Material = (byte[])keyMaterial.Clone() };
        }

        class AesKey : ICryptographicKey
        {
            public byte[] Material;

            public Aes Open(byte[] iv)
            {
                Aes aes = Aes.Create();
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = Material;
                aes.IV = iv ?? new byte[16];
                return aes;
            }
        }

        internal class Transform : ICryptoTransform
        {
            public Ssc.ICryptoTransform Inner;
        }

        class Engine : ICryptographicEngine
        {
            public byte[] Encrypt(ICryptographicKey key, byte[] data, byte[] iv = null)
            {
                using (Aes aes = ((AesKey)key).Open(iv)) return aes.EncryptCbc(data, aes.IV);
            }

            public byte[] Decrypt(ICryptographicKey key, byte[] data, byte[] iv = null)
            {
                using (Aes aes = ((AesKey)key).Open(iv)) return aes.DecryptCbc(data, aes.IV);
            }

            public ICryptoTransform CreateEncryptor(ICryptographicKey key, byte[] iv = null) =>
                new Transform { Inner = ((AesKey)key).Open(iv).CreateEncryptor() };

            public ICryptoTransform CreateDecryptor(ICryptographicKey key, byte[] iv = null) =>
                new Transform { Inner = ((AesKey)key).Open(iv).CreateDecryptor() };
        }
    }

    public static class NetFxCrypto
    {
        public static IDeriveBytes DeriveBytes { get; } = new Pbkdf2();

        /// <summary>PBKDF2 with HMAC-SHA1, as Rfc2898DeriveBytes.</summary>
        class Pbkdf2 : IDeriveBytes
        {
            public byte[] GetBytes(string password, byte[] salt, int iterations, int countBytes) =>
                Rfc2898DeriveBytes.Pbkdf2(password, salt, iterations, HashAlgorithmName.SHA1, countBytes);
        }
    }

    /// <summary>Writes through the transform into the given stream, which stays open.</summary>
    public class CryptoStream : Ssc.CryptoStream
    {
        public CryptoStream(Stream stream, ICryptoTransform transform, CryptoStreamMode mode)
            : base(stream, ((WinRTCrypto.Transform)transform).Inner, (Ssc.CryptoStreamMode)mode, leaveOpen: true)
        {
        }
    }
}
