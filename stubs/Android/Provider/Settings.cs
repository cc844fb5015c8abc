// Stand-in of Mono.Android's Android.Provider.Settings: the location-settings action and the device id.
namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";

        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>The stand-in's device id: a fixed 64-bit hex number, as a phone's ANDROID_ID is.</summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name) =>
                name == AndroidId ? "5a1d0c0de5a1d0c0" : null;
        }
    }
}
