/*
 * Exercises the device services the app registers with DependencyService: screen size, saving and
 * sharing images, downloading and opening documents, gallery paths, API level checks and the app
 * version. The field initialiser runs Host.Start, so each test gets a fresh device. The device's
 * context records broadcasts, started activities and toasts, which the tests assert on. Downloads
 * run in the background, so tests serve content with Host.Serve and poll with Host.WaitFor.
 * Locking Host.Gate around a call holds back the reply until the call has returned.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Bravatec.Xamarin.Forms;
using Bravatec.Xamarin.Forms.Classes.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;
using Xunit;
using Environment = Android.OS.Environment;

namespace Tests;

public class ServiceTests
{
    readonly Android.Content.Context device = Host.Start();

    /// <summary>
    /// Looked up on each access, so it resolves against the registrations made by this test's
    /// Host.Start.
    /// </summary>
    IDevice Phone => DependencyService.Get<IDevice>();

    [Fact]
    public void ScreenSizeInDp()
    {
        var metrics = device.Resources.DisplayMetrics;
        (metrics.WidthPixels, metrics.HeightPixels, metrics.Density) = (1080, 1920, 2.625f);
        // Pixels divided by density give dp: 1080 / 2.625 = 411.4 and 1920 / 2.625 = 731.4, which
        // are expected as the whole numbers 411 and 731.
        Assert.Equal((411d, 731d), (Phone.GetWidth(), Phone.GetHeight()));
    }

    [Fact]
    public void SavedImageIsAPngInDcimForTheMediaScanner()
    {
        Phone.SaveImageSourceToDevice(ImageSource.FromUri(new System.Uri(Host.Serve("photo.jpg", Host.RedPng))));
        Host.WaitFor(() => device.SentBroadcasts.Any());
        // The broadcast's data is a file URI, and LocalPath turns it into the saved file's path.
        string saved = new System.Uri(device.SentBroadcasts.Single().Data.ToString()).LocalPath;
        Assert.Equal(Environment.GetExternalStoragePublicDirectory("DCIM").Path, Path.GetDirectoryName(saved));
        // A height of 2 shows that the saved file decodes as the served 2 × 2 image.
        Assert.Equal(2, Android.Graphics.BitmapFactory.DecodeFile(saved).Height);
    }

    [Fact]
    public void DocumentIsDownloadedWithProgressThenOpened()
    {
        var reports = new List<DownloadEventArgs>();
        // Holding Gate keeps the served reply back until IntentDocument has returned, so progress
        // is reported only after the call.
        lock (Host.Gate)
            Phone.IntentDocument(1, Host.Serve("a.pdf", Encoding.ASCII.GetBytes("%PDF-1.4")), reports.Add);
        Host.WaitFor(() => reports.Any(report => report.Complete));
        string file = reports.Last().FilePath;
        // The first report must come before completion, and the last must be both complete and
        // marked as opened; the file must hold the served bytes.
        Assert.Equal((false, true, "%PDF-1.4"), (reports[0].Complete, reports.Last().HasIntented, File.ReadAllText(file)));
        Assert.StartsWith(Environment.GetExternalStoragePublicDirectory("Download").Path + "/download-cache/", file);
        Assert.Equal("Intent { act=android.intent.action.CHOOSER android.intent.extra.TITLE=OPEN WITH android.intent.extra.INTENT=Intent { act=android.intent.action.VIEW typ=application/pdf dat=file://" + file + " } }", device.StartedActivities.Single().ToString());
    }

    [Fact]
    public void UnsupportedOrFailedDocumentIsReported()
    {
        var reports = new List<DownloadEventArgs>();
        // A URL with no file extension is expected to be refused with a toast before any download
        // starts.
        Phone.IntentDocument(1, "http://localhost/download", reports.Add);
        Assert.Equal("Unsupported file format", device.ShownToasts.Single().Text);
        // Nothing is expected to listen on port 1 of loopback, so the single report carries an
        // exception and no activity starts.
        Phone.IntentDocument(1, "http://127.0.0.1:1/a.pdf", reports.Add);
        Host.WaitFor(() => reports.Any());
        Assert.NotNull(reports.Single().Exception);
        Assert.Empty(device.StartedActivities);
    }

    [Fact]
    public void GalleryVideoApiLevelAndBadge()
    {
        Phone.LinkVideoToPhotos("/videos/clip.mp4");
        Assert.Equal("file:///videos/clip.mp4", device.SentBroadcasts.Single().Data.ToString());
        Assert.Equal(Environment.GetExternalStoragePublicDirectory("Download").Path, Phone.GetLocalGalleryPath());
        Assert.Null(Phone.GetNotificationBadgeCount());
        // BuildVersionCodes.N is API 24: OldAPILevel is false there and true one level lower, so
        // the boundary lies between 23 and 24.
        Android.OS.Build.VERSION.SdkInt = Android.OS.BuildVersionCodes.N;
        Assert.False(Phone.OldAPILevel());
        Android.OS.Build.VERSION.SdkInt--;
        Assert.True(Phone.OldAPILevel());
    }

    [Fact]
    public void SharedImageGoesToTheMediaStoreThenAChooser()
    {
        lock (Host.Gate)
            DependencyService.Get<IShareable>().OpenShareIntent(Host.Serve("photo.png", Host.RedPng));
        Host.WaitFor(() => device.StartedActivities.Any());
        // The shared stream is expected to be the media store URI of the inserted image, not the
        // download URL.
        Assert.Equal("Intent { act=android.intent.action.CHOOSER android.intent.extra.TITLE=Choose an App android.intent.extra.INTENT=Intent { act=android.intent.action.SEND typ=image/jpeg android.intent.extra.STREAM=content://media/external/images/media/1 } }", device.StartedActivities.Single().ToString());
    }

    [Fact]
    public void SharedNonImageAsksToOpenTheAppSettings()
    {
        // Accepting the alert is what leads to the settings activity being started.
        Platform.AlertAnswer = true;
        DependencyService.Get<IShareable>().OpenShareIntent(Host.Serve("note.txt", Encoding.ASCII.GetBytes("no image")));
        Host.WaitFor(() => device.StartedActivities.Any());
        Assert.Equal("Storage Access Denied", Platform.Alerts.Single().Title);
        // The settings intent names this app's package, the one Host.Start gave the device.
        Assert.Equal("Intent { act=android.settings.APPLICATION_DETAILS_SETTINGS dat=package:com.example.app }", device.StartedActivities.Single().ToString());
    }

    [Fact]
    public void AppVersionAndBundleIdentifier()
    {
        // The version is read from the package manager's entry for the running package name.
        device.PackageManager.InstalledPackages.Add(new Android.Content.PM.PackageInfo { PackageName = "com.example.app", VersionName = "2.4" });
        var info = DependencyService.Get<IDeviceInfo>();
        Assert.Equal(("2.4", "com.example.app"), (info.GetCurrentVersion(), info.GetBundleIdentifier()));
    }
}
