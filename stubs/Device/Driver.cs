// Stand-in of the host's part: starts the app's MainLauncher activity on the phone stand-in and acts as
// the person holding the phone. Each command waits until the phone is idle and returns the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Device
{
    public class Driver
    {
        public const string Help = "commands: tap ID | type ID TEXT | check ID | pick ID ITEM | item ID N [CHILD] | button TEXT | date Y-M-D | menu TITLE | touch | back | grant | deny | "
            + "set network|gps|headset|rooted|camera 1|0 | set location LAT,LON | set camera-picture PATH | set clock +SECONDS | set sdk N | wait SECONDS | js OBJECT.METHOD [ARG] | screen | quit";

        readonly Dictionary<string, string> extras;
        readonly Assembly app;
        int toastsShown, intentsShown, crashesShown;

        /// <summary>The phone for one run of the app. dataDir: the phone's storage (default: DeviceState.DataDir);
        /// extras: the launch intent's string extras; app: the app assembly (default: PCVCClientApp).</summary>
        public Driver(string dataDir = null, IDictionary<string, string> extras = null, Assembly app = null)
        {
            if (dataDir != null) DeviceState.DataDir = Path.GetFullPath(dataDir);
            this.extras = new Dictionary<string, string>(extras ?? new Dictionary<string, string>());
            this.app = app ?? Assembly.Load("PCVCClientApp");
        }

        /// <summary>True once `quit` was given or the app has no activity left.</summary>
        public bool Quit { get; private set; }

        /// <summary>False until Start: commands before it (`set ...`) only change the device.</summary>
        bool started;

        /// <summary>Loads the app, starts its MainLauncher activity with the extras, waits until idle, returns the screen.</summary>
        public string Start()
        {
            Directory.CreateDirectory(DeviceState.DataDir);
            DeviceState.AppDir = Path.GetDirectoryName(app.Location);
            Phone.Reset();
            Phone.AppAssembly = app;
            Android.Content.Res.Resources.ResourceClass = app.GetType("PCVCClientApp.Resource");
            ReadManifest();
            Phone.MainActivity = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("the app has no activity with MainLauncher = true");
            var intent = new Intent(Application.Context, Phone.MainActivity).SetAction("android.intent.action.MAIN");
            foreach (var pair in extras) intent.PutExtra(pair.Key, pair.Value);
            Phone.Start();
            started = true;
            Phone.Invoke(() => { Application.Context.StartActivity(intent); return 0; });
            Phone.WaitIdle();
            return Screen();
        }

        void ReadManifest()
        {
            var path = new[] { "Properties/AndroidManifest.xml", "AndroidManifest.xml" }.Select(p => Path.Combine(DeviceState.AppDir, p)).FirstOrDefault(File.Exists);
            if (path == null) return;
            var root = XDocument.Load(path).Root;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            Phone.PackageName = (string)root.Attribute("package") ?? Phone.PackageName;
            Phone.VersionName = (string)root.Attribute(android + "versionName") ?? Phone.VersionName;
        }

        /// <summary>Performs one command (see Help), waits until the phone is idle and returns the screen (or the error, then the screen).</summary>
        public string Do(string command)
        {
            string error;
            try { error = Act(command.Trim()); }
            catch (Exception e) { error = e.Message; }
            Phone.WaitIdle();
            var screen = Screen();
            return error == null ? screen : "! " + error + "\n" + screen;
        }

        string Act(string command)
        {
            var parts = command.Split(' ', 2);
            var verb = parts[0].ToLowerInvariant();
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            string First() => rest.Split(' ', 2)[0];
            string Second() => rest.Contains(' ') ? rest.Substring(rest.IndexOf(' ') + 1) : throw new ArgumentException(verb + " needs two arguments");
            switch (verb)
            {
                case "tap":
                    return OnUi(() =>
                    {
                        var view = Usable(rest);
                        // The host layout holds several bars with the same button ids; the tap reaches the one that listens.
                        if (!view.Tap() && !AllViews().Any(v => v != view && v.Id == view.Id && v.Enabled && v.Tap())) TouchActivity();
                    });
                case "touch":
                    return OnUi(() => TouchActivity());
                case "type":
                    return OnUi(() =>
                    {
                        if (!(Usable(First()) is TextView field)) throw new ArgumentException(First() + " is not a text field");
                        field.RequestFocus();
                        Android.Views.InputMethods.InputMethodManager.KeyboardShown = true;
                        field.Type(rest.Contains(' ') ? Second() : "");
                    });
                case "check":
                    return OnUi(() =>
                    {
                        if (!(Usable(rest) is CompoundButton box)) throw new ArgumentException(rest + " is not a check box");
                        box.PerformClick();
                    });
                case "pick":
                    return OnUi(() =>
                    {
                        if (!(Usable(First()) is Spinner spinner)) throw new ArgumentException(First() + " is not a spinner");
                        var item = Second();
                        var rows = spinner.Rows().ToList();
                        int at = rows.FindIndex(r => string.Equals(r, item, StringComparison.OrdinalIgnoreCase));
                        if (at < 0) throw new ArgumentException("no item \"" + item + "\" in " + First() + " (items: " + string.Join(", ", rows) + ")");
                        spinner.SetSelection(at);
                    });
                case "item":
                    return OnUi(() =>
                    {
                        if (!(Usable(First()) is AdapterView list)) throw new ArgumentException(First() + " is not a list or spinner");
                        var row = Second().Split(' ', 2);
                        int n = int.Parse(row[0], CultureInfo.InvariantCulture);
                        if (n < 0 || n >= list.Rows().Count()) throw new ArgumentException("no row " + n + " in " + First());
                        if (list is Spinner) list.SetSelection(n);
                        else list.ClickItem(n, row.Length > 1 ? Android.Content.Res.Resources.IdOf("Id", row[1]) : 0);
                    });
                case "button":
                    return OnUi(() =>
                    {
                        var button = OpenDialogs().SelectMany(d => d.Buttons).LastOrDefault(b => string.Equals(b.Text, rest, StringComparison.OrdinalIgnoreCase))
                            ?? throw new ArgumentException("no dialog button \"" + rest + "\"");
                        if (!button.Enabled || button.Visibility != ViewStates.Visible) throw new ArgumentException("button \"" + rest + "\" is disabled");
                        button.PerformClick();
                    });
                case "date":
                    return OnUi(() =>
                    {
                        var picker = OpenDialogs().OfType<DatePickerDialog>().LastOrDefault() ?? throw new ArgumentException("no date picker is open");
                        picker.Pick(DateTime.ParseExact(rest, new[] { "yyyy-M-d", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None));
                    });
                case "menu":
                    return OnUi(() =>
                    {
                        var popup = Phone.Popup ?? throw new ArgumentException("no menu is open");
                        if (!popup.Pick(rest)) throw new ArgumentException("no menu item \"" + rest + "\"");
                    });
                case "back":
                    return OnUi(Back);
                case "grant":
                case "deny":
                    return Phone.AnswerPrompt(verb == "grant") ? null : "no permission prompt is open";
                case "set":
                    return Set(First().ToLowerInvariant(), Second());
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture)));
                    return null;
                case "js":
                    return Js(First(), rest.Contains(' ') ? Second() : null);
                case "screen":
                    return null;
                case "quit":
                    Quit = true;
                    return null;
                default:
                    return "unknown command; " + Help;
            }
        }

        static string OnUi(Action action)
        {
            string error = null;
            Phone.Invoke(() =>
            {
                try { action(); }
                catch (ArgumentException e) { error = e.Message; }
                catch (FormatException e) { error = e.Message; }
                return 0;
            });
            return error;
        }

        /// <summary>A touch on the window that no view takes: the top activity's OnTouchEvent gets it.</summary>
        static void TouchActivity()
        {
            var top = Phone.Top ?? throw new ArgumentException("no activity is open");
            top.OnTouchEvent(new MotionEvent(MotionEventActions.Down));
            top.OnTouchEvent(new MotionEvent(MotionEventActions.Up));
        }

        static void Back()
        {
            var dialog = OpenDialogs().LastOrDefault();
            if (dialog != null)
            {
                if (dialog.Cancelable) dialog.Cancel();
                return;
            }
            if (Phone.Popup != null)
            {
                Phone.Popup.Dismiss();
                return;
            }
            var top = Phone.Top ?? throw new ArgumentException("no activity is open");
            if (!top.OnKeyDown(Keycode.Back, new KeyEvent(0, Keycode.Back))) top.OnBackPressed();
        }

        string Set(string setting, string value)
        {
            bool On() => value == "1" || value.Equals("on", StringComparison.OrdinalIgnoreCase) || value.Equals("true", StringComparison.OrdinalIgnoreCase);
            switch (setting)
            {
                case "network": DeviceState.NetworkOn = On(); break;
                case "gps":
                    DeviceState.GpsOn = On();
                    // Switching location from the quick-settings shade pauses and resumes the activity on top.
                    OnUi(() => { var top = Phone.Top; if (top != null && top.Resumed) { top.Pause(); top.Resume(); } });
                    break;
                case "rooted": DeviceState.Rooted = On(); break;
                case "camera": DeviceState.FrontCamera = On(); break;
                case "clock": DeviceState.ClockAheadMs += (long)(double.Parse(value.TrimStart('+'), CultureInfo.InvariantCulture) * 1000); break;
                case "sdk": DeviceState.SdkInt = int.Parse(value, CultureInfo.InvariantCulture); break;
                case "camera-picture": DeviceState.CameraPicture = value.Length == 0 || value == "-" ? null : Path.GetFullPath(value); break;
                case "location":
                    var ll = value.Split(',');
                    DeviceState.Latitude = double.Parse(ll[0], CultureInfo.InvariantCulture);
                    DeviceState.Longitude = double.Parse(ll[1], CultureInfo.InvariantCulture);
                    break;
                case "headset":
                    DeviceState.HeadsetPlugged = On();
                    Phone.SendBroadcast(Phone.HeadsetIntent());
                    break;
                default: return "unknown setting " + setting;
            }
            return null;
        }

        /// <summary>A page's script calls a method of an object the app added to a WebView (on the WebView's bridge thread, not the UI thread).</summary>
        string Js(string target, string argument)
        {
            int dot = target.IndexOf('.');
            if (dot < 0) return "js needs OBJECT.METHOD";
            string name = target.Substring(0, dot), method = target.Substring(dot + 1);
            var bridge = Phone.Invoke(() => AllViews().Where(v => v.GetType().Name == "WebView")
                .Select(v => Member(v, "JavascriptInterfaces") as IDictionary)
                .Where(d => d != null && d.Contains(name)).Select(d => d[name]).LastOrDefault());
            if (bridge == null) return "no JavaScript interface \"" + name + "\" on screen";
            var m = bridge.GetType().GetMethods().FirstOrDefault(x => x.Name == method || x.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == method);
            if (m == null) return "\"" + name + "\" has no method " + method;
            var args = m.GetParameters().Length == 0 ? new object[0] : new object[] { argument };
            Exception error = null;
            var call = new Thread(() =>
            {
                try { m.Invoke(bridge, args); }
                catch (TargetInvocationException e) { error = e.InnerException; }
            }) { Name = "JavaBridge" };
            call.Start();
            call.Join();
            return error == null ? null : "JavaScript interface threw " + error;
        }

        static object Member(object target, string name)
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            var type = target.GetType();
            for (; type != null; type = type.BaseType)
            {
                var f = type.GetField(name, all);
                if (f != null) return f.GetValue(target);
                var p = type.GetProperty(name, all);
                if (p != null) return p.GetValue(target);
            }
            return null;
        }

        static List<Dialog> OpenDialogs()
        {
            lock (Phone.Dialogs) return Phone.Dialogs.Where(d => d.IsShowing).ToList();
        }

        /// <summary>The windows the person sees, topmost last: the top activity, then the open dialogs.</summary>
        static IEnumerable<View> Windows()
        {
            var top = Phone.Top;
            if (top != null) yield return top.Window.DecorView;
            foreach (var dialog in OpenDialogs()) yield return dialog.Window.DecorView;
        }

        static IEnumerable<View> Shown(View view)
        {
            if (view.Visibility != ViewStates.Visible) yield break;
            yield return view;
            if (view is AdapterView) yield break;
            foreach (var child in view.Children)
                foreach (var v in Shown(child)) yield return v;
        }

        static IEnumerable<View> AllViews() => Windows().SelectMany(Shown);

        /// <summary>The visible view with this id name (topmost window first), or with this text; it must be enabled.</summary>
        static View Usable(string name)
        {
            int id = Android.Content.Res.Resources.IdOf("Id", name);
            var windows = Windows().Reverse().ToList();
            var view = windows.Select(w => Shown(w).FirstOrDefault(v => id != 0 && v.Id == id)).FirstOrDefault(v => v != null)
                ?? windows.Select(w => Shown(w).LastOrDefault(v => v is TextView t && t.Text == name)).FirstOrDefault(v => v != null);
            if (view == null)
            {
                var hidden = windows.Select(w => w.Find(id)).FirstOrDefault(v => v != null && id != 0);
                throw new ArgumentException(hidden != null ? name + " is not visible" : "no view " + name + " on screen");
            }
            for (var v = view; v != null; v = v.Parent)
                if (!v.Enabled) throw new ArgumentException(name + " is disabled");
            return view;
        }

        /// <summary>The screen: activity, fragments, visible views with their state, open dialogs, menu, prompt; new toasts, started intents and crashes.</summary>
        public string Screen() => Phone.Invoke(() =>
        {
            var s = new StringBuilder();
            var top = Phone.Top;
            if (!started) s.AppendLine("(the app is not started)");
            else if (top == null)
            {
                s.AppendLine("(the app has no activity open)");
                Quit = true;
            }
            else
            {
                s.AppendLine("== " + top.GetType().Name);
                foreach (var f in top.FragmentManager.Fragments)
                    s.AppendLine("fragment " + f.GetType().Name + (f.ContainerId != 0 ? " in " + (Android.Content.Res.Resources.NameOf("Id", f.ContainerId) ?? f.ContainerId.ToString()) : "") + (f.IsHidden ? " (hidden)" : ""));
                Print(top.Window.DecorView, s, "  ");
            }
            foreach (var dialog in OpenDialogs())
            {
                s.AppendLine("-- dialog " + dialog.GetType().Name + (dialog.Title != null ? " " + View.Quote(dialog.Title) : "") + (dialog.Owner != null ? " (" + dialog.Owner.GetType().Name + ")" : "") + (dialog.Cancelable ? "" : " not cancelable"));
                if (dialog is AlertDialog alert && alert.Message != null) s.AppendLine("  " + View.Quote(alert.Message));
                Print(dialog.Window.DecorView, s, "  ", dialog);
                var buttons = dialog.Buttons.Where(b => b.Visibility == ViewStates.Visible).Select(b => "[" + b.Text + "]" + (b.Enabled ? "" : "(disabled)"));
                if (buttons.Any()) s.AppendLine("  buttons: " + string.Join(" ", buttons));
            }
            if (Phone.Popup != null) s.AppendLine("-- menu: " + string.Join(" | ", Phone.Popup.Titles));
            lock (Phone.Prompts)
                foreach (var prompt in Phone.Prompts) s.AppendLine("-- permission prompt: " + string.Join(", ", prompt.Permissions));
            lock (Phone.Toasts)
            {
                foreach (var toast in Phone.Toasts.Skip(toastsShown)) s.AppendLine("toast: " + View.Quote(toast));
                toastsShown = Phone.Toasts.Count;
            }
            lock (Phone.StartedIntents)
            {
                foreach (var intent in Phone.StartedIntents.Skip(intentsShown)) s.AppendLine("started: " + intent);
                intentsShown = Phone.StartedIntents.Count;
            }
            var clip = Plugin.Clipboard.CrossClipboard.Current.GetText();
            if (!string.IsNullOrEmpty(clip)) s.AppendLine("clipboard: " + clip);
            lock (Phone.Crashes)
            {
                foreach (var crash in Phone.Crashes.Skip(crashesShown)) s.AppendLine("crash: " + crash);
                crashesShown = Phone.Crashes.Count;
            }
            return s.ToString().TrimEnd();
        });

        static void Print(View root, StringBuilder s, string indent, Dialog dialog = null)
        {
            foreach (var view in Shown(root))
            {
                if (dialog is AlertDialog && (view is Button b && dialog.Buttons.Contains(b) || view.Id == Android.Content.Res.Resources.TitleDividerId)) continue;
                if (dialog is AlertDialog alert && view is TextView t && view.Parent == root && (t.Text == alert.Message || t.Text == dialog.Title)) continue;
                var name = view.Id > 0 ? Android.Content.Res.Resources.NameOf("Id", view.Id) : null;
                bool plain = view.GetType() == typeof(View) || view is ViewGroup && !(view is AdapterView) && !(view is DatePicker) && (view.GetType().Namespace == "Android.Widget" || view.GetType().Namespace == "Android.Views");
                if (name == null && (plain || view is TextView tv && tv.Text.Length == 0)) continue;
                if (name != null && plain && view is ViewGroup) continue;
                var line = new StringBuilder(indent).Append(name ?? "-").Append(' ').Append(view.GetType().Name);
                view.Describe(line);
                s.AppendLine(line.ToString());
                if (view is AdapterView list && !(list is Spinner))
                {
                    int i = 0;
                    foreach (var row in list.Rows()) s.AppendLine(indent + "  [" + i++ + "] " + row);
                }
                else if (view is Spinner spinner && spinner.Rows().Any())
                    s.AppendLine(indent + "  items: " + string.Join(" | ", spinner.Rows()));
            }
        }
    }
}
