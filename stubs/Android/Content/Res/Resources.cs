// Stand-in of Mono.Android's Android.Content.Res: resources and assets of the app, read from the app's
// build output (DeviceState.AppDir/Resources and /Assets). Ids are those of the app's generated
// PCVCClientApp.Resource class, found by reflection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        /// <summary>The app's generated Resource class (set by the Device program; else found among the loaded assemblies).</summary>
        public static Type ResourceClass;

        /// <summary>Ids of the platform's own views that the stand-in's dialogs carry.</summary>
        internal const int TitleDividerId = 0x01020380;

        static readonly Dictionary<string, Dictionary<int, string>> names = new Dictionary<string, Dictionary<int, string>>();
        static Dictionary<string, string> strings;

        public Android.Util.DisplayMetrics DisplayMetrics => new Android.Util.DisplayMetrics();

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) =>
            new ResourceDrawable(NameOf("Drawable", id) ?? throw new NotFoundException("Drawable resource ID #0x" + id.ToString("x")));

        /// <summary>A drawable resource of the app, known by its name (drawables are placeholders; nothing is drawn).</summary>
        sealed class ResourceDrawable : Android.Graphics.Drawables.Drawable
        {
            readonly string name;
            internal ResourceDrawable(string name) { this.name = name; }
            public override string ToString() => name;
        }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (defPackage == "android") return name == "titleDivider" && defType == "id" ? TitleDividerId : 0;
            var kind = Kind(defType);
            return kind?.GetField(name)?.GetValue(null) as int? ?? 0;
        }

        public string GetString(int id)
        {
            var name = NameOf("String", id) ?? throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
            lock (names)
            {
                if (strings == null)
                {
                    strings = new Dictionary<string, string>();
                    var folder = Path.Combine(DeviceState.AppDir, "Resources", "values");
                    if (Directory.Exists(folder))
                        foreach (var file in Directory.GetFiles(folder, "*.xml"))
                            foreach (var s in XDocument.Load(file).Root.Elements("string"))
                                strings[(string)s.Attribute("name")] = s.Value.Replace("\\'", "'").Replace("\\n", "\n");
                }
                return strings.TryGetValue(name, out var text) ? text : throw new NotFoundException("String resource " + name);
            }
        }

        public class NotFoundException : Java.Lang.Exception
        {
            public NotFoundException(string message) : base(message) { }
        }

        static Type Kind(string kind)
        {
            if (ResourceClass == null)
                ResourceClass = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("PCVCClientApp.Resource")).FirstOrDefault(t => t != null);
            var nested = kind switch { "id" => "Id", "layout" => "Layout", "string" => "String", "drawable" => "Drawable", "anim" => "Animation", "menu" => "Menu", "style" => "Style", _ => kind };
            return ResourceClass?.GetNestedType(nested);
        }

        /// <summary>Name of a resource id of one kind ("Id", "Layout", "String", "Drawable", "Menu", ...), or null.</summary>
        public static string NameOf(string kind, int id)
        {
            lock (names)
            {
                if (!names.TryGetValue(kind, out var map))
                {
                    map = new Dictionary<int, string>();
                    var type = Kind(kind);
                    if (type != null)
                        foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                            map.TryAdd((int)f.GetValue(null), f.Name);
                    names[kind] = map;
                }
                return map.TryGetValue(id, out var name) ? name : null;
            }
        }

        /// <summary>Value of a resource by kind and name (e.g. "Id", "btnLogin"), or 0.</summary>
        public static int IdOf(string kind, string name) => Kind(kind)?.GetField(name)?.GetValue(null) as int? ?? 0;

        /// <summary>The XML file of a layout or menu resource in the app's Resources folder.</summary>
        internal static XDocument LoadXml(string folder, string kind, int id)
        {
            var name = NameOf(kind, id) ?? throw new NotFoundException(kind + " resource ID #0x" + id.ToString("x"));
            var dir = Path.Combine(DeviceState.AppDir, "Resources", folder);
            var path = Path.Combine(dir, name + ".xml");
            if (!File.Exists(path)) path = Path.Combine(dir, name.ToLowerInvariant() + ".xml");
            if (!File.Exists(path) && Directory.Exists(dir))
                path = Directory.GetFiles(dir, "*.xml").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) ?? path;
            return XDocument.Load(path);
        }

        /// <summary>A text attribute value: "@string/x" is looked up, anything else is literal.</summary>
        internal static string Text(string value)
        {
            if (value == null || !value.StartsWith("@string/")) return value;
            var id = IdOf("String", value.Substring(8));
            return id == 0 ? value : Instance.GetString(id);
        }
    }

    public class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();

        public Stream Open(string fileName) => File.OpenRead(PathOf(fileName));

        public static string PathOf(string fileName) => Path.Combine(DeviceState.AppDir, "Assets", fileName);
    }
}
