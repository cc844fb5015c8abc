// Stand-in of Mono.Android's Android.Net: URIs (file and web addresses) and the network state, which
// follows DeviceState.NetworkOn.
using System;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public static Uri Parse(string uriString) => new Uri(uriString);

        string Scheme { get { int i = text.IndexOf(':'); return i > 0 ? text.Substring(0, i) : null; } }

        /// <summary>The decoded path: for a file URI, the file's path.</summary>
        public string Path
        {
            get
            {
                if (Scheme == "file") return System.Uri.UnescapeDataString(text.Substring("file://".Length));
                return System.Uri.TryCreate(text, UriKind.Absolute, out System.Uri u) ? System.Uri.UnescapeDataString(u.AbsolutePath) : null;
            }
        }

        public override string ToString() => text;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => true;
    }

    /// <summary>A connection is active while the device's network setting is on.</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => DeviceState.NetworkOn ? new NetworkInfo() : null;
    }
}
