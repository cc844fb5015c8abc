// Stand-in of Mono.Android's Android.Content intents, component names, intent filters and broadcast receivers.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { ClearTop = 0x4000000, NewTask = 0x10000000, ClearTask = 0x8000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";

        internal readonly Bundle Extras = new Bundle();
        internal Type ClassType;

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context context, Type type)
        {
            ClassType = type;
            Component = new ComponentName(context?.PackageName ?? Android.App.Phone.PackageName, type.FullName);
        }

        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public ComponentName Component { get; private set; }

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        public Intent PutExtra(string name, string value) { Extras.Values[name] = value; return this; }
        public Intent PutExtra(string name, string[] value) { Extras.Values[name] = value; return this; }
        public Intent PutExtra(string name, int value) { Extras.Values[name] = value; return this; }
        public Intent PutExtras(Bundle extras)
        {
            foreach (var pair in extras.Values) Extras.Values[pair.Key] = pair.Value;
            return this;
        }
        public string GetStringExtra(string name) => Extras.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => Extras.Values.TryGetValue(name, out var v) && v is int i ? i : defaultValue;

        /// <summary>
        /// Sets action, component and flags but no launcher category, which Android's restart
        /// intent also carries.
        /// </summary>
        public static Intent MakeRestartActivityTask(ComponentName mainActivity) =>
            new Intent(ActionMain) { Component = mainActivity, Flags = ActivityFlags.NewTask | ActivityFlags.ClearTask };
        const string ActionMain = "android.intent.action.MAIN";

        /// <summary>
        /// Flags print as enum names and each extra is listed, whereas Android prints the flags in
        /// hex and only notes that extras exist.
        /// </summary>
        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add("act=" + Action);
            if (Data != null) parts.Add("dat=" + Data);
            if (Type != null) parts.Add("typ=" + Type);
            if (Flags != 0) parts.Add("flg=" + Flags);
            if (Component != null) parts.Add("cmp=" + Component);
            foreach (var pair in Extras.Values)
                parts.Add(pair.Key + "=" + (pair.Value is string[] a ? "[" + string.Join(",", a) + "]" : pair.Value));
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string package, string className) { PackageName = package; ClassName = className; }
        public string PackageName { get; }
        public string ClassName { get; }
        public override string ToString() => PackageName + "/" + ClassName;
    }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly List<string> Actions = new List<string>();
        public IntentFilter(string action) { Actions.Add(action); }
        /// <summary>
        /// Compares the action alone, while Android's filter matching also weighs categories and
        /// data.
        /// </summary>
        internal bool Matches(Intent intent) => Actions.Contains(intent.Action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class ActivityNotFoundException : Java.Lang.Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }
}
