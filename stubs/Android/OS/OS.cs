// Stand-in of Mono.Android's Android.OS: device build facts, bundles of extras/arguments, storage folders
// (real folders under DeviceState.DataDir), the wake lock and file-system statistics.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.OS
{
    public enum BuildVersionCodes { Lollipop = 21, Tiramisu = 33 }

    public static class Build
    {
        public static string Board => "stand-in";
        public static string Brand => "stand-in";
        public static string CpuAbi => "x86_64";
        public static string Device => "stand-in";
        public static string Display => "stand-in";
        public static string Fingerprint => "stand-in/stand-in:" + VERSION.Release;
        public static string Host => System.Environment.MachineName;
        public static string Id => "STANDIN";
        public static string Manufacturer => "stand-in";
        public static string Model => "Device stand-in";
        public static string Product => "stand-in";
        public static string Tags => "release-keys";
        /// <summary>
        /// Fixed at 0 here, while on a phone Build.TIME is the build's time in milliseconds since
        /// the epoch.
        /// </summary>
        public static long Time => 0;
        public static string Type => "user";
        public static string User => System.Environment.UserName;

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)DeviceState.SdkInt;
            /// <summary>
            /// Only four release names are known here: SdkInt 31 falls to the &gt;= 30 branch and
            /// gives "11", while a phone at API level 31 reports "12".
            /// </summary>
            public static string Release => DeviceState.SdkInt >= 33 ? "13" : DeviceState.SdkInt >= 30 ? "11" : DeviceState.SdkInt >= 29 ? "10" : "9";
        }
    }

    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public void PutString(string key, string value) => Values[key] = value;
        public void PutBoolean(string key, bool value) => Values[key] = value;
        public void PutInt(string key, int value) => Values[key] = value;
        public string GetString(string key) => Values.TryGetValue(key, out var v) ? v as string : null;
        public string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public bool GetBoolean(string key) => Values.TryGetValue(key, out var v) && v is bool b && b;
        public int GetInt(string key) => Values.TryGetValue(key, out var v) && v is int i ? i : 0;
        public override string ToString() => "Bundle[" + string.Join(", ", Values) + "]";
    }

    public interface IBinder { }

    /// <summary>External storage is DataDir/sdcard; the data directory is DataDir itself.</summary>
    public static class Environment
    {
        public static string DirectoryDownloads => "Download";
        public static string DirectoryPictures => "Pictures";
        public static Java.IO.File DataDirectory => Folder(DeviceState.DataDir);
        public static Java.IO.File ExternalStorageDirectory => Folder(Path.Combine(DeviceState.DataDir, "sdcard"));
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => Folder(Path.Combine(DeviceState.DataDir, "sdcard", type));

        internal static Java.IO.File Folder(string path)
        {
            // The folder is created on every call here, unlike Android, whose storage-directory
            // getters return the path without making it.
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    public enum WakeLockFlags { Full = 26 }

    public class PowerManager : Java.Lang.Object
    {
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock(tag);

        /// <summary>A wake lock only counts its holders: the stand-in's screen never turns off.</summary>
        public class WakeLock : Java.Lang.Object
        {
            internal WakeLock(string tag) { Tag = tag; }
            internal string Tag { get; }
            internal bool Held { get; private set; }
            public void Acquire() => Held = true;
            public void Release() => Held = false;
            /// <summary>The stand-in's lock holds no count either way.</summary>
            public void SetReferenceCounted(bool value) { }
        }
    }

    public class StatFs : Java.Lang.Object
    {
        readonly DriveInfo drive;
        public StatFs(string path) { drive = new DriveInfo(Path.GetFullPath(path)); }
        /// <summary>
        /// Always 4096 here, where a phone reports its file system's own block size.
        /// </summary>
        public int BlockSize => 4096;
        public int BlockCount => (int)Math.Min(int.MaxValue, drive.TotalSize / BlockSize);
        public int AvailableBlocks => (int)Math.Min(int.MaxValue, drive.AvailableFreeSpace / BlockSize);
    }
}
