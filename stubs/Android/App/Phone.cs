// Stand-in of the Android runtime of the phone: the one UI thread (main looper) with its queue, the
// activity stack, and the record of what is on the screen (dialogs, toasts, popup menu, permission
// prompt, started intents) that the Device program shows and acts on. Not a Mono.Android type.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public static class Phone
    {
        public static Assembly AppAssembly;
        /// <summary>The activity marked MainLauncher = true.</summary>
        public static Type MainActivity;
        public static string PackageName = "com.garlezo.apivc";
        public static string VersionName = "1.0";

        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static Thread thread;
        static int pending;
        static long lastWork = Environment.TickCount64;

        internal static readonly List<Activity> Activities = new List<Activity>();
        internal static readonly List<Dialog> Dialogs = new List<Dialog>();
        internal static readonly List<string> Toasts = new List<string>();
        internal static readonly List<Intent> StartedIntents = new List<Intent>();
        internal static readonly List<Exception> Crashes = new List<Exception>();
        internal static readonly HashSet<string> Granted = new HashSet<string>();
        internal static readonly List<PermissionPrompt> Prompts = new List<PermissionPrompt>();
        static readonly List<(BroadcastReceiver receiver, IntentFilter filter, Context context)> receivers = new List<(BroadcastReceiver, IntentFilter, Context)>();
        internal static PopupMenu Popup;
        internal static View Focused;
        static Java.Lang.Object audioManager;

        internal class PermissionPrompt
        {
            internal Activity Activity;
            internal string[] Permissions;
            internal int RequestCode;
        }

        /// <summary>The phone's audio service (one per phone).</summary>
        internal static Java.Lang.Object AudioManager => audioManager ??= new Android.Media.AudioManager();

        public static bool IsUiThread => Thread.CurrentThread == thread;

        /// <summary>Starts the UI thread (once).</summary>
        public static void Start()
        {
            lock (queue)
            {
                if (thread != null) return;
                thread = new Thread(Loop) { IsBackground = true, Name = "main" };
                thread.Start();
                // An exception that escapes one of the app's other threads (its workers, timers and async
                // void handlers) is recorded and shown as one on the UI thread is; the process that holds
                // the phone (the Device program or a test run) goes on.
                System.Runtime.ExceptionServices.ExceptionHandling.SetUnhandledExceptionHandler(e =>
                {
                    lock (Crashes) Crashes.Add(e);
                    return true;
                });
            }
        }

        static void Loop()
        {
            foreach (var work in queue.GetConsumingEnumerable())
            {
                try { work(); }
                catch (Exception e) { Crash(e); }
                finally
                {
                    lastWork = Environment.TickCount64;
                    Interlocked.Decrement(ref pending);
                }
            }
        }

        /// <summary>An exception escaped a handler on the UI thread: the app's crash hook hears of it and the device shows it.</summary>
        static void Crash(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            lock (Crashes) Crashes.Add(e);
            try { Android.Runtime.AndroidEnvironment.Raise(e); }
            catch (Exception inner) { lock (Crashes) Crashes.Add(inner); }
        }

        /// <summary>Queues work for the UI thread.</summary>
        public static void Post(Action work)
        {
            Start();
            Interlocked.Increment(ref pending);
            queue.Add(work);
        }

        /// <summary>Runs work on the UI thread: at once when already on it, else queued.</summary>
        public static void RunOnUi(Action work)
        {
            if (IsUiThread) work();
            else Post(work);
        }

        /// <summary>Runs work on the UI thread and waits for it (the device acts through this).</summary>
        public static T Invoke<T>(Func<T> work)
        {
            if (IsUiThread) return work();
            T result = default;
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Post(() =>
            {
                try { result = work(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            done.Wait();
            if (error != null) Crash(error);
            return result;
        }

        /// <summary>
        /// Waits until the phone is idle: the UI queue is empty and has stayed empty for quietMs, and no
        /// progress dialog is up (the app's worker threads show one while they work); at most capMs.
        /// </summary>
        public static void WaitIdle(int quietMs = 200, int capMs = 20000)
        {
            var start = Environment.TickCount64;
            while (Environment.TickCount64 - start < capMs)
            {
                bool busy = Volatile.Read(ref pending) > 0 || Environment.TickCount64 - Volatile.Read(ref lastWork) < quietMs;
                lock (Dialogs) busy |= Dialogs.Any(d => d is ProgressDialog);
                if (!busy) return;
                Thread.Sleep(20);
            }
        }

        internal static Activity Top
        {
            get { lock (Activities) return Activities.LastOrDefault(a => !a.IsFinishing); }
        }

        internal static void ShowToast(string text)
        {
            lock (Toasts) Toasts.Add(text);
        }

        internal static void ShowPopup(PopupMenu menu) => Popup = menu;

        internal static void DismissPopup(PopupMenu menu)
        {
            if (Popup == menu) Popup = null;
        }

        /// <summary>Starts an activity of the app (on the UI thread, after the caller's work) or hands the intent to another app.</summary>
        internal static void StartActivity(Context from, Intent intent, int requestCode)
        {
            var type = intent.ClassType ?? (intent.Component == null ? null : AppActivity(intent.Component.ClassName));
            if (type != null && !typeof(Activity).IsAssignableFrom(type)) type = null;
            if (type == null)
            {
                if (intent.Component != null && intent.Component.PackageName != PackageName || intent.Action == null)
                    throw new ActivityNotFoundException("Unable to find explicit activity class {" + intent.Component + "}; have you declared this activity in your AndroidManifest.xml?");
                lock (StartedIntents) StartedIntents.Add(intent);
                return;
            }
            Post(() => Launch(type, intent));
        }

        static Type AppActivity(string className) =>
            AppAssembly?.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) &&
                (t.FullName == className || t.GetCustomAttribute<ActivityAttribute>()?.Name == className));

        static void Launch(Type type, Intent intent)
        {
            var attribute = type.GetCustomAttribute<ActivityAttribute>();
            List<Activity> ending;
            lock (Activities)
            {
                if (intent.Flags.HasFlag(ActivityFlags.ClearTask) && intent.Flags.HasFlag(ActivityFlags.NewTask)) ending = Activities.ToList();
                else
                {
                    int at = Activities.FindIndex(a => a.GetType() == type && !a.IsFinishing);
                    bool clear = at >= 0 && (intent.Flags.HasFlag(ActivityFlags.ClearTop) || attribute?.LaunchMode == Content.PM.LaunchMode.SingleTask);
                    ending = clear ? Activities.Skip(attribute?.LaunchMode == Content.PM.LaunchMode.SingleTask ? at + 1 : at).ToList() : new List<Activity>();
                }
            }
            var previous = Top;
            previous?.Pause();
            foreach (var activity in ending) activity.IsFinishing = true;
            var existing = Top;
            if (existing != null && existing.GetType() == type && attribute?.LaunchMode == Content.PM.LaunchMode.SingleTask)
            {
                existing.Intent = intent;
                existing.Resume();
            }
            else
            {
                var activity = (Activity)Activator.CreateInstance(type);
                activity.Intent = intent;
                lock (Activities) Activities.Add(activity);
                activity.Create();
            }
            foreach (var activity in ending) Destroy(activity);
        }

        /// <summary>An activity finishes: the one below comes back, then the finished one is destroyed.</summary>
        internal static void Finish(Activity activity)
        {
            if (activity.IsFinishing) return;
            activity.IsFinishing = true;
            Post(() =>
            {
                if (activity.Resumed) activity.Pause();
                var top = Top;
                if (top != null && !top.Resumed) top.Resume();
                Destroy(activity);
            });
        }

        static void Destroy(Activity activity)
        {
            lock (Activities) if (!Activities.Remove(activity)) return;
            lock (Dialogs) Dialogs.RemoveAll(d => d.Context == activity);
            lock (receivers) receivers.RemoveAll(r => r.context == activity);
            lock (Prompts) Prompts.RemoveAll(p => p.Activity == activity);
            activity.Destroy();
        }

        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            bool all;
            lock (Granted) all = permissions.All(Granted.Contains);
            if (all) Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Content.PM.Permission.Granted).ToArray()));
            else lock (Prompts) Prompts.Add(new PermissionPrompt { Activity = activity, Permissions = permissions, RequestCode = requestCode });
        }

        /// <summary>The person answers the oldest permission prompt.</summary>
        internal static bool AnswerPrompt(bool grant)
        {
            PermissionPrompt prompt;
            lock (Prompts)
            {
                prompt = Prompts.FirstOrDefault();
                if (prompt == null) return false;
                Prompts.RemoveAt(0);
            }
            if (grant) lock (Granted) Granted.UnionWith(prompt.Permissions);
            var results = prompt.Permissions.Select(p => Granted.Contains(p) ? Content.PM.Permission.Granted : Content.PM.Permission.Denied).ToArray();
            Post(() => prompt.Activity.OnRequestPermissionsResult(prompt.RequestCode, prompt.Permissions, results));
            return true;
        }

        internal static Content.PM.Permission CheckPermission(string permission)
        {
            lock (Granted) return Granted.Contains(permission) ? Content.PM.Permission.Granted : Content.PM.Permission.Denied;
        }

        /// <summary>Registers a receiver; the sticky headset broadcast is delivered to it at once, as on the phone.</summary>
        internal static Intent RegisterReceiver(Context context, BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers) receivers.Add((receiver, filter, context));
            if (!filter.Actions.Contains(HeadsetPlug)) return null;
            var sticky = HeadsetIntent();
            Post(() => receiver.OnReceive(context, sticky));
            return sticky;
        }

        internal const string HeadsetPlug = "android.intent.action.HEADSET_PLUG";

        internal static Intent HeadsetIntent() => new Intent(HeadsetPlug).PutExtra("state", DeviceState.HeadsetPlugged ? 1 : 0).PutExtra("name", "Headset");

        /// <summary>Delivers a broadcast on the UI thread to the registered receivers it is for (by action, or by receiver class).</summary>
        public static void SendBroadcast(Intent intent)
        {
            List<(BroadcastReceiver receiver, IntentFilter filter, Context context)> targets;
            lock (receivers)
                targets = receivers.Where(r => intent.ClassType != null ? r.receiver.GetType() == intent.ClassType : r.filter.Matches(intent)).ToList();
            foreach (var target in targets) Post(() => target.receiver.OnReceive(target.context, intent));
        }

        /// <summary>Forgets everything of a previous run (the Device program starts each app run with this).</summary>
        public static void Reset()
        {
            lock (Activities) Activities.Clear();
            lock (Dialogs) Dialogs.Clear();
            lock (Toasts) Toasts.Clear();
            lock (StartedIntents) StartedIntents.Clear();
            lock (Crashes) Crashes.Clear();
            lock (Prompts) Prompts.Clear();
            lock (Granted) Granted.Clear();
            lock (receivers) receivers.Clear();
            Popup = null;
            Focused = null;
            Runtime.AndroidEnvironment.Reset();
        }
    }
}
