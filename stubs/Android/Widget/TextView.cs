// Stand-in of Mono.Android's Android.Widget text views, buttons, check boxes, images and progress bars:
// they keep text, colour, font, error, checked state, image and progress for the device's screen.
using System;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";
        IInputFilter[] filters = new IInputFilter[0];

        public TextView(Context context) : base(context) { }

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get => text;
            set
            {
                var before = text;
                text = value ?? "";
                // Setting the same text raises nothing here, whereas Android's setText notifies
                // text watchers on every call.
                if (before != text) TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }

        internal string Hint;
        internal string Error;
        internal string TextColor;
        internal string Font;
        public float TextSize { get; set; } = 14;
        public Android.Graphics.Typeface Typeface { get; set; }

        public void SetText(Java.Lang.ICharSequence text, BufferType type) => Text = text?.ToString();
        public void SetText(int resId) => Text = Context.Resources.GetString(resId);
        public void SetTextColor(Android.Graphics.Color color) => TextColor = color.ToString();
        /// <summary>
        /// The unit is ignored and the number is kept as given, whereas Android converts it to
        /// pixels.
        /// </summary>
        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) => TextSize = size;
        public void SetTypeface(Android.Graphics.Typeface typeface, Android.Graphics.TypefaceStyle style)
        {
            Typeface = typeface;
            Font = style.ToString();
        }
        public void SetWidth(int pixels) => Width = pixels;
        public void SetError(string error, Android.Graphics.Drawables.Drawable icon) => Error = error;
        public void SetFilters(IInputFilter[] filters) => this.filters = filters ?? new IInputFilter[0];

        /// <summary>The person types into the field: the text passes the field's input filters.</summary>
        internal void Type(string typed)
        {
            // Filters get a null dest and a zero range, whereas Android passes the field's current
            // text and the replaced range.
            Text = filters.Aggregate(typed, (t, f) => f.Filter(new Java.Lang.String(t), 0, t.Length, null, 0, 0)?.ToString() ?? t);
            Error = null;
        }

        internal override void Describe(StringBuilder s)
        {
            s.Append(' ').Append(Quote(Text));
            if (Text.Length == 0 && Hint != null) s.Append(" hint=").Append(Quote(Hint));
            if (Error != null) s.Append(" error=").Append(Quote(Error));
            base.Describe(s);
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        internal override bool Clickable => true;
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        internal override bool Clickable => true;
    }

    public class CompoundButton : Button
    {
        bool isChecked;
        public CompoundButton(Context context) : base(context) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        /// <summary>A click toggles the box before the app's click handlers run, as on the phone.</summary>
        public override bool PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
            return true;
        }

        internal override void Describe(StringBuilder s)
        {
            s.Append(Checked ? " [x]" : " [ ]");
            base.Describe(s);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    /// <summary>
    /// Clicking a checked radio button unchecks it here through the inherited toggle, whereas on
    /// Android it stays checked.
    /// </summary>
    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        /// <summary>What the view shows: a drawable's name, or "bitmap WxH".</summary>
        internal string Image;
        internal Android.Graphics.Bitmap Bitmap;

        public void SetImageResource(int resId)
        {
            Image = Android.Content.Res.Resources.NameOf("Drawable", resId) ?? resId.ToString();
            Bitmap = null;
        }

        public void SetImageBitmap(Android.Graphics.Bitmap bitmap)
        {
            Bitmap = bitmap;
            Image = bitmap == null ? null : "bitmap " + bitmap.Width + "x" + bitmap.Height;
        }

        internal override void Describe(StringBuilder s)
        {
            if (Image != null) s.Append(" image=").Append(Image);
            base.Describe(s);
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        internal override bool Clickable => true;
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        /// <summary>
        /// Progress is not clamped here, whereas Android keeps it between 0 and Max.
        /// </summary>
        public int Progress { get; set; }
        public int Max { get; set; } = 100;

        internal override void Describe(StringBuilder s)
        {
            s.Append(" progress=").Append(Progress).Append('/').Append(Max);
            base.Describe(s);
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
    }
}
