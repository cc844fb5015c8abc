// Stand-in of Mono.Android's Android.Widget toasts, popup menus and the date picker: toasts and menus are
// recorded by Android.App.Phone so the device can show them and press their items.
using System;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string text) { this.text = text; }

        /// <summary>
        /// The duration is ignored and the toast is only recorded, whereas on Android a Short or
        /// Long toast disappears after its time.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Android.App.Phone.ShowToast(text);
    }

    public class PopupMenu : Java.Lang.Object
    {
        readonly Menu menu = new Menu();

        public PopupMenu(Context context, View anchor) { Anchor = anchor; }

        internal View Anchor { get; }
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public void Inflate(int menuRes) => menu.Inflate(menuRes);
        public void Show() => Android.App.Phone.ShowPopup(this);
        internal void Dismiss() => Android.App.Phone.DismissPopup(this);

        /// <summary>The person picks the item with this title; the menu closes.</summary>
        internal bool Pick(string title)
        {
            var item = menu.Items.Find(i => string.Equals(i.Title, title, StringComparison.OrdinalIgnoreCase));
            if (item == null) return false;
            Dismiss();
            MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(item));
            return true;
        }

        internal System.Collections.Generic.IEnumerable<string> Titles => menu.Items.ConvertAll(i => i.Title);

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item) { Item = item; }
            public IMenuItem Item { get; }
        }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }
        public int Year { get; internal set; }
        public int Month { get; internal set; }
        public int DayOfMonth { get; internal set; }

        internal override void Describe(System.Text.StringBuilder s)
        {
            s.Append(' ').Append(Year.ToString("0000")).Append('-').Append((Month + 1).ToString("00")).Append('-').Append(DayOfMonth.ToString("00"));
            base.Describe(s);
        }
    }
}
