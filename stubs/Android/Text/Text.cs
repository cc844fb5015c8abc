// Stand-in of Mono.Android's Android.Text: HTML turned into plain text, input filters, text-change events.
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence { }

    class Spanned : Java.Lang.Object, ISpanned
    {
        readonly string text;
        internal Spanned(string text) { this.text = text; }
        public override string ToString() => text;
    }

    public static class Html
    {
        /// <summary>The text of the HTML as the phone shows it: line breaks and paragraphs kept, other tags dropped, entities decoded.</summary>
        public static ISpanned FromHtml(string source)
        {
            if (source == null) source = "";
            var text = Regex.Replace(source, @"\s+", " ");
            text = Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</p\s*>|</div\s*>", "\n\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]*>", "");
            return new Spanned(WebUtility.HtmlDecode(text).Trim(' '));
        }
    }

    public interface IInputFilter
    {
        Java.Lang.ICharSequence Filter(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public class InputFilterAllCaps : Java.Lang.Object, IInputFilter
    {
        public Java.Lang.ICharSequence Filter(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            var s = source.ToString().Substring(start, end - start);
            return s.Any(char.IsLower) ? new Java.Lang.String(s.ToUpperInvariant()) : null;
        }
    }

    public static class TextUtils
    {
        public static bool IsDigitsOnly(string str) => str.All(char.IsDigit);
    }

    /// <summary>A view's text changed (the app reads the view itself, not the event's details).</summary>
    public class TextChangedEventArgs : EventArgs { }
}
