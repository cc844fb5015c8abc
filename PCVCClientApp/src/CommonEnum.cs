namespace PCVCClientApp
{
    /// <summary>
    /// Named values the screens cast to int for CommonVariables.ScreenID and LangID.
    /// </summary>
    public static class CommonEnum
    {
        /// <summary>Server-side screen ids of the thank-you narration: single proposal and combo.</summary>
        public enum ScreenShot
        {
            Screen8 = 8,
            Screen17 = 17
        }

        /// <summary>Language ids as LangID holds them (1 English, 2 Hindi).</summary>
        public enum Language
        {
            English = 1,
            Hindi = 2
        }
    }
}
