/*
 * Checks that each custom renderer turns Forms element properties into state on the Android
 * control. Each test builds an element, asks Platform.CreateRenderer for the renderer registered
 * by Forms.Init, and reads the native control or a bitmap it has drawn into. The constructor runs
 * Host.Start before every test, so settings such as the API level or extra assemblies from one
 * test don't reach the next.
 */
using Android.Graphics;
using Android.Views;
using Bravatec.Xamarin.Droid;
using Bravatec.Xamarin.Forms;
using TransparentWebViewXF.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;
using Xunit;
using AColor = Android.Graphics.Color;
using XColor = Xamarin.Forms.Color;

namespace Tests;

public class RendererTests
{
    public RendererTests()
    {
        Host.Start();
    }

    [Fact]
    public void ColorDatePickerTextColour()
    {
        // XColor.Red has components 1, 0, 0, which scale to 255, 0, 0 for the expected text
        // colour.
        Assert.Equal(new AColor(255, 0, 0), ((ColorDatePickerRenderer)Platform.CreateRenderer(new ColorDatePicker { TextColor = XColor.Red })).Control.CurrentTextColor);
    }

    [Fact]
    public void PickerExtendedColours()
    {
        var picker = ((PickerExtendedRenderer)Platform.CreateRenderer(new PickerExtended { BackgroundColor = XColor.Blue, TextColor = XColor.Lime, PlaceholderTextColor = XColor.Red })).Control;
        Assert.Equal((new AColor(0, 0, 255), new AColor(0, 255, 0), new AColor(255, 0, 0)), (picker.Background.Color, picker.CurrentTextColor, picker.CurrentHintTextColor));
    }

    [Fact]
    public void LineSpacingLabelLineSpacing()
    {
        var label = ((LineSpacingLabelRenderer)Platform.CreateRenderer(new LineSpacingLabel { LineSpacing = 1.5 })).Control;
        // LineSpacing 1.5 is expected as the multiplier, with the extra spacing left at 1.
        Assert.Equal((1f, 1.5f), (label.LineSpacingExtra, label.LineSpacingMultiplier));
    }

    [Fact]
    public void ImageCircleClipsItsImageInsideARing()
    {
        string photo = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllBytes(photo, Host.RedPng);
        var circle = (ImageCircleRenderer)Platform.CreateRenderer(new ImageCircle { BorderColor = XColor.Blue, Source = ImageSource.FromFile(photo) });
        var drawing = Bitmap.CreateBitmap(100, 100, Bitmap.Config.Argb8888);
        circle.Layout(0, 0, 100, 100);
        circle.Draw(new Canvas(drawing));
        // On the 100 × 100 layout, the centre shows the red image, the pixel 5 from the top edge
        // lies in the blue ring, and the corner pixel at (3, 3) lies outside the circle and stays
        // fully transparent (0).
        Assert.Equal((new AColor(255, 0, 0).ToArgb(), new AColor(0, 0, 255).ToArgb(), 0), (drawing.GetPixel(50, 50), drawing.GetPixel(50, 5), drawing.GetPixel(3, 3)));
    }

    [Fact]
    public void ImageCircleDrawsInSoftwareBelowApi18()
    {
        // Set after Host.Start has chosen 33, so the renderer sees API 17.
        Android.OS.Build.VERSION.SdkInt = (Android.OS.BuildVersionCodes)17;
        Assert.Equal(LayerType.Software, ((ImageCircleRenderer)Platform.CreateRenderer(new ImageCircle())).LayerType);
    }

    [Fact]
    public void ListViewTransparentSelector()
    {
        var list = ((ListViewCustomRenderer)Platform.CreateRenderer(new Xamarin.Forms.ListView())).Control;
        // The selector is expected to be this resource id, and the cache colour hint is expected
        // to be fully transparent.
        Assert.Equal((17170445, 0), (list.SelectorResourceId, list.CacheColorHint.A));
    }

    [Fact]
    public void WebViewSettings()
    {
        var settings = ((WidgetWebViewRenderer)Platform.CreateRenderer(new WebView())).Control.Settings;
        Assert.Equal((true, false, Android.Webkit.WebSettings.RenderPriority.High), (settings.JavaScriptEnabled, settings.SupportZoom(), settings.Priority));
    }

    [Fact]
    public void SecondAppsWebViewIsSeeThrough()
    {
        // A second Start registers the other app's assembly, so CreateRenderer returns its
        // renderer for a WebView.
        Host.Start(typeof(TransparentWebViewRenderer).Assembly);
        // Alpha 10 out of 255 leaves the background almost fully see-through.
        Assert.Equal(AColor.Argb(10, 0, 0, 0), ((TransparentWebViewRenderer)Platform.CreateRenderer(new WebView())).Control.Background.Color);
    }
}
