// Stand-in of Mono.Android's Android.Views surfaces (SurfaceView, its holder and callbacks), which the
// camera preview and recorder draw on. Nothing is drawn: the surface exists as soon as someone listens
// for it, and its listeners hear of it on the UI thread.
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    public enum SurfaceType { Normal = 0, PushBuffers = 3 }

    public class Surface : Java.Lang.Object
    {
    }

    public interface ISurfaceHolderCallback
    {
        void SurfaceChanged(ISurfaceHolder holder, Android.Graphics.Format format, int width, int height);
        void SurfaceCreated(ISurfaceHolder holder);
        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    public interface ISurfaceHolder
    {
        Surface Surface { get; }
        void AddCallback(ISurfaceHolderCallback callback);
        void SetType(SurfaceType type);
    }

    public class SurfaceView : View
    {
        public SurfaceView(Context context) : base(context) { Holder = new SurfaceHolder(); }

        public ISurfaceHolder Holder { get; }

        class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
        {
            readonly List<ISurfaceHolderCallback> callbacks = new List<ISurfaceHolderCallback>();

            public Surface Surface { get; } = new Surface();

            /// <summary>A new listener hears that the surface is created and of its size (the stand-in's screen).</summary>
            public void AddCallback(ISurfaceHolderCallback callback)
            {
                if (callbacks.Contains(callback)) return;
                callbacks.Add(callback);
                Android.App.Phone.Post(() =>
                {
                    callback.SurfaceCreated(this);
                    callback.SurfaceChanged(this, Android.Graphics.Format.Rgba8888, 1080, 1920);
                });
            }

            /// <summary>The buffer type is a hint for drawing, which the stand-in does not do.</summary>
            public void SetType(SurfaceType type) { }
        }
    }
}
