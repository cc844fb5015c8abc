// Stand-in of Mono.Android's Android.Util: the log (written to standard error as logcat lines), text-size
// units and the screen's display metrics.
using System;

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string format, params object[] args) => Write('D', tag, string.Format(format, args));
        public static int Error(string tag, string msg) => Write('E', tag, msg);
        public static int Info(string tag, string msg) => Write('I', tag, msg);

        static int Write(char priority, string tag, string msg)
        {
            string line = priority + "/" + tag + ": " + msg;
            Console.Error.WriteLine(line);
            return line.Length;
        }
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    /// <summary>The stand-in's screen: 1080 x 1920 pixels at density 2.625 (420 dpi).</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 2.625f;
        public int HeightPixels { get; set; } = 1920;
        public int WidthPixels { get; set; } = 1080;
    }
}
