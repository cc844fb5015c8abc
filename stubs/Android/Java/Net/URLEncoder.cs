// Stand-in of Mono.Android's Java.Net.URLEncoder: form encoding (application/x-www-form-urlencoded) as Java
// does it: letters, digits and ".-*_" stay, a space becomes '+', every other byte is %XX of its UTF-8.
using System.Text;

namespace Java.Net
{
    public class URLEncoder : Java.Lang.Object
    {
        public static string Encode(string s) => Encode(s, "UTF-8");

        public static string Encode(string s, string enc)
        {
            var result = new StringBuilder();
            foreach (byte b in Encoding.GetEncoding(enc).GetBytes(s))
            {
                char c = (char)b;
                if (c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z' || c >= '0' && c <= '9' || ".-*_".IndexOf(c) >= 0) result.Append(c);
                else if (c == ' ') result.Append('+');
                else result.Append('%').Append(b.ToString("X2"));
            }
            return result.ToString();
        }
    }
}
