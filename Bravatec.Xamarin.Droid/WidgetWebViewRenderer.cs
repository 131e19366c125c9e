/*
 * Replaces the renderer for every Xamarin.Forms WebView, turning on JavaScript, turning off zoom
 * support and raising render priority on the native settings after the base renderer builds the
 * control.
 */
using Android.Webkit;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.WebView), typeof(Bravatec.Xamarin.Droid.WidgetWebViewRenderer))]

namespace Bravatec.Xamarin.Droid
{
    public class WidgetWebViewRenderer : WebViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<global::Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);
            Control.Settings.JavaScriptEnabled = true;
            Control.Settings.SetSupportZoom(false);
            Control.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
        }
    }
}
