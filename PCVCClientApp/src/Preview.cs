using Android.Content;
using Android.Graphics;
using Android.Views;

namespace PCVCClientApp
{
    /// <summary>
    /// The surface ImageCameraPreview adds to its frame so the camera has a display: setting
    /// PreviewCamera starts the preview on it once the surface exists; null stops it (the caller
    /// releases the camera afterwards).
    /// </summary>
    public class Preview : SurfaceView, ISurfaceHolderCallback
    {
        Android.Hardware.Camera camera;
        bool surfaceReady;

        public Preview(Context context) : base(context)
        {
            Holder.AddCallback(this);
        }

        public Android.Hardware.Camera PreviewCamera
        {
            get { return camera; }
            set
            {
                if (camera != null && surfaceReady)
                {
                    camera.StopPreview();
                }
                camera = value;
                StartPreview();
            }
        }

        void StartPreview()
        {
            if (camera != null && surfaceReady)
            {
                camera.SetPreviewDisplay(Holder);
                camera.StartPreview();
            }
        }

        public void SurfaceCreated(ISurfaceHolder holder)
        {
            surfaceReady = true;
            StartPreview();
        }

        public void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height)
        {
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            if (camera != null)
            {
                camera.StopPreview();
            }
            surfaceReady = false;
        }
    }
}
