/*
 * Prepares the simulated Android host for each test and gives helpers for tests that need the
 * network. Start points HOME and external storage at a fresh temporary folder and sets API level
 * 33. It then runs Forms.Init with the app's assembly and any extra ones, and installs a page so
 * that alerts are captured. Serve answers one HTTP request on loopback but holds its reply while
 * Gate is taken, so a test can lock Gate to finish a call before the download completes. WaitFor
 * polls until a condition holds.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

// The host's part, as in the app: a device with new temporary storage and personal folder, then Forms.Init.
public static class Host
{
    public static Context Start(params Assembly[] secondApp)
    {
        string root = Directory.CreateTempSubdirectory().FullName;
        System.Environment.SetEnvironmentVariable("HOME", root);
        System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.Create);
        Android.OS.Environment.ExternalStorageDirectory = new Java.IO.File(root);
        Android.OS.Build.VERSION.SdkInt = (Android.OS.BuildVersionCodes)33;
        var device = new Context { PackageName = "com.example.app" };
        Android.App.Application.Context = device;
        Forms.Init(device, secondApp.Prepend(typeof(Bravatec.Xamarin.Droid.Device).Assembly).ToArray());
        var page = new ContentPage();
        new Xamarin.Forms.Application { MainPage = page };
        Platform.SetPage(page);
        // Alerts is a static list, so it is cleared after SetPage; otherwise alerts from an
        // earlier test would count in this one.
        Platform.Alerts.Clear();
        return device;
    }

    // A red 2 x 2 PNG.
    public static readonly byte[] RedPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAEElEQVR42mP4z8AARAwQCgAf7gP9Y167WwAAAABJRU5ErkJggg==");

    public static readonly object Gate = new();

    // Serves the body once from 127.0.0.1, once Gate is free, and returns its URL.
    public static string Serve(string name, byte[] body)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        new Thread(() =>
        {
            using (var stream = listener.AcceptTcpClient().GetStream())
            {
                var request = new StreamReader(stream);
                // Reads the request line and headers up to the blank line that ends them; any
                // request body is left unread.
                while (request.ReadLine() != "")
                {
                }
                lock (Gate)
                    stream.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Length: {body.Length}\r\n\r\n").Concat(body).ToArray());
            }
            // The listener stops after one connection, so each URL serves a single request.
            listener.Stop();
        }).Start();
        // Port 0 let the system pick a free port, which is read back here; name only sets the URL
        // path, and with it the file extension the caller sees.
        return $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/{name}";
    }

    public static void WaitFor(Func<bool> done)
    {
        // Gives up without an error after 100 tries 100 ms apart, about ten seconds, so the test's
        // own assertions then fail.
        for (int tries = 0; tries < 100 && !done(); tries++)
            Thread.Sleep(100);
    }
}
