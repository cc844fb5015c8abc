// Stand-in of the phone's media files: how long a file plays and which frames a recording holds.
// A recording written by the MediaRecorder stand-in is a header line "STAND-IN VIDEO <milliseconds>"
// followed by the JPEG of the picture the camera saw; any other file plays MediaPlayer.ClipDuration ms.
using System;
using System.IO;
using System.Text;

namespace Android.Media
{
    static class MediaFile
    {
        const string Header = "STAND-IN VIDEO ";

        internal static void WriteRecording(string path, long durationMs, byte[] jpeg)
        {
            using (var file = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                byte[] header = Encoding.ASCII.GetBytes(Header + durationMs + "\n");
                file.Write(header, 0, header.Length);
                file.Write(jpeg, 0, jpeg.Length);
            }
        }

        /// <summary>Null when the file cannot be read.</summary>
        internal static byte[] Read(string path)
        {
            try
            {
                using (var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (var bytes = new MemoryStream())
                {
                    file.CopyTo(bytes);
                    return bytes.ToArray();
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException) { return null; }
        }

        static int HeaderLength(byte[] content)
        {
            int end = Array.IndexOf(content, (byte)'\n');
            return end > Header.Length && Encoding.ASCII.GetString(content, 0, Header.Length) == Header ? end + 1 : 0;
        }

        internal static int DurationMs(byte[] content)
        {
            int length = HeaderLength(content);
            return length == 0 ? MediaPlayer.ClipDuration : int.Parse(Encoding.ASCII.GetString(content, Header.Length, length - 1 - Header.Length));
        }

        /// <summary>The recording's picture (JPEG), or null for a file that is no recording.</summary>
        internal static byte[] Frame(byte[] content)
        {
            int length = HeaderLength(content);
            return length == 0 ? null : content.AsSpan(length).ToArray();
        }
    }
}
