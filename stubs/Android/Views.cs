// Stand-in for Android's views and widgets: they keep what the renderers set, and draw themselves on a canvas.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Microsoft.AspNetCore.StaticFiles;

namespace Android.Views
{
    public enum LayerType
    {
        None,
        Software
    }

    public class View : Java.Lang.Object
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        public ColorDrawable Background { get; private set; }
        public LayerType LayerType { get; private set; }

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public void SetLayerType(LayerType layerType, Paint paint) => LayerType = layerType;

        public virtual void Layout(int l, int t, int r, int b)
        {
            Width = r - l;
            Height = b - t;
        }

        public virtual void Draw(Canvas canvas)
        {
            if (Background != null)
                canvas.DrawColor(Background.Color);
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public void AddView(View child) => children.Add(child);

        /// <summary>
        /// Every child gets the full area at 0,0; Android leaves child placement to each
        /// ViewGroup's OnLayout.
        /// </summary>
        public override void Layout(int l, int t, int r, int b)
        {
            base.Layout(l, t, r, b);
            children.ForEach(child => child.Layout(0, 0, r - l, b - t));
        }

        public override void Draw(Canvas canvas)
        {
            base.Draw(canvas);
            children.ForEach(child => DrawChild(canvas, child, System.Environment.TickCount64));
        }

        protected virtual bool DrawChild(Canvas canvas, View child, long drawingTime)
        {
            child.Draw(canvas);
            return false;
        }
    }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        /// <summary>
        /// These are Colors here; Xamarin.Android's current text and hint colours are packed ints.
        /// </summary>
        public Color CurrentTextColor { get; private set; }
        public Color CurrentHintTextColor { get; private set; }
        public float LineSpacingExtra { get; private set; }
        public float LineSpacingMultiplier { get; private set; } = 1;

        public void SetTextColor(Color color) => CurrentTextColor = color;
        public void SetHintTextColor(Color color) => CurrentHintTextColor = color;

        public void SetLineSpacing(float add, float mult)
        {
            LineSpacingExtra = add;
            LineSpacingMultiplier = mult;
        }
    }

    public class EditText : TextView
    {
    }

    public class ListView : Android.Views.View
    {
        public int SelectorResourceId { get; private set; }
        public Color CacheColorHint { get; set; }

        public void SetSelector(int resID) => SelectorResourceId = resID;
    }

    public class ImageView : Android.Views.View
    {
        Bitmap bitmap;

        public void SetImageBitmap(Bitmap bm) => bitmap = bm;

        public override void Draw(Canvas canvas)
        {
            base.Draw(canvas);
            if (bitmap != null)
                canvas.Sk.DrawBitmap(bitmap.Sk, new SkiaSharp.SKRect(0, 0, Width, Height));
        }
    }

    public enum ToastLength
    {
        Short,
        Long
    }

    public class Toast : Java.Lang.Object
    {
        Context context;

        public string Text { get; private set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { context = context, Text = text };
        /// <summary>
        /// Records the toast instead of displaying it.
        /// </summary>
        public void Show() => context.ShownToasts.Add(this);
    }
}

namespace Android.Webkit
{
    public class WebView : Android.Views.View
    {
        public WebSettings Settings { get; } = new WebSettings();
    }

    public class WebSettings : Java.Lang.Object
    {
        bool supportZoom = true;

        public enum RenderPriority { Normal, High, Low }

        public bool JavaScriptEnabled { get; set; }
        public RenderPriority Priority { get; private set; }

        public bool SupportZoom() => supportZoom;
        public void SetSupportZoom(bool support) => supportZoom = support;
        public void SetRenderPriority(RenderPriority priority) => Priority = priority;
    }

    public class MimeTypeMap : Java.Lang.Object
    {
        static readonly FileExtensionContentTypeProvider types = new FileExtensionContentTypeProvider();

        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        // The extension of the URL's file name, without query or fragment; "" when it has none.
        public static string GetFileExtensionFromUrl(string url)
        {
            string path = (url ?? "").Split('#')[0].Split('?')[0];
            string fileName = path.Substring(path.LastIndexOf('/') + 1);
            return fileName.Contains('.') ? fileName.Substring(fileName.LastIndexOf('.') + 1) : "";
        }

        /// <summary>
        /// Uses ASP.NET Core's extension table, so the known types follow that table rather than
        /// Android's.
        /// </summary>
        public string GetMimeTypeFromExtension(string extension) => types.TryGetContentType("." + extension, out string mimeType) ? mimeType : null;
    }
}
