// Stand-in of Mono.Android's Android.Graphics.Drawables: what a view or window shows as background or
// image, kept so the device can tell it (a colour, a bitmap, or a drawable resource).
namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }

        public Color Color { get; }

        public override string ToString() => Color.ToString();
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }

        public Bitmap Bitmap { get; }

        public override string ToString() => "bitmap " + Bitmap.Width + "x" + Bitmap.Height;
    }
}
