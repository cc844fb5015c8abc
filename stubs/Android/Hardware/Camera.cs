// Stand-in of Mono.Android's Android.Hardware.Camera: camera 0 looks back, camera 1 (present while
// DeviceState.FrontCamera is on) looks front. Every camera sees DeviceState.CameraPicture (an image file),
// or a blank grey picture when it is null; TakePicture hands its JPEG to the callback on the UI thread.
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Android.Hardware
{
    public enum CameraFacing { Back = 0, Front = 1 }

    public class Camera : Java.Lang.Object
    {
        readonly int cameraId;
        bool released;

        Camera(int cameraId) { this.cameraId = cameraId; }

        public static int NumberOfCameras => DeviceState.FrontCamera ? 2 : 1;

        /// <summary>The picture the cameras see, as JPEG.</summary>
        internal static byte[] Picture()
        {
            string file = DeviceState.CameraPicture;
            if (file != null && Image.DetectFormat(file)?.Name == "JPEG") return File.ReadAllBytes(file);
            using (var image = file != null ? Image.Load(file) : new Image<Rgb24>(640, 480, new Rgb24(0x80, 0x80, 0x80)))
            using (var jpeg = new MemoryStream())
            {
                image.SaveAsJpeg(jpeg);
                return jpeg.ToArray();
            }
        }

        static void Check(int cameraId)
        {
            if (cameraId < 0 || cameraId >= NumberOfCameras) throw new Java.Lang.Exception("Fail to connect to camera service");
        }

        public static void GetCameraInfo(int cameraId, CameraInfo cameraInfo)
        {
            Check(cameraId);
            cameraInfo.Facing = cameraId == 1 ? CameraFacing.Front : CameraFacing.Back;
            cameraInfo.Orientation = cameraId == 1 ? 270 : 90;
        }

        public static Camera Open(int cameraId)
        {
            Check(cameraId);
            return new Camera(cameraId);
        }

        /// <summary>Degrees the preview is turned; nothing is shown.</summary>
        public int DisplayOrientation { get; private set; }

        public bool Previewing { get; private set; }

        /// <summary>Locked while the app holds the camera, unlocked while a MediaRecorder may use it.</summary>
        public bool Locked { get; private set; } = true;

        public void SetDisplayOrientation(int degrees) { DisplayOrientation = degrees; }
        public void SetPreviewDisplay(Android.Views.ISurfaceHolder holder) { }
        public void StartPreview() { Previewing = true; }
        public void StopPreview() { Previewing = false; }
        public void Lock() { Locked = true; }
        public void Unlock() { Locked = false; }
        public void Release() { released = true; Previewing = false; }

        /// <summary>The preview stops, as on the phone, and the callbacks follow on the UI thread.</summary>
        public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback postview, IPictureCallback jpeg)
        {
            if (released) throw new Java.Lang.Exception("Camera is being used after Camera.release() was called");
            Previewing = false;
            byte[] picture = Picture();
            Android.App.Phone.Post(() =>
            {
                shutter?.OnShutter();
                jpeg?.OnPictureTaken(picture, this);
            });
        }

        public override string ToString() => "camera " + cameraId;

        public class CameraInfo : Java.Lang.Object
        {
            public CameraFacing Facing;
            public int Orientation;
        }

        public interface IPictureCallback
        {
            void OnPictureTaken(byte[] data, Camera camera);
        }

        public interface IShutterCallback
        {
            void OnShutter();
        }
    }
}
