// Stand-in of Mono.Android's Android.Views windows, the display, menus and the window manager.
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    public class Window : Java.Lang.Object
    {
        internal Window(Context context) { DecorView = new ViewGroup(context); }

        /// <summary>The window's top view; an activity's content view and a dialog's parts are its children.</summary>
        public View DecorView { get; }
        internal string Background;
        internal int LayoutWidth = -1, LayoutHeight = -2;

        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable drawable) => Background = drawable?.ToString();
        public void SetLayout(int width, int height) { LayoutWidth = width; LayoutHeight = height; }
    }

    public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }

    public class Display : Java.Lang.Object
    {
        /// <summary>The stand-in's screen is held upright (the app's activities are portrait).</summary>
        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    class WindowManager : Java.Lang.Object, IWindowManager
    {
        internal static readonly WindowManager Instance = new WindowManager();
        public Display DefaultDisplay { get; } = new Display();
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
    }

    public interface IMenu
    {
        int Size();
        IMenuItem GetItem(int index);
    }

    /// <summary>A menu read from the app's Resources/menu XML: its items with their ids and titles.</summary>
    class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();
        public int Size() => Items.Count;
        public IMenuItem GetItem(int index) => Items[index];

        internal void Inflate(int menuRes)
        {
            System.Xml.Linq.XNamespace android = "http://schemas.android.com/apk/res/android";
            foreach (var item in Android.Content.Res.Resources.LoadXml("menu", "Menu", menuRes).Descendants("item"))
            {
                var id = (string)item.Attribute(android + "id");
                Items.Add(new MenuItem(id == null ? 0 : Android.Content.Res.Resources.IdOf("Id", id.Substring(id.IndexOf('/') + 1)),
                    Android.Content.Res.Resources.Text((string)item.Attribute(android + "title"))));
            }
        }
    }

    class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal MenuItem(int id, string title) { ItemId = id; Title = title; }
        public int ItemId { get; }
        internal string Title { get; }
        public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String(Title);
    }
}
