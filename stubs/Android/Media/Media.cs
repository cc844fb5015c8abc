// Stand-in of Mono.Android's Android.Media (besides MediaPlayer and FaceDetector): the recorder, which
// writes the picture the camera sees and the recorded time into its output file; the metadata reader of
// such recordings; EXIF orientation of pictures; and the phone's audio volumes.
using System;
using System.Collections.Generic;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;

namespace Android.Media
{
    public enum Stream { VoiceCall = 0, System = 1, Ring = 2, Music = 3, Alarm = 4, Notification = 5 }

    [Flags]
    public enum VolumeNotificationFlags { ShowUi = 1, PlaySound = 4 }

    public enum MetadataKey { Duration = 9 }

    public enum Option { PreviousSync = 0, NextSync = 1, ClosestSync = 2, Closest = 3 }

    public enum AudioSource { Default = 0, Mic = 1 }

    public enum VideoSource { Default = 0, Camera = 1 }

    public enum OutputFormat { Default = 0, ThreeGpp = 1, Mpeg4 = 2 }

    public enum AudioEncoder { Default = 0, AmrNb = 1, Aac = 3 }

    public enum VideoEncoder { Default = 0, H263 = 1, H264 = 2 }

    /// <summary>The phone's volumes, shared by every AudioManager (maximums as on a common phone).</summary>
    public class AudioManager : Java.Lang.Object
    {
        static readonly Dictionary<Stream, int> volumes = new Dictionary<Stream, int>();
        static readonly HashSet<Stream> muted = new HashSet<Stream>();

        public bool WiredHeadsetOn => DeviceState.HeadsetPlugged;

        public int GetStreamMaxVolume(Stream streamType) => streamType == Stream.Music || streamType == Stream.VoiceCall ? 15 : 7;

        public int GetStreamVolume(Stream streamType)
        {
            lock (volumes) return muted.Contains(streamType) ? 0 : volumes.TryGetValue(streamType, out int v) ? v : GetStreamMaxVolume(streamType) / 2;
        }

        public void SetStreamVolume(Stream streamType, int index, VolumeNotificationFlags flags)
        {
            lock (volumes) volumes[streamType] = Math.Clamp(index, 0, GetStreamMaxVolume(streamType));
        }

        public void SetStreamMute(Stream streamType, bool state)
        {
            lock (volumes) { if (state) muted.Add(streamType); else muted.Remove(streamType); }
        }
    }

    public class MediaRecorder : Java.Lang.Object
    {
        string outputFile;
        int maxDurationMs;
        long startedAt = -1;

        // Every camera sees DeviceState.CameraPicture, and the recording keeps only that picture and its
        // length, so the sources, encoders, sizes and the preview surface change nothing in the file.
        public void SetCamera(Android.Hardware.Camera c) { }
        public void SetPreviewDisplay(Android.Views.Surface sv) { }
        public void SetVideoSource(VideoSource videoSource) { }
        public void SetAudioSource(AudioSource audioSource) { }
        public void SetOutputFormat(OutputFormat outputFormat) { }
        public void SetVideoEncoder(VideoEncoder videoEncoder) { }
        public void SetAudioEncoder(AudioEncoder audioEncoder) { }
        public void SetAudioEncodingBitRate(int bitRate) { }
        public void SetVideoSize(int width, int height) { }
        public void SetOrientationHint(int degrees) { }
        public void SetMaxDuration(int maxDurationMs) { this.maxDurationMs = maxDurationMs; }
        public void SetOutputFile(string path) { outputFile = path; }

        /// <summary>Opens (creates) the output file, as the phone does: a path that cannot be a file fails.</summary>
        public void Prepare()
        {
            if (outputFile == null) throw new Java.Lang.IllegalStateException("No output file specified");
            try { System.IO.File.Create(outputFile).Dispose(); }
            catch (Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException)
            {
                throw new Java.IO.IOException("prepare failed.");
            }
        }

        public void Start()
        {
            if (outputFile == null) throw new Java.Lang.IllegalStateException("start called in an invalid state");
            startedAt = DeviceState.Uptime;
        }

        /// <summary>Ends a recording that was started: its file gets the recorded time (up to the maximum) and the picture.</summary>
        public void Stop()
        {
            if (startedAt < 0) throw new Java.Lang.IllegalStateException("stop called in an invalid state");
            long duration = DeviceState.Uptime - startedAt;
            if (maxDurationMs > 0) duration = Math.Min(duration, maxDurationMs);
            MediaFile.WriteRecording(outputFile, duration, Android.Hardware.Camera.Picture());
            startedAt = -1;
        }

        public void Reset()
        {
            if (startedAt >= 0) Stop();
            outputFile = null;
            maxDurationMs = 0;
        }

        public void Release() => Reset();
    }

    public class MediaMetadataRetriever : Java.Lang.Object
    {
        byte[] content;

        public void SetDataSource(string path)
        {
            content = MediaFile.Read(path);
            if (content == null) throw new ArgumentException("setDataSource failed: status = 0x80000000");
        }

        public string ExtractMetadata(MetadataKey keyCode) => keyCode == MetadataKey.Duration ? MediaFile.DurationMs(content).ToString() : null;

        /// <summary>Every frame of a recording is the picture the camera saw; null past its end or for a file without frames.</summary>
        public Android.Graphics.Bitmap GetFrameAtTime(long timeUs, Option option)
        {
            byte[] frame = MediaFile.Frame(content);
            if (frame == null || timeUs > MediaFile.DurationMs(content) * 1000L) return null;
            return Android.Graphics.BitmapFactory.DecodeByteArray(frame, 0, frame.Length, null);
        }

        public void Release() { content = null; }
    }

    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        readonly ExifProfile exif;

        public ExifInterface(string filename)
        {
            if (!System.IO.File.Exists(filename)) throw new Java.IO.FileNotFoundException(filename + ": open failed: ENOENT (No such file or directory)");
            try { exif = Image.Identify(filename)?.Metadata.ExifProfile; }
            catch (UnknownImageFormatException) { }
        }

        /// <summary>Null when the picture has no such tag.</summary>
        public string GetAttribute(string tag)
        {
            var orientation = tag == TagOrientation ? exif?.GetValue(ExifTag.Orientation) : null;
            return orientation?.Value.ToString();
        }
    }
}
