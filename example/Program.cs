// The example app: it sets up the device, Forms and a page, runs one job and prints what came back and what the device did.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Bravatec.Xamarin.Droid;
using Bravatec.Xamarin.Forms;
using Bravatec.Xamarin.Forms.Classes.Interfaces;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using Color = Xamarin.Forms.Color;

// Making the stub context Application.Context lets code that reads the global context, such as
// CrossPermissions.OpenAppSettings, reach the object whose records print at the end.
var device = new Context { PackageName = "com.bravatec.example" };
Android.App.Application.Context = device;
Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
// Only webview2 passes the TransparentWebViewRenderer assembly; every other job, or none, passes
// ShareIntent's.
Forms.Init(device, (Arg(0) == "webview2" ? typeof(TransparentWebViewXF.Droid.TransparentWebViewRenderer) : typeof(ShareIntent)).Assembly);
var page = new ContentPage { Content = new StackLayout() };
new Xamarin.Forms.Application { MainPage = page };
Platform.SetPage(page);
var phone = DependencyService.Get<IDevice>();
var info = DependencyService.Get<IDeviceInfo>();
var networks = (ConnectivityManager)device.GetSystemService(Context.ConnectivityService);
var metrics = device.Resources.DisplayMetrics;
// Set by the open-document callback and polled by WaitFor.
bool done = false;
switch (Arg(0))
{
    case "controls":
        // Arguments: 1 date text colour, 2 line spacing, 3 border colour, 4 image file, 5 output
        // PNG, 6 to 8 picker colours.
        var controls = ((StackLayout)page.Content).Children;
        controls.Add(new ColorDatePicker { TextColor = ColorArg(1) });
        controls.Add(new PickerExtended { BackgroundColor = ColorArg(6), TextColor = ColorArg(7), PlaceholderTextColor = ColorArg(8) });
        controls.Add(new LineSpacingLabel { LineSpacing = Number(2) });
        controls.Add(new Xamarin.Forms.ListView());
        controls.Add(new WebView());
        controls.Add(new ImageCircle { BorderColor = ColorArg(3), Source = ImageSource.FromFile(Arg(4)) });
        var drawing = Bitmap.CreateBitmap(300, 300, Bitmap.Config.Argb8888);
        // ToList forces Render, which prints, to run for each control, since Last on a lazy Select
        // over a list may project only the final item; only the ImageCircle's view is drawn.
        controls.Select(Render).ToList().Last().Draw(new Canvas(drawing));
        using (var file = File.Create(Arg(5)))
            drawing.Compress(Bitmap.CompressFormat.Png, 100, file);
        break;
    case "webview2":
        Render(new WebView());
        break;
    case "screen":
        (metrics.WidthPixels, metrics.HeightPixels, metrics.Density) = ((int)Number(1), (int)Number(2), (float)Number(3));
        Console.WriteLine($"width {phone.GetWidth()} dp, height {phone.GetHeight()} dp");
        break;
    case "save-image":
        // The http test also matches https.
        phone.SaveImageSourceToDevice(Arg(1).StartsWith("http") ? ImageSource.FromUri(new System.Uri(Arg(1))) : ImageSource.FromFile(Arg(1)));
        WaitFor(() => device.SentBroadcasts.Any());
        // The first broadcast's data is a URI whose LocalPath is the saved file.
        var saved = BitmapFactory.DecodeFile(new System.Uri(device.SentBroadcasts[0].Data.ToString()).LocalPath);
        Console.WriteLine($"saved: a PNG of {saved.Width}x{saved.Height}");
        break;
    case "open-document":
        // The file size is read only when the callback reports no exception.
        phone.IntentDocument(0, Arg(1), download =>
        {
            Console.WriteLine($"download: complete {download.Complete}, intented {download.HasIntented}, {download.Exception?.Message ?? File.ReadAllBytes(download.FilePath).Length + " bytes"}");
            done = download.Complete || download.Exception != null;
        });
        // A toast also ends the wait.
        WaitFor(() => done || device.ShownToasts.Any());
        break;
    case "gallery":
        // The API level from argument 2 is set before the calls below.
        Android.OS.Build.VERSION.SdkInt = (Android.OS.BuildVersionCodes)Number(2);
        phone.LinkVideoToPhotos(Arg(1));
        Console.WriteLine($"gallery path: {phone.GetLocalGalleryPath()}, old API level: {phone.OldAPILevel()}, badge count: {phone.GetNotificationBadgeCount()?.ToString() ?? "none"}");
        break;
    case "share":
        // Set before sharing so that an alert is answered at once; only the exact word accept
        // accepts.
        Platform.AlertAnswer = Arg(2) == "accept";
        DependencyService.Get<IShareable>().OpenShareIntent(Arg(1));
        WaitFor(() => device.StartedActivities.Any() || Platform.Alerts.Any() && !Platform.AlertAnswer);
        break;
    case "app-info":
        // Both carry the same name, so looking up the current package finds argument 2's version.
        device.PackageName = Arg(1);
        device.PackageManager.InstalledPackages.Add(new Android.Content.PM.PackageInfo { PackageName = Arg(1), VersionName = Arg(2) });
        Console.WriteLine($"version {info.GetCurrentVersion()}, bundle identifier {info.GetBundleIdentifier()}");
        break;
    case "settings":
        // Saves first only when a value is given as argument 2.
        Console.WriteLine((args.Length > 2 ? $"saved: {SettingsManager.Save(Arg(1), Arg(2))}, " : "") + $"loaded: \"{SettingsManager.Load(Arg(1))}\"");
        break;
    case "password":
        Console.WriteLine((args.Length > 2 ? $"saved: {SettingsManager.SavePassword(Arg(1), Arg(2))}, " : "") + $"loaded: \"{SettingsManager.LoadPassword(Arg(1))}\"");
        break;
    case "encrypt":
        string encrypted = SecurePassword.Encrypt(Arg(1), Arg(2));
        Console.WriteLine($"encrypted: {encrypted}, decrypted: {SecurePassword.Decrypt(encrypted, Arg(2))}");
        break;
    case "connection":
        // Only the exact word on connects; Wifi and Mobile are set independently.
        networks.GetNetworkInfo(ConnectivityType.Wifi).IsConnected = Arg(1) == "on";
        networks.GetNetworkInfo(ConnectivityType.Mobile).IsConnected = Arg(2) == "on";
        Console.WriteLine("connection: " + SettingsManager.InternetConnectionStatus());
        break;
    case "color":
        // Components are doubles from 0 to 1, so color 1 0 0 is opaque red.
        Console.WriteLine("Android colour: " + HelperMethods.GetAndroidColorFromXamarinColor(new Color(Number(1), Number(2), Number(3))));
        break;
    case "sample-size":
        // The sizes go straight into the options as if the bounds had been decoded; arguments 3
        // and 4 are the requested width and height.
        var image = new BitmapFactory.Options { OutWidth = (int)Number(1), OutHeight = (int)Number(2) };
        Console.WriteLine("sample size: " + HelperMethods.CalculateInSampleSize(image, (int)Number(3), (int)Number(4)));
        break;
    case "appcenter":
        // A throw from RegisterAppCenter prints as a refusal instead of ending the program.
        try
        {
            HelperMethods.RegisterAppCenter(Arg(1));
            Console.WriteLine($"started: {string.Join(", ", AppCenter.StartedServices.Select(service => service.Name))}; crash reports: {Crashes.Confirmation}");
        }
        catch (Exception ex)
        {
            Console.WriteLine("refused: " + ex.Message);
        }
        break;
}
// These records print after every job, in the order they were added.
device.StartedActivities.ForEach(intent => Console.WriteLine("activity started: " + intent));
device.SentBroadcasts.ForEach(intent => Console.WriteLine("broadcast sent: " + intent));
device.ShownToasts.ForEach(toast => Console.WriteLine("toast shown: " + toast.Text));
Platform.Alerts.ForEach(alert => Console.WriteLine($"alert shown: {alert.Title}: {alert.Message} [{alert.Accept} / {alert.Cancel}]"));

