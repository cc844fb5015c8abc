namespace PCVCClientApp
{
    public static class ExtentionMethods
    {
        /// <summary>
        /// Captions and proposal fields may be missing; they are shown as empty text instead of
        /// failing in Html.FromHtml or string concatenation.
        /// </summary>
        public static string CheckForNull(this string value)
        {
            return value ?? string.Empty;
        }
    }
}
