using Android.Webkit;
using Xamarin.Forms.Platform.Android;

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
