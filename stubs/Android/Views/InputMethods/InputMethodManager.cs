// Stand-in of Mono.Android's Android.Views.InputMethods: the soft keyboard, shown or hidden.
using Android.OS;

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1 }

    public class InputMethodManager : Java.Lang.Object
    {
        internal static readonly InputMethodManager Instance = new InputMethodManager();

        /// <summary>Whether the soft keyboard is up: typing into a field raises it, hiding lowers it.</summary>
        internal static bool KeyboardShown;

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            var wasShown = KeyboardShown;
            KeyboardShown = false;
            return wasShown;
        }
    }
}
