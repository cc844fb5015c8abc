// Stand-in of Mono.Android's Android.Views.View and ViewGroup: views keep their state (id, visibility,
// enabled, tag, background, padding) and raise their events when the device acts on them. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.OS;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;
        sealed class Token : Java.Lang.Object, IBinder { }

        public View(Context context) { Context = context; }

        public Context Context { get; }
        public int Id { get; set; } = NoId;
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Pressed { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewGroup Parent { get; internal set; }
        public View RootView => Parent == null ? this : Parent.RootView;
        public IBinder WindowToken { get; } = new Token();
        /// <summary>Width in pixels: layout widths in dp are taken at density 2.625 on a 1080-pixel-wide screen (Android.Util.DisplayMetrics).</summary>
        public int Width { get; internal set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        /// <summary>What the view's background was last set to (colour, drawable or resource name).</summary>
        internal string Background;
        /// <summary>What a click does when the app set no click handler (dialog buttons, list rows).</summary>
        internal Action DefaultClick;
        IOnClickListener clickListener;
        IOnTouchListener touchListener;

        public event EventHandler Click;
        public event EventHandler<TouchEventArgs> Touch;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom;
        }

        public void SetBackgroundColor(Android.Graphics.Color color) => Background = color.ToString();
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable drawable) => Background = drawable?.ToString();
        public void SetBackgroundResource(int resId) => Background = Android.Content.Res.Resources.NameOf("Drawable", resId) ?? resId.ToString();

        public void SetOnClickListener(IOnClickListener listener) => clickListener = listener;
        public void SetOnTouchListener(IOnTouchListener listener) => touchListener = listener;

        /// <summary>Focus moves to the view; an editable view then shows as focused on the screen.</summary>
        public bool RequestFocus()
        {
            if (Visibility != ViewStates.Visible || !Enabled) return false;
            Android.App.Phone.Focused = this;
            return true;
        }

        /// <summary>Nothing is measured or drawn on the stand-in, so there is no layout pass to request.</summary>
        public void RequestLayout() { }

        public virtual bool PerformClick()
        {
            if (Click != null) Click(this, EventArgs.Empty);
            else if (clickListener != null) clickListener.OnClick(this);
            else if (DefaultClick != null) DefaultClick();
            else return false;
            return true;
        }

        /// <summary>Buttons and text fields take a touch even without a click handler.</summary>
        internal virtual bool Clickable => false;

        /// <summary>A finger goes down and up on the view: touch handlers first, then the click unless they consumed the touch.</summary>
        internal bool Tap()
        {
            bool consumed = false;
            foreach (var action in new[] { MotionEventActions.Down, MotionEventActions.Up })
            {
                var e = new MotionEvent(action);
                if (Touch != null)
                {
                    var args = new TouchEventArgs(e);
                    Touch(this, args);
                    consumed |= args.Handled;
                }
                else if (touchListener != null) consumed |= touchListener.OnTouch(this, e);
            }
            if (consumed) return true;
            return PerformClick() || Clickable;
        }

        public View FindViewById(int id) => Find(id);
        public T FindViewById<T>(int id) where T : View => (T)Find(id);

        internal View Find(int id)
        {
            if (Id == id) return this;
            foreach (var child in Children)
            {
                var found = child.Find(id);
                if (found != null) return found;
            }
            return null;
        }

        internal virtual IEnumerable<View> Children => Enumerable.Empty<View>();

        /// <summary>The view's state as the device's screen shows it (after its id and type).</summary>
        internal virtual void Describe(StringBuilder text)
        {
            if (!Enabled) text.Append(" disabled");
            if (Tag != null) text.Append(" tag=").Append(Quote(Tag.ToString()));
        }

        internal static string Quote(string s) => s == null ? "null" : "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(MotionEvent e) { Event = e; }
            public MotionEvent Event { get; }
            public bool Handled { get; set; }
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public virtual void AddView(View child)
        {
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.Parent = this;
            children.Add(child);
        }

        public void RemoveView(View view)
        {
            if (children.Remove(view)) view.Parent = null;
        }

        public void RemoveAllViews()
        {
            foreach (var child in children) child.Parent = null;
            children.Clear();
        }

        internal override IEnumerable<View> Children => children;
    }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action) { Action = action; }
        public MotionEventActions Action { get; }
    }

    public enum Keycode { Back = 4, Menu = 82 }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(int action, Keycode code) { KeyCode = code; }
        public Keycode KeyCode { get; }
    }

    [Flags]
    public enum SoftInput { AdjustPan = 0x20 }
}
