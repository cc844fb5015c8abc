// Stand-in of Mono.Android's Android.Content.Context/ContextWrapper: the app's context on the phone stand-in.
// Files live under DeviceState.DataDir, resources come from the app's Resources folder, activities and
// broadcasts go through Android.App.Phone (the stand-in's runtime).
using System;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string AudioService = "audio";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string PowerService = "power";
        public const string LocationService = "location";
        public const string ConnectivityService = "connectivity";

        public virtual Context ApplicationContext => Application.Context;
        public AssetManager Assets => AssetManager.Instance;
        public Resources Resources => Resources.Instance;
        public ContentResolver ContentResolver => ContentResolver.Instance;
        public PackageManager PackageManager => PackageManager.Instance;
        public string PackageName => Phone.PackageName;

        public Java.IO.File FilesDir => Android.OS.Environment.Folder(Path.Combine(DeviceState.DataDir, "files"));

        public string GetString(int resId) => Resources.GetString(resId);

        /// <summary>
        /// Ignores mode and builds a new object on each call, unlike Android, which hands back one
        /// shared instance per name; here each read goes back to the file.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new SharedPreferences(name);

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case AudioService: return Phone.AudioManager;
                case InputMethodService: return Views.InputMethods.InputMethodManager.Instance;
                case LayoutInflaterService: return new Views.LayoutInflater(this);
                case PowerService: return new Android.OS.PowerManager();
                case LocationService: return new Android.Locations.LocationManager();
                case ConnectivityService: return new Android.Net.ConnectivityManager();
                default: return null;
            }
        }

        public virtual void StartActivity(Intent intent) => Phone.StartActivity(this, intent, -1);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => Phone.RegisterReceiver(this, receiver, filter);
        public void SendBroadcast(Intent intent) => Phone.SendBroadcast(intent);
    }

    /// <summary>
    /// Empty in this stub, while Android's ContextWrapper takes a base context and passes its calls
    /// to it.
    /// </summary>
    public class ContextWrapper : Context { }

    public enum FileCreationMode { Private = 0 }

    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();
    }
}
