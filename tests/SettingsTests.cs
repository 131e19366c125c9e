/*
 * Covers the app's static helpers: settings and password files, text encryption, connection
 * status, colour conversion, bitmap sample size, App Center start-up and a resource id. The field
 * initialiser runs Host.Start before each test, which points HOME at a fresh temporary directory,
 * so files written under the Personal folder don't carry over from one test to the next.
 */
using System;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Bravatec.Xamarin.Droid;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xunit;
using Zenvomex.Droid;
using Path = System.IO.Path;

namespace Tests;

public class SettingsTests
{
    readonly Context device = Host.Start();

    [Fact]
    public void SettingsFileIsSavedAndLoaded()
    {
        Assert.True(SettingsManager.Save("settings.json", "{ }"));
        // Loading a name that was never saved is expected to give an empty string rather than
        // throw.
        Assert.Equal(("{ }", ""), (SettingsManager.Load("settings.json"), SettingsManager.Load("never-saved.json")));
    }

    [Fact]
    public void PasswordIsStoredEncryptedUnderTheTrimmedLowerCaseName()
    {
        Assert.True(SettingsManager.SavePassword(" Ann ", "s3cret"));
        // Saving under " Ann " and loading as "ann" shows that the name is trimmed and lower-cased
        // before use; an unknown name gives an empty string.
        Assert.Equal(("s3cret", ""), (SettingsManager.LoadPassword("ann"), SettingsManager.LoadPassword("bob")));
        // The password file is named after the normalised user name, and its text must not contain
        // the password in plain form.
        Assert.DoesNotContain("s3cret", File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ann")));
    }

    [Fact]
    public void TextIsEncryptedWithAPassword()
    {
        Assert.Equal("meet at noon", SecurePassword.Decrypt(SecurePassword.Encrypt("meet at noon", "password"), "password"));
        // Empty text is expected to survive the round trip as empty.
        Assert.Equal("", SecurePassword.Decrypt(SecurePassword.Encrypt("", "password"), "password"));
    }

    [Fact]
    public void ConnectionStatusFollowsTheNetworks()
    {
        var networks = (ConnectivityManager)device.GetSystemService(Context.ConnectivityService);
        Assert.Equal("no connection", SettingsManager.InternetConnectionStatus());
        networks.GetNetworkInfo(ConnectivityType.Mobile).IsConnected = true;
        Assert.Equal("cellular", SettingsManager.InternetConnectionStatus());
        // With both networks connected, wifi is reported ahead of cellular.
        networks.GetNetworkInfo(ConnectivityType.Wifi).IsConnected = true;
        Assert.Equal("wifi", SettingsManager.InternetConnectionStatus());
    }

    [Fact]
    public void FormsColourToAndroidColour()
    {
        // The Forms components 1, 0.5 and 0 scale by 255 to 255, 127.5 and 0; the middle one is
        // expected as 128.
        Assert.Equal(new Color(255, 128, 0), HelperMethods.GetAndroidColorFromXamarinColor(new Xamarin.Forms.Color(1, 0.5, 0)));
    }

    [Fact]
    public void SampleSizeHalvesWhileLargerThanTheRequest()
    {
        // Halving 4000 × 3000 twice gives 1000 × 750, which is still at least 500 on both sides,
        // and a third halving would give a height of 375, so 4 is expected; 400 × 300 is already
        // under the request, so 1.
        Assert.Equal(4, HelperMethods.CalculateInSampleSize(new BitmapFactory.Options { OutWidth = 4000, OutHeight = 3000 }, 500, 500));
        Assert.Equal(1, HelperMethods.CalculateInSampleSize(new BitmapFactory.Options { OutWidth = 400, OutHeight = 300 }, 500, 500));
    }

    [Fact]
    public void AppCenterStartsAnalyticsAndCrashesAlwaysSending()
    {
        HelperMethods.RegisterAppCenter("secret");
        Assert.Equal(("secret", UserConfirmation.AlwaysSend), (AppCenter.AppSecret, Crashes.Confirmation));
        Assert.Equal(new[] { typeof(Analytics), typeof(Crashes) }, AppCenter.StartedServices);
        // Confirmation is reset so the next call's effect can be seen: when only Analytics is
        // listed, no crash confirmation is set.
        Crashes.Confirmation = null;
        HelperMethods.RegisterAppCenter("secret", new[] { typeof(Analytics) });
        Assert.Null(Crashes.Confirmation);
        // A secret made only of whitespace is expected to throw a plain Exception with this
        // message.
        Assert.Equal("No App Secret Provided", Assert.Throws<Exception>(() => HelperMethods.RegisterAppCenter(" ")).Message);
    }

    [Fact]
    public void FilePathsIdNamesItsShippedXml()
    {
        // Both the generated id and the shipped XML file must exist; the field's name gives the
        // file name.
        Assert.Equal(0x7f070000, Resource.Xml.file_paths);
        Assert.Contains("<paths>", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/xml", nameof(Resource.Xml.file_paths) + ".xml")));
    }
}
