// Stand-in for Android's graphics; SkiaSharp does the pixel work.
using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a = 255) => (R, G, B, A) = ((byte)r, (byte)g, (byte)b, (byte)a);

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);
        public int ToArgb() => A << 24 | R << 16 | G << 8 | B;
        internal SKColor ToSk() => new SKColor(R, G, B, A);
        public override string ToString() => $"Color [A={A}, R={R}, G={G}, B={B}]";
    }

    public class Bitmap : Java.Lang.Object
    {
        internal readonly SKBitmap Sk;

        internal Bitmap(SKBitmap sk) => Sk = sk;

        public enum CompressFormat { Jpeg, Png }
        public enum Config { Argb8888 }

        public int Width => Sk.Width;
        public int Height => Sk.Height;

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            var sk = new SKBitmap(width, height);
            sk.Erase(SKColors.Transparent);
            return new Bitmap(sk);
        }

        public int GetPixel(int x, int y) => (int)(uint)Sk.GetPixel(x, y);

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            return Sk.Encode(stream, format == CompressFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, quality);
        }

        public Task<bool> CompressAsync(CompressFormat format, int quality, Stream stream) => Task.Run(() => Compress(format, quality, stream));
    }

    public static class BitmapFactory
    {
        public class Options
        {
            public int OutWidth { get; set; }
            /// <summary>
            /// Only the output sizes exist here; Android's Options also has InJustDecodeBounds and
            /// InSampleSize, and no decode method here takes options.
            /// </summary>
            public int OutHeight { get; set; }
        }

        // As on Android, what is no image decodes to null.
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => Decode(SKCodec.Create(SKData.CreateCopy(new ReadOnlySpan<byte>(data, offset, length))));
        public static Bitmap DecodeFile(string pathName) => Decode(SKCodec.Create(pathName));
        public static Bitmap DecodeStream(Stream stream) => Decode(SKCodec.Create(stream));

        static Bitmap Decode(SKCodec codec)
        {
            using (codec)
            {
                return codec == null ? null : new Bitmap(SKBitmap.Decode(codec));
            }
        }
    }

    public class Canvas : Java.Lang.Object
    {
        internal readonly SKCanvas Sk;

        public Canvas(Bitmap bitmap) => Sk = new SKCanvas(bitmap.Sk);

        public int Save() => Sk.Save();
        public void Restore() => Sk.Restore();
        public void DrawColor(Color color) => Sk.DrawColor(color.ToSk());

        public bool ClipPath(Path path)
        {
            Sk.ClipPath(path.Sk, antialias: true);
            return !Sk.IsClipEmpty;
        }

        public void DrawPath(Path path, Paint paint)
        {
            using (var skPaint = new SKPaint { IsAntialias = paint.AntiAlias, StrokeWidth = paint.StrokeWidth, Color = paint.Color.ToSk(), Style = paint.PaintStyle })
            {
                Sk.DrawPath(path.Sk, skPaint);
            }
        }
    }

    public class Path : Java.Lang.Object
    {
        internal readonly SKPath Sk = new SKPath();

        public enum Direction { Cw, Ccw }

        public void AddCircle(float x, float y, float radius, Direction dir) => Sk.AddCircle(x, y, radius, (SKPathDirection)dir);
    }

    public class Paint : Java.Lang.Object
    {
        internal SKPaintStyle PaintStyle;

        /// <summary>
        /// Android's Paint.Style also has FillAndStroke, which is absent here.
        /// </summary>
        public enum Style { Fill, Stroke }

        public bool AntiAlias { get; set; }
        public float StrokeWidth { get; set; }
        /// <summary>
        /// Starts transparent here; Android's Paint starts opaque black.
        /// </summary>
        public Color Color { get; set; }

        public void SetStyle(Style style) => PaintStyle = (SKPaintStyle)style;
    }
}

namespace Android.Graphics.Drawables
{
    public class ColorDrawable : Java.Lang.Object
    {
        public ColorDrawable(Color color) => Color = color;

        public Color Color { get; }
    }
}
