/*
 * Renderer for every Xamarin.Forms WebView that sets the native view's background to black at
 * alpha 10 of 255, about 4 percent opacity, so content behind shows through.
 */
using Android.Content;
using Android.Graphics;
using TransparentWebViewXF;
using TransparentWebViewXF.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(WebView), typeof(TransparentWebViewRenderer))]

namespace TransparentWebViewXF.Droid
{
    public class TransparentWebViewRenderer : WebViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
           Control.SetBackgroundColor(Android.Graphics.Color.Argb(10, 0, 0, 0));
        }
    }
}
