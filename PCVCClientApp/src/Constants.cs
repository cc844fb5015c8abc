namespace PCVCClientApp
{
    /// <summary>
    /// Fixed values shared by the app's own classes.
    /// </summary>
    public static class Constants
    {
        /// <summary>Action of the headset broadcast LoginActivity registers Receiver for.</summary>
        public const string HeadsetPlugAction = "android.intent.action.HEADSET_PLUG";
        /// <summary>Extra of that broadcast: 1 when headphones are plugged in, 0 when not.</summary>
        public const string HeadsetPlugState = "state";
        /// <summary>UploadResult.dispstat of a completed verification; failed ones upload "0".</summary>
        public const string DispositionCompleted = "1";
    }
}
