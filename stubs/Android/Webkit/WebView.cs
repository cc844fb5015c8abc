// Stand-in of Mono.Android's Android.Webkit: a WebView is a renderer that runs no JavaScript. It keeps
// the HTML it is given and the objects added with AddJavascriptInterface; the device calls a method of
// such an object by name as the page's script would (CallJavascriptInterface).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.Content;
using Android.Views;

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebChromeClient : Java.Lang.Object
    {
    }

    public class WebView : ViewGroup
    {
        public WebView(Context context) : base(context) { }

        public static bool WebContentsDebuggingEnabled { get; private set; }

        public WebSettings Settings { get; } = new WebSettings();

        /// <summary>The objects added with AddJavascriptInterface, by the name the page's script knows them by.</summary>
        public Dictionary<string, Java.Lang.Object> JavascriptInterfaces { get; } = new Dictionary<string, Java.Lang.Object>();

        /// <summary>The page last loaded and the address its relative links resolve against.</summary>
        public string Html { get; private set; }
        public string BaseUrl { get; private set; }

        public WebChromeClient ChromeClient { get; private set; }

        public static void SetWebContentsDebuggingEnabled(bool enabled) { WebContentsDebuggingEnabled = enabled; }

        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) { JavascriptInterfaces[interfaceName] = obj; }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            BaseUrl = baseUrl;
            Html = data;
        }

        public void SetWebChromeClient(WebChromeClient client) { ChromeClient = client; }

        /// <summary>
        /// Calls interfaceName.method(args) as the page's script does: only a method marked
        /// [JavascriptInterface], found by its own name or its [Export] name, and only with JavaScript on.
        /// It runs on the WebView's bridge thread (not the UI thread), and the call waits for it.
        /// </summary>
        public object CallJavascriptInterface(string interfaceName, string method, params string[] args)
        {
            if (!Settings.JavaScriptEnabled) throw new InvalidOperationException("JavaScript is not enabled in this WebView");
            if (!JavascriptInterfaces.TryGetValue(interfaceName, out Java.Lang.Object target))
                throw new InvalidOperationException(interfaceName + " is not defined");
            MethodInfo m = target.GetType().GetMethods().FirstOrDefault(x => x.GetCustomAttribute<JavascriptInterfaceAttribute>() != null
                && x.GetParameters().Length == args.Length
                && (x.Name == method || x.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == method));
            if (m == null) throw new InvalidOperationException(interfaceName + "." + method + " is not a function");
            object result = null;
            Exception error = null;
            var bridge = new Thread(() =>
            {
                try { result = m.Invoke(target, args); }
                catch (TargetInvocationException e) { error = e.InnerException; }
            }) { Name = "JavaBridge" };
            bridge.Start();
            bridge.Join();
            if (error != null) throw error;
            return result;
        }

        internal override void Describe(StringBuilder s)
        {
            s.Append(" page=").Append(Html == null ? "none" : Html.Length + " chars");
            if (JavascriptInterfaces.Count > 0) s.Append(" js=").Append(string.Join(",", JavascriptInterfaces.Keys));
            base.Describe(s);
        }
    }
}
