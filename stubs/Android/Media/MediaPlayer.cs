// Stand-in of Mono.Android's Android.Media.MediaPlayer: opens the file it is given (a missing file fails
// as on the phone), and "plays" it on the device clock: a recording for its recorded length, any other
// file for ClipDuration ms. Completion is raised on the UI thread when the time is up; Pause keeps the
// time left, Stop/Reset/Release drop it.
using System;
using System.Threading.Tasks;

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        /// <summary>How long the stand-in plays an audio clip, in milliseconds.</summary>
        public static int ClipDuration = 1000;

        enum State { Idle, Initialized, Prepared, Started, Paused, Completed, Stopped, End }

        State state = State.Idle;
        string path;
        int duration, remaining;
        long startedAt;
        int generation;

        public event EventHandler Completion;

        public bool IsPlaying => state == State.Started;

        public int Duration => state >= State.Prepared && state <= State.Stopped ? duration : 0;

        public static MediaPlayer Create(Android.Content.Context context, Android.Net.Uri uri)
        {
            var player = new MediaPlayer();
            try
            {
                player.SetDataSource(context, uri);
                player.Prepare();
                return player;
            }
            catch (Java.IO.IOException) { return null; }
        }

        /// <summary>Creates the player that shows a video on the surface (nothing is shown).</summary>
        public static MediaPlayer Create(Android.Content.Context context, Android.Net.Uri uri, Android.Views.ISurfaceHolder holder) => Create(context, uri);

        public void SetDataSource(Android.Content.Context context, Android.Net.Uri uri)
        {
            Require("setDataSource", State.Idle);
            if (!System.IO.File.Exists(uri.Path)) throw new Java.IO.IOException("setDataSource failed.");
            path = uri.Path;
            state = State.Initialized;
        }

        public void SetAudioStreamType(Stream streamtype) => Require("setAudioStreamType", State.Idle, State.Initialized, State.Stopped);

        public void Prepare()
        {
            Require("prepare", State.Initialized, State.Stopped);
            byte[] content = MediaFile.Read(path);
            if (content == null) throw new Java.IO.IOException("Prepare failed.: status=0x1");
            duration = remaining = MediaFile.DurationMs(content);
            state = State.Prepared;
        }

        public void Start()
        {
            Require("start", State.Prepared, State.Started, State.Paused, State.Completed);
            if (state == State.Started) return;
            if (state == State.Completed) remaining = duration;
            state = State.Started;
            startedAt = DeviceState.Uptime;
            int playing = ++generation;
            DeviceState.Delay(remaining).ContinueWith(_ => Android.App.Phone.Post(() => Complete(playing)));
        }

        void Complete(int playing)
        {
            if (playing != generation || state != State.Started) return;
            state = State.Completed;
            Completion?.Invoke(this, EventArgs.Empty);
        }

        public void Pause()
        {
            Require("pause", State.Started, State.Paused, State.Completed);
            if (state != State.Started) return;
            generation++;
            remaining = Math.Max(0, remaining - (int)(DeviceState.Uptime - startedAt));
            state = State.Paused;
        }

        public void Stop()
        {
            Require("stop", State.Prepared, State.Started, State.Paused, State.Completed, State.Stopped);
            generation++;
            state = State.Stopped;
        }

        public void Reset()
        {
            generation++;
            path = null;
            state = State.Idle;
        }

        public void Release()
        {
            generation++;
            state = State.End;
        }

        void Require(string call, params State[] allowed)
        {
            if (Array.IndexOf(allowed, state) < 0) throw new Java.Lang.IllegalStateException(call + " called in state " + state);
        }
    }
}
