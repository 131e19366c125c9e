/*
 * Renderer for ImageCircle, built on FFImageLoading's cached image renderer. It draws the image
 * clipped to a circle that fits the view and then strokes a border in the element's BorderColor.
 * If drawing throws, the child is drawn without clipping.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Bravatec.Xamarin.Forms;
using FFImageLoading.Forms.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(ImageCircle), typeof(Bravatec.Xamarin.Droid.ImageCircleRenderer))]

namespace Bravatec.Xamarin.Droid
{
    public class ImageCircleRenderer : CachedImageRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<FFImageLoading.Forms.CachedImage> e)
        {
            base.OnElementChanged(e);

            // On first attach only. Before API 18, canvas path clipping is not supported with
            // hardware acceleration, so the view is switched to a software layer.
            if (e.OldElement == null)
            {
                if (Build.VERSION.SdkInt < BuildVersionCodes.JellyBeanMr2)
                {
                    SetLayerType(LayerType.Software, null);
                }
            }
        }

        protected override bool DrawChild(Canvas canvas, Android.Views.View child, long drawingTime)
        {
            try
            {
                // Integer math: for a 200x150 view the radius is 75, minus 5 gives 70. The
                // 10-pixel stroke centred on that circle then reaches out to 75 and stays inside
                // the view.
                var radius = Math.Min(Width, Height) / 2;
                var strokeWidth = 10;
                radius -= strokeWidth / 2;

                //Create path to clip
                var path = new Android.Graphics.Path();
                path.AddCircle(Width / 2, Height / 2, radius, Android.Graphics.Path.Direction.Ccw);
                // Save/Restore limits the clip to the child, so the border drawn afterwards is not
                // clipped.
                canvas.Save();
                canvas.ClipPath(path);
                var ret = base.DrawChild(canvas, child, drawingTime);

                canvas.Restore();

                // Create path for circle border
                path = new Android.Graphics.Path();
                path.AddCircle(Width / 2, Height / 2, radius, Android.Graphics.Path.Direction.Ccw);

                var paint = new Paint();
                paint.AntiAlias = true;
                paint.StrokeWidth = strokeWidth;
                paint.SetStyle(Paint.Style.Stroke);
                paint.Color = ((ImageCircle)Element).BorderColor.ToAndroid();

                canvas.DrawPath(path, paint);
                paint.Dispose();
                path.Dispose();
                return ret;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Unable to create circle image: " + ex);
            }

            return base.DrawChild(canvas, child, drawingTime);
        }
    }
}
