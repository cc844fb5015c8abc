// Stand-in of Mono.Android's Android.Content shared preferences: a real JSON file per name under
// DeviceState.DataDir/shared_prefs, written on Apply/Commit.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Android.Content
{
    public interface ISharedPreferences
    {
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        void Apply();
        bool Commit();
    }

    class SharedPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
    {
        static readonly object fileLock = new object();
        readonly string path;
        readonly Dictionary<string, object> changes = new Dictionary<string, object>();

        internal SharedPreferences(string name)
        {
            path = Path.Combine(DeviceState.DataDir, "shared_prefs", name + ".json");
        }

        Dictionary<string, object> Read() =>
            File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) : new Dictionary<string, object>();

        public bool GetBoolean(string key, bool defValue)
        {
            lock (fileLock) return Read().TryGetValue(key, out var v) && v is bool b ? b : defValue;
        }

        /// <summary>
        /// Hands back this same object, so pending changes are shared by every editor; Android
        /// returns a new editor on each call.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;

        public ISharedPreferencesEditor PutBoolean(string key, bool value) { changes[key] = value; return this; }

        /// <summary>
        /// Writes to the file at once and blocks, unlike Android, whose Apply updates memory at
        /// once and writes in the background.
        /// </summary>
        public void Apply() => Commit();

        public bool Commit()
        {
            lock (fileLock)
            {
                var values = Read();
                foreach (var pair in changes) values[pair.Key] = pair.Value;
                changes.Clear();
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonConvert.SerializeObject(values));
            }
            return true;
        }
    }
}
