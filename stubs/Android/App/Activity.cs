// Stand-in of Mono.Android's Android.App.Activity and Application: an activity's window holds the views
// of its layout; its lifecycle calls run on the stand-in's UI thread (Android.App.Phone).
using System;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        /// <summary>The app's context: one per phone.</summary>
        public static Context Context { get; } = new Application();
    }

    public class Activity : ContextWrapper
    {
        public Activity()
        {
            Window = new Window(this);
            FragmentManager = new FragmentManager(this);
        }

        public Intent Intent { get; set; }
        public FragmentManager FragmentManager { get; }
        public Window Window { get; }
        public IWindowManager WindowManager => Views.WindowManager.Instance;
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public bool IsFinishing { get; internal set; }
        internal bool Resumed;
        internal View Content => ((ViewGroup)Window.DecorView).GetChildAt(0);

        /// <summary>The focused view, if it is in this activity's window.</summary>
        public View CurrentFocus => Phone.Focused != null && Phone.Focused.RootView == Window.DecorView ? Phone.Focused : null;

        public void SetContentView(int layoutResID)
        {
            var decor = (ViewGroup)Window.DecorView;
            decor.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, decor, true);
        }

        public View FindViewById(int id) => Window.DecorView.Find(id);
        public T FindViewById<T>(int id) where T : View => (T)Window.DecorView.Find(id);

        public void RunOnUiThread(Action action) => Phone.RunOnUi(action);

        public override void StartActivity(Intent intent) => Phone.StartActivity(this, intent, -1);
        public void StartActivityForResult(Intent intent, int requestCode) => Phone.StartActivity(this, intent, requestCode);

        public virtual void Finish() => Phone.Finish(this);

        /// <summary>
        /// The base body is empty and needs no call here, whereas on Android an override of
        /// OnCreate that skips base.OnCreate throws SuperNotCalledException.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnDestroy() { }

        /// <summary>Back finishes the activity (the app puts no fragment on a back stack).</summary>
        public virtual void OnBackPressed() => Finish();

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        internal void Create()
        {
            // The saved state is always null in this stub, whereas Android passes the bundle saved
            // before the activity was recreated.
            OnCreate(null);
            FragmentManager.ExecutePendingTransactions();
            OnStart();
            FragmentManager.Dispatch(f => f.OnStart());
            Resume();
        }

        internal void Resume()
        {
            Resumed = true;
            OnResume();
            FragmentManager.Dispatch(f => f.OnResume());
        }

        internal void Pause()
        {
            Resumed = false;
            FragmentManager.Dispatch(f => f.OnPause());
            OnPause();
        }

        internal void Destroy()
        {
            // No OnStop runs before teardown in this stub, whereas Android stops an activity
            // before destroying it.
            FragmentManager.DestroyAll();
            OnDestroy();
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool AllowTaskReparenting { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public bool ClearTaskOnLaunch { get; set; }
        public bool Exported { get; set; }
        public string Label { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public bool MainLauncher { get; set; }
        public string Name { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public string Theme { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }
}
