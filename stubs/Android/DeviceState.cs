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
        /// <summary>How far the phone's clock is put ahead of real time (`set clock +SECONDS`), in ms.</summary>
        public static long ClockAheadMs = 0;
        /// <summary>The phone's uptime clock in ms: real time plus ClockAheadMs. Recordings are timed by it.</summary>
        public static long Uptime => Environment.TickCount64 + ClockAheadMs;

        /// <summary>Completes when the phone's clock has moved on by ms (sooner when the clock is put ahead).</summary>
        public static async System.Threading.Tasks.Task Delay(long ms)
        {
            for (long end = Uptime + ms; Uptime < end;) await System.Threading.Tasks.Task.Delay((int)Math.Min(end - Uptime, 50));
        }
    }
}
