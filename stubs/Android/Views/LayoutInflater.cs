// Stand-in of Mono.Android's Android.Views.LayoutInflater: builds views from the app's layout XML
// (DeviceState.AppDir/Resources/layout) by tag name. Unknown or custom tags become a plain View or
// ViewGroup; <include> inflates the layout it names.
using System;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Widget;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        readonly Context context;

        public LayoutInflater(Context context) { this.context = context; }

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Build(Resources.LoadXml("layout", "Layout", resource).Root);
            if (root == null || !attachToRoot) return view;
            root.AddView(view);
            return root;
        }

        View Build(XElement element)
        {
            if (element.Name.LocalName == "include")
            {
                var layout = (string)element.Attribute("layout");
                var included = Build(Resources.LoadXml("layout", "Layout", Resources.IdOf("Layout", layout.Substring(layout.IndexOf('/') + 1))).Root);
                Apply(included, element);
                return included;
            }
            // A merge element gives null here, so its children are dropped. Android instead adds
            // them to the given root, and throws an InflateException when there is no root to
            // attach to.
            if (element.Name.LocalName == "merge" || element.Name.LocalName == "requestFocus") return null;
            var view = Create(element.Name.LocalName, element.HasElements);
            Apply(view, element);
            if (view is ViewGroup group)
                foreach (var child in element.Elements().Select(Build).Where(v => v != null)) group.AddView(child);
            return view;
        }

        static System.Collections.Generic.Dictionary<string, Type> viewTypes;

        /// <summary>Plain tags name platform widgets; dotted tags (custom or library views) are matched by their last part.</summary>
        View Create(string tag, bool hasChildren)
        {
            lock (typeof(LayoutInflater))
            {
                if (viewTypes == null)
                {
                    viewTypes = new System.Collections.Generic.Dictionary<string, Type>();
                    foreach (var t in typeof(View).Assembly.GetTypes().Concat(Android.App.Phone.AppAssembly?.GetTypes() ?? Type.EmptyTypes)
                        .Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(new[] { typeof(Context) }) != null))
                    {
                        if (t.Namespace == "Android.Widget" || t.Namespace == "Android.Views" || t.Namespace == "Android.Webkit") viewTypes.TryAdd(t.Name, t);
                        viewTypes.TryAdd("." + t.Name, t);
                    }
                }
            }
            var key = tag.Contains('.') ? tag.Substring(tag.LastIndexOf('.')) : tag;
            // An unknown tag yields a plain View or ViewGroup here, where Android fails with an
            // InflateException because no class by that name is found.
            if (!viewTypes.TryGetValue(key, out var type)) return hasChildren ? new ViewGroup(context) : new View(context);
            return (View)Activator.CreateInstance(type, context);
        }

        static void Apply(View view, XElement element)
        {
            string Attr(string name) => (string)element.Attribute(android + name);
            var id = Attr("id");
            if (id != null) view.Id = Resources.IdOf("Id", id.Substring(id.IndexOf('/') + 1));
            switch (Attr("visibility"))
            {
                case "gone": view.Visibility = ViewStates.Gone; break;
                case "invisible": view.Visibility = ViewStates.Invisible; break;
            }
            if (Attr("enabled") == "false") view.Enabled = false;
            var width = Attr("layout_width");
            if (width == "match_parent" || width == "fill_parent") view.Width = 1080;
            else if (width != null && width.EndsWith("dp") && int.TryParse(width.Substring(0, width.Length - 2), out var dp)) view.Width = (int)(dp * 2.625f);
            if (view is TextView text)
            {
                if (Attr("text") != null) text.Text = Resources.Text(Attr("text"));
                if (Attr("hint") != null) text.Hint = Resources.Text(Attr("hint"));
            }
            if (view is CompoundButton button && Attr("checked") == "true") button.Checked = true;
            if (view is ProgressBar bar && int.TryParse(Attr("progress"), out var progress)) bar.Progress = progress;
            if (view is ImageView image && Attr("src") != null) image.Image = Attr("src");
        }
    }
}
