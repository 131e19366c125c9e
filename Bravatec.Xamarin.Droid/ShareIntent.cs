/*
 * Shares an image by URL. It downloads the bytes, decodes them to a bitmap, inserts it into the
 * device's media store and opens a chooser for an image send intent. A static flag lets only one
 * share run at a time, and every exit path clears it. A null media-store path is treated as denied
 * storage access, and the user is offered the app settings.
 */
using System;
using System.Threading;
using System.Net;
using System.Security.Permissions;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Bravatec.Xamarin.Forms;
using Application = Xamarin.Forms.Application;

[assembly: Xamarin.Forms.Dependency(typeof(Bravatec.Xamarin.Droid.ShareIntent))]

namespace Bravatec.Xamarin.Droid
{
    public class ShareIntent : IShareable
    {
        /// <summary>
        /// 0 when idle and 1 while a share is in progress. It is static, so it is shared by all
        /// instances.
        /// </summary>
        static int _isSharing;

        public async void OpenShareIntent(string textToShare)
        {
            // Atomically sets the flag and returns if it was already 1, so overlapping calls are
            // dropped instead of queued.
            if (Interlocked.Exchange(ref _isSharing, 1) != 0) return;

            try
            {
                // Runs on the thread pool because DownloadImage blocks on WebClient.DownloadData.
                var bitmap = await System.Threading.Tasks.Task.Run(() => DownloadImage(textToShare));

                var path =
                    MediaStore.Images.Media.InsertImage(global::Android.App.Application.Context.ContentResolver, bitmap, Guid.NewGuid().ToString(), Guid.NewGuid().ToString());

                // Clears the flag before the alert, so the user can retry while the dialog is
                // open.
                if (path == null)
                {
                    Interlocked.Exchange(ref _isSharing, 0);

                    if (await Application.Current.MainPage.DisplayAlert("Storage Access Denied", "Allow Permissions in Settings", "Open Setings", "Back"))
                    {
                        try
                        {
                            Plugin.Permissions.CrossPermissions.Current.OpenAppSettings();
                        }
                        catch
                        {
                            await Application.Current.MainPage.DisplayAlert("Notice", "Failed to open settings", "Close");
                        }
                    }

                    return;
                }

                var uri = Android.Net.Uri.Parse(path);

                Intent sendIntent = new Intent(Intent.ActionSend);
                sendIntent.SetType("image/jpeg");
                sendIntent.PutExtra(Intent.ExtraStream, uri);

                global::Xamarin.Forms.Forms.Context.StartActivity(Intent.CreateChooser(sendIntent, "Choose an App"));
                Interlocked.Exchange(ref _isSharing, 0);

            }
            catch (Exception ex)
            {
                Interlocked.Exchange(ref _isSharing, 0);
                Console.WriteLine("Error: \n\n" + ex);
            }
        }

        /// <summary>
        /// Returns null for an empty response or bytes BitmapFactory can't decode; a network error
        /// is thrown to the caller.
        /// </summary>
        public static Bitmap DownloadImage(String url)
        {
            Bitmap bitmap = null;

            using (WebClient client = new WebClient())
            {
                byte[] downloadData = client.DownloadData(url);
                if (downloadData != null && downloadData.Length > 0)
                    bitmap = BitmapFactory.DecodeByteArray(downloadData, 0, downloadData.Length);
            }

            return bitmap;
        }
    }
}