// Renders the control on a 300 x 300 view and prints its state.
Android.Views.View Render(View control)
{
    var renderer = Platform.CreateRenderer(control);
    renderer.View.Layout(0, 0, 300, 300);
    // Renderer types differ, so the native widget comes from their Control property by reflection;
    // EditText matches the TextView case, and the ImageCircle's ImageView falls to the last case.
    Console.WriteLine(control.GetType().Name + ": " + (renderer.GetType().GetProperty("Control").GetValue(renderer) switch
    {
        Android.Widget.TextView text => $"text {text.CurrentTextColor}, hint {text.CurrentHintTextColor}, background {text.Background?.Color}, line spacing x{text.LineSpacingMultiplier} +{text.LineSpacingExtra}",
        Android.Widget.ListView list => $"selector {list.SelectorResourceId}, cache colour hint {list.CacheColorHint}",
        Android.Webkit.WebView web => $"JavaScript {web.Settings.JavaScriptEnabled}, zoom {web.Settings.SupportZoom()}, render priority {web.Settings.Priority}, background {web.Background?.Color}",
        _ => $"layer type {renderer.View.LayerType}, drawn to {Arg(5)}"
    }));
    return renderer.View;
}

// A missing argument reads as empty.
string Arg(int index) => index < args.Length ? args[index] : "";

// The invariant culture keeps 2.5 meaning two and a half in any locale; an empty argument throws
// FormatException.
double Number(int index) => double.Parse(Arg(index), CultureInfo.InvariantCulture);

Color ColorArg(int index) => (Color)new ColorTypeConverter().ConvertFromInvariantString(Arg(index));

void WaitFor(Func<bool> done)
{
    // Checks before each sleep; 150 sleeps of 100 ms cap the wait near 15 seconds.
    for (int tries = 0; tries < 150 && !done(); tries++)
        Thread.Sleep(100);
}
