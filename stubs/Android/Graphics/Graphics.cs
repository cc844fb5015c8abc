// Stand-in of Mono.Android's Android.Graphics: bitmaps hold real pixels (SixLabors.ImageSharp), so decoding,
// scaling, rotation and PNG/JPEG compression are real. Nothing is drawn on a screen.
using System;
using System.Globalization;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        internal readonly Image<Rgba32> Image;

        internal Bitmap(Image<Rgba32> image) { Image = image; }

        public int Width => Image.Width;
        public int Height => Image.Height;

        /// <summary>The ARGB colour of one pixel.</summary>
        public int GetPixel(int x, int y)
        {
            Rgba32 p = Image[x, y];
            return p.A << 24 | p.R << 16 | p.G << 8 | p.B;
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (format == CompressFormat.Png) Image.SaveAsPng(stream, new PngEncoder());
            else Image.SaveAsJpeg(stream, new JpegEncoder { Quality = Math.Clamp(quality, 1, 100) });
            return true;
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(src.Image.Clone(c => c.Resize(dstWidth, dstHeight, filter ? KnownResamplers.Bicubic : KnownResamplers.NearestNeighbor)));

        /// <summary>The given part of the source, turned by the matrix's rotation.</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter) =>
            new Bitmap(source.Image.Clone(c =>
            {
                c.Crop(new Rectangle(x, y, width, height));
                // Only the matrix's summed angle is applied, about the centre; scaling,
                // translation and pivots that Android's matrix would carry have no effect.
                if (m != null && m.Degrees % 360 != 0) c.Rotate(m.Degrees);
            }));

        public sealed class CompressFormat : Java.Lang.Object
        {
            public static CompressFormat Jpeg { get; } = new CompressFormat();
            public static CompressFormat Png { get; } = new CompressFormat();
        }

        /// <summary>Pixels are kept as 8-bit RGBA whatever config is asked for.</summary>
        public sealed class Config : Java.Lang.Object
        {
            public static Config Rgb565 { get; } = new Config();
        }
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// InDither, InPreferredConfig and InScaled are never read by Decode, while Android's
        /// decoder acts on them.
        /// </summary>
        public class Options : Java.Lang.Object
        {
            public bool InDither { get; set; }
            public bool InJustDecodeBounds { get; set; }
            public Bitmap.Config InPreferredConfig { get; set; }
            public int InSampleSize { get; set; }
            public bool InScaled { get; set; }
            public int OutHeight { get; set; }
            public int OutWidth { get; set; }
        }

        public static Bitmap DecodeFile(string pathName, Options opts) =>
            File.Exists(pathName) ? Decode(File.ReadAllBytes(pathName), opts) : null;

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts) =>
            Decode(data.AsSpan(offset, length).ToArray(), opts);

        /// <summary>Null when the data is no picture, or when only the bounds are asked for.</summary>
        static Bitmap Decode(byte[] data, Options opts)
        {
            Image<Rgba32> image;
            try { image = SixLabors.ImageSharp.Image.Load<Rgba32>(data); }
            catch (Exception e) when (e is UnknownImageFormatException || e is InvalidImageContentException) { return null; }
            if (opts != null)
            {
                opts.OutWidth = image.Width;
                opts.OutHeight = image.Height;
                if (opts.InJustDecodeBounds) return null;
                int sample = 1;
                while (sample * 2 <= opts.InSampleSize) sample *= 2;
                if (sample > 1) image.Mutate(c => c.Resize(Math.Max(1, image.Width / sample), Math.Max(1, image.Height / sample)));
            }
            return new Bitmap(image);
        }
    }

    public class Matrix : Java.Lang.Object
    {
        /// <summary>
        /// One running angle is the matrix's whole state, so PreRotate and PostRotate act alike
        /// here; Android composes them on different sides of a full transform.
        /// </summary>
        internal float Degrees;

        public bool PostRotate(float degrees) { Degrees += degrees; return true; }
        public bool PreRotate(float degrees) { Degrees += degrees; return true; }
    }

    /// <summary>A canvas over a bitmap; the app draws nothing on it.</summary>
    public class Canvas : Java.Lang.Object
    {
        internal Bitmap Bitmap;

        public void SetBitmap(Bitmap bitmap) { Bitmap = bitmap; }
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
        public bool Dither { get; set; }
        public float StrokeWidth { get; set; }
        internal Style PaintStyle = Style.Fill;

        public void SetStyle(Style style) { PaintStyle = style; }

        public sealed class Style : Java.Lang.Object
        {
            public static Style Fill { get; } = new Style();
            public static Style Stroke { get; } = new Style();
        }
    }

    public class PointF : Java.Lang.Object
    {
        public float X;
        public float Y;
    }

    public struct Color
    {
        public byte A, R, G, B;

        public Color(int r, int g, int b, int a = 255) { A = (byte)a; R = (byte)r; G = (byte)g; B = (byte)b; }

        public static Color Gray => new Color(0x88, 0x88, 0x88);
        public static Color Red => new Color(0xFF, 0, 0);

        /// <summary>#RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            // Only hex forms are accepted, so names such as "red", which Android's ParseColor also
            // takes, throw here.
            if (colorString != null && colorString.StartsWith("#") && (colorString.Length == 7 || colorString.Length == 9)
                && uint.TryParse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint argb))
            {
                if (colorString.Length == 7) argb |= 0xFF000000;
                return new Color((int)(argb >> 16 & 0xFF), (int)(argb >> 8 & 0xFF), (int)(argb & 0xFF), (int)(argb >> 24));
            }
            throw new ArgumentException("Unknown color");
        }

        public override string ToString() => "#" + A.ToString("x2") + R.ToString("x2") + G.ToString("x2") + B.ToString("x2");
    }

    public enum TypefaceStyle { Normal = 0, Bold = 1 }

    /// <summary>A font: the stand-in only checks that the font file is there.</summary>
    public class Typeface : Java.Lang.Object
    {
        Typeface(string name) { Name = name; }

        public string Name { get; }

        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
        {
            try { mgr.Open(path).Dispose(); }
            catch (IOException) { throw new Java.Lang.Exception("Font asset not found " + path); }
            return new Typeface(path);
        }

        public override string ToString() => Name;
    }

    /// <summary>Pixel formats a surface reports.</summary>
    public enum Format { Unknown = 0, Rgba8888 = 1 }
}
