// Stand-in of the phone: the device's own facts and settings, which the Device program (stubs/Device)
// changes with `set SETTING VALUE`. Every platform stand-in reads them from here.
using System;
using System.IO;

namespace Android
{
    public static class DeviceState
    {
        /// <summary>The phone's storage: FilesDir, external storage and SharedPreferences live below it.</summary>
        public static string DataDir = Path.Combine(Path.GetTempPath(), "pcvc-device");
        /// <summary>The folder the app's build output (Resources/, Assets/, the app assembly) is in.</summary>
        public static string AppDir = AppContext.BaseDirectory;
        public static bool NetworkOn = true;
        public static bool GpsOn = true;
        public static bool HeadsetPlugged = false;
        public static double Latitude = 19.0760;
        public static double Longitude = 72.8777;
        public static bool Rooted = false;
        public static int SdkInt = 30;
        public static bool FrontCamera = true;
        /// <summary>The image file the camera sees (null: a blank picture).</summary>
        public static string CameraPicture = null;
    }
}
