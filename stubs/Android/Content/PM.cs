// Stand-in of Mono.Android's Android.Content.PM: the package manager of the phone stand-in, where only
// the app itself is installed, and the manifest enums the activity attributes name.
namespace Android.Content.PM
{
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
    public enum Permission { Denied = -1, Granted = 0 }
    public enum PackageInfoFlags { Activities = 1, MetaData = 128 }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Android.App.Phone.PackageName) throw new NameNotFoundException(packageName);
            return new PackageInfo { PackageName = packageName, VersionName = Android.App.Phone.VersionName };
        }

        /// <summary>Null for every package but the app's own: no other app is installed.</summary>
        public Intent GetLaunchIntentForPackage(string packageName) =>
            packageName == Android.App.Phone.PackageName && Android.App.Phone.MainActivity != null
                ? new Intent(Android.App.Application.Context, Android.App.Phone.MainActivity).SetAction("android.intent.action.MAIN")
                : null;
    }
}
