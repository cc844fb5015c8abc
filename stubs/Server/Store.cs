// Stands in for the back end's storage and transport encryption: the JSON tables of the data
// folder, the mutable state (sessions, OTPs, statuses, links, uploads, error logs) kept in
// state.json there, and the app's own Encry scheme (AES and 3DES) for parameters and replies.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace PCVCServer
{
    sealed class Store
    {
        public readonly string Dir;
        public readonly object Gate = new object();
        readonly JObject state;

        public Store(string dir)
        {
            Dir = dir;
            state = File.Exists(StatePath) ? JObject.Parse(File.ReadAllText(StatePath)) : new JObject();
        }

        string StatePath => Path.Combine(Dir, "state.json");

        // Stored rows are read from disk on each call, so edits to the data folder take effect at once.
        public JObject[] Rows(string table)
        {
            string path = Path.Combine(Dir, table + ".json");
            return File.Exists(path) ? JArray.Parse(File.ReadAllText(path)).OfType<JObject>().ToArray() : new JObject[0];
        }

        public JObject Find(string table, string key, string value) =>
            Rows(table).FirstOrDefault(r => string.Equals((string)r[key], value?.Trim(), StringComparison.OrdinalIgnoreCase));

        // A part of the mutable state, created on first use; callers hold Gate.
        public JObject State(string part) => (JObject)(state[part] ??= new JObject());

        public void Save() => File.WriteAllText(StatePath, state.ToString());

        public string Status(string appnum)
        {
            lock (Gate) return (string)State("status")[appnum.ToUpperInvariant()];
        }

        public static DateTime Date(string text)
        {
            string[] formats = { "MM/dd/yyyy HH:mm:ss", "M/d/yyyy H:m:s", "dd-MMM-yyyy HH:mm:ss", "dd/MMM/yyyy HH:mm:ss", "yyyy-MM-dd HH:mm:ss", "yyyy-M-d", "d/M/yyyy", "MM/dd/yyyy" };
            return DateTime.TryParseExact(text?.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : DateTime.MinValue;
        }

        public static bool Newer(JObject row, DateTime since) => Date((string)row["modion"]) > since;
    }

    static class Cipher
    {
        static byte[] Key()
        {
            var key = new byte[16];
            var bytes = Encoding.UTF8.GetBytes(ServerHost.Settings.SecretKey);
            Array.Copy(bytes, key, Math.Min(key.Length, bytes.Length));
            return key;
        }

        public static string Encrypt(string plain)
        {
            using var aes = Aes.Create();
            var key = Key();
            var bytes = Encoding.UTF8.GetBytes(plain ?? "");
            return Convert.ToBase64String(aes.CreateEncryptor(key, key).TransformFinalBlock(bytes, 0, bytes.Length));
        }

        // Null when the text is not a cipher text of this key.
        public static string Decrypt(string cipher)
        {
            try
            {
                using var aes = Aes.Create();
                var key = Key();
                var bytes = Convert.FromBase64String(cipher.Replace(' ', '+'));
                return Encoding.UTF8.GetString(aes.CreateDecryptor(key, key).TransformFinalBlock(bytes, 0, bytes.Length));
            }
            catch { return null; }
        }

        // Encry.Decrypt3DES: key = MD5(key text) widened to 24 bytes, IV = 8 zero bytes.
        public static string Decrypt3DES(string cipher, string keyText)
        {
            try
            {
                var md5 = MD5.HashData(Encoding.UTF8.GetBytes(keyText));
                var key = md5.Concat(md5.Take(8)).ToArray();
                using var des = TripleDES.Create();
                var bytes = Convert.FromBase64String(cipher.Replace(' ', '+'));
                return Encoding.UTF8.GetString(des.CreateDecryptor(key, new byte[8]).TransformFinalBlock(bytes, 0, bytes.Length));
            }
            catch { return null; }
        }
    }
}
