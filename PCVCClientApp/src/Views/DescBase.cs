namespace PCVCClientApp.Views
{
    /// <summary>
    /// Base of the preprocessed Razor template Desc: Execute writes the page through WriteLiteral
    /// and Write, and GenerateString returns it as text.
    /// </summary>
    public abstract class DescBase
    {
        System.IO.TextWriter __razor_writer;

        public abstract void Execute();

        public string GenerateString()
        {
            using (System.IO.StringWriter writer = new System.IO.StringWriter())
            {
                __razor_writer = writer;
                Execute();
                __razor_writer = null;
                return writer.ToString();
            }
        }

        protected void WriteLiteral(string value)
        {
            __razor_writer.Write(value);
        }

        /// <summary>Model values are HTML-encoded, as Razor does; null writes nothing.</summary>
        protected void Write(object value)
        {
            if (value != null)
            {
                __razor_writer.Write(System.Net.WebUtility.HtmlEncode(value.ToString()));
            }
        }
    }
}
