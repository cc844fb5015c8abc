// Stand-in of Mono.Android's Android.Media.FaceDetector. A face is a band of columns that differ from the
// picture's background (the colour of its top-left pixel) and is at least a tenth of the picture wide:
// a blank (single-colour) picture has none, bands side by side are several faces. The eyes of a face are
// 0.35 of its width apart, its mid point is the centre of the part that differs.
using System;
using SixLabors.ImageSharp.PixelFormats;

namespace Android.Media
{
    public class FaceDetector : Java.Lang.Object
    {
        readonly int width, height, maxFaces;

        public FaceDetector(int width, int height, int maxFaces)
        {
            this.width = width;
            this.height = height;
            this.maxFaces = maxFaces;
        }

        public int FindFaces(Android.Graphics.Bitmap bitmap, Face[] faces)
        {
            if (bitmap.Width != width || bitmap.Height != height)
                throw new ArgumentException("bitmap size doesn't match initialization");
            var image = bitmap.Image;
            Rgba32 background = image[0, 0];
            bool Differs(Rgba32 p) => Math.Abs(p.R - background.R) + Math.Abs(p.G - background.G) + Math.Abs(p.B - background.B) > 48;

            int found = 0, start = -1;
            for (int x = 0; x <= width && found < Math.Min(maxFaces, faces.Length); x++)
            {
                bool column = false;
                for (int y = 0; x < width && y < height && !column; y++) column = Differs(image[x, y]);
                if (column && start < 0) start = x;
                if (!column && start >= 0)
                {
                    if (x - start >= Math.Max(1, width / 10))
                    {
                        int top = height, bottom = 0;
                        for (int y = 0; y < height; y++)
                            for (int cx = start; cx < x; cx++)
                                if (Differs(image[cx, y])) { top = Math.Min(top, y); bottom = y; break; }
                        faces[found++] = new Face((start + x - 1) / 2f, (top + bottom) / 2f, 0.35f * (x - start));
                    }
                    start = -1;
                }
            }
            return found;
        }

        public class Face : Java.Lang.Object
        {
            readonly float midX, midY, eyesDistance;

            internal Face(float midX, float midY, float eyesDistance)
            {
                this.midX = midX;
                this.midY = midY;
                this.eyesDistance = eyesDistance;
            }

            /// <summary>Every face found is above Android's threshold of 0.4.</summary>
            public float Confidence() => 0.5f;

            public float EyesDistance() => eyesDistance;

            public void GetMidPoint(Android.Graphics.PointF point)
            {
                point.X = midX;
                point.Y = midY;
            }
        }
    }
}
