/*
 * Android implementation of IDevice, registered with the Xamarin.Forms DependencyService: screen
 * size in dp, saving an ImageSource to the DCIM folder, media-scan broadcasts, and downloading a
 * document and offering to open it. Opening a document runs through shared state. IntentDocument
 * stores a record in _currentDocuments under a new Guid, subscribes DownloadCompleteWrap to
 * FileDownload and starts DownloadFile without awaiting it. DownloadFile raises FileDownload for
 * each chunk written and once more when it finishes or fails. DownloadCompleteWrap passes every
 * event through IntentDocumentDownload, which on completion launches a viewer chooser and drops
 * the record, then hands the result to the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Webkit;
using Bravatec.Xamarin.Forms;
using PCLStorage;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Environment = Android.OS.Environment;
using Uri = Android.Net.Uri;

[assembly: Dependency(typeof(Bravatec.Xamarin.Droid.Device))]

namespace Bravatec.Xamarin.Droid
{
    public class Device : IDevice
    {
        /// <summary>
        /// Pending documents keyed by the Guid that travels in every DownloadEventArgs as Refrence.
        /// An entry lives from IntentDocument until IntentDocumentDownload handles its completion
        /// or DownloadFile's outer catch drops it.
        /// </summary>
        public Dictionary<Guid, IntentDocument> _currentDocuments = new Dictionary<Guid, IntentDocument>();
        /// <summary>
        /// Raised by OnDownloadEvent for progress, completion and failure of every download. One
        /// shared event serves all documents, so handlers tell them apart by Refrence.
        /// </summary>
        public System.EventHandler<DownloadEventArgs> FileDownload;

        /// <summary>
        /// Read fresh on each access, so conversions use the current resources' metrics.
        /// </summary>
        private Android.Util.DisplayMetrics _displayMetrics => Android.App.Application.Context.Resources.DisplayMetrics;

        public double GetHeight()
        {
            return ConvertPixelsToDp(_displayMetrics.HeightPixels);
        }

        public double GetWidth()
        {
            return ConvertPixelsToDp(_displayMetrics.WidthPixels);
        }

        /// <summary>
        /// Async void, so callers cannot await it. Any failure, including an ImageSource type that
        /// GetImageFromImageSource turns into null, ends in the catch below and is only written to
        /// the console.
        /// </summary>
        public async void SaveImageSourceToDevice(ImageSource source)
        {
            string folderPath =
                Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDcim)
                    .AbsolutePath;
            // Timestamp down to milliseconds, so saves made in different milliseconds get distinct
            // names and don't overwrite each other.
            string fileName = DateTime.Now.ToString("yyyy-MM-dd-HHmmssfff") + ".png";
            string filePath = System.IO.Path.Combine(folderPath, fileName);

            try
            {
                using (Bitmap imageBitmap = await GetImageFromImageSource(source))
                {
                    using (var stream = new System.IO.MemoryStream())
                    {
                        // PNG is lossless, so Android ignores the quality argument 0 here.
                        await imageBitmap.CompressAsync(Bitmap.CompressFormat.Png, 0, stream);
                        System.IO.File.WriteAllBytes(filePath, stream.ToArray());
                        // Media scanner broadcast so the new file shows up in gallery apps without
                        // waiting for a system rescan.
                        Intent mediaScanIntent = new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");
                        mediaScanIntent.SetData(global::Android.Net.Uri.FromFile(new Java.IO.File(filePath)));
                        global::Xamarin.Forms.Forms.Context.SendBroadcast(mediaScanIntent);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Picks the Xamarin.Forms Android handler that matches the source's concrete type. Any
        /// other ImageSource subclass yields null.
        /// </summary>
        private async Task<Bitmap> GetImageFromImageSource(ImageSource imageSource)
        {
            global::Xamarin.Forms.Platform.Android.IImageSourceHandler handler;
            if (imageSource is FileImageSource)
            {
                handler = new FileImageSourceHandler();
            }
            else if (imageSource is StreamImageSource)
            {
                handler = new StreamImagesourceHandler();

            }
            else if (imageSource is UriImageSource)
            {
                handler = new ImageLoaderSourceHandler();
            }
            else
            {
                return null;
            }

            return await handler.LoadImageAsync(imageSource, Android.App.Application.Context);
        }

        /// <summary>
        /// Divides by the density and truncates. For example, 1080 px at density 2.625 gives
        /// 411.43, which is returned as 411.
        /// </summary>
        private int ConvertPixelsToDp(float pixelValue)
        {
            return (int)(pixelValue / _displayMetrics.Density);
        }

        /// <summary>
        /// Badge counts are not handled here: this getter returns null and the setter below does
        /// nothing.
        /// </summary>
        public int? GetNotificationBadgeCount()
        {
            return null;
        }

        public void SetNotificationBadgeCount(int? badgeCount)
        {
        }

        /// <summary>
        /// resourceId and the callback are stored with the record. When no extension is passed it
        /// is taken from the URL. If there is still none, the user sees a toast and nothing is
        /// downloaded or called back.
        /// </summary>
        public void IntentDocument(int resourceId, string documentUrl, Action<DownloadEventArgs> callback, string extention = null)
        {
            if (string.IsNullOrWhiteSpace(extention))
            {
                extention = MimeTypeMap.GetFileExtensionFromUrl(documentUrl);
            }

            if (string.IsNullOrWhiteSpace(extention))
            {
                Android.Widget.Toast.MakeText(global::Xamarin.Forms.Forms.Context, "Unsupported file format", Android.Widget.ToastLength.Short).Show();
                return;
            }

            // May be null for an extension Android doesn't know; the record keeps it as is, and it
            // later becomes the view intent's type.
            string mimeType = MimeTypeMap.Singleton.GetMimeTypeFromExtension(extention);

            Guid reference = Guid.NewGuid();

            _currentDocuments.Add(reference, new IntentDocument()
            {
                Reference = reference,
                MimeType = mimeType,
                Extention = extention,
                DocumentUrl = documentUrl,
                ResourceId = resourceId,
                Callback = callback,
            });

            // Removing before adding keeps one subscription no matter how many documents are
            // opened, so each event reaches the callback once.
            FileDownload -= DownloadCompleteWrap;
            FileDownload += DownloadCompleteWrap;

            // Not awaited: DownloadFile is async void and reports back only through FileDownload.
            DownloadFile(documentUrl, extention, callback, reference);
        }

        private void DownloadCompleteWrap(object sender, DownloadEventArgs args)
        {
            // Runs for every event, progress ones included, so the callback sees each chunk as
            // well as the final result.
            args.Callback(IntentDocumentDownload(sender, args));
        }

        /// <summary>
        /// Returns args unchanged for a null, in-progress or unknown-reference event. Only a
        /// completed event for a pending record opens the file.
        /// </summary>
        private DownloadEventArgs IntentDocumentDownload(object sender, DownloadEventArgs args)
        {
            if (args == null)
            {
                return args;
            }

            if (args.Complete == false)
            {
                return args;
            }
            Guid reference = args.Refrence;

            // A second completion for the same Guid stops here, because the record is removed
            // below after the first one.
            if (_currentDocuments == null || _currentDocuments.ContainsKey(reference) == false)
            {
                return args;
            }

            IntentDocument document = _currentDocuments[reference];
            using (Intent intent = new Intent())
            {
                intent.SetAction(Intent.ActionView);
                // Uses a file URI of the downloaded path together with the MIME type recorded at
                // request time.
                intent.SetDataAndType(Uri.FromFile(new Java.IO.File(args.FilePath)), document.MimeType);

                try
                {
                    global::Xamarin.Forms.Forms.Context.StartActivity(Intent.CreateChooser(intent, "OPEN WITH"));
                    // Set only when StartActivity returns normally. When no app handles the type,
                    // the toast is shown and HasIntented is left as it was.
                    args.HasIntented = true;
                }
                catch (ActivityNotFoundException)
                {
                    Android.Widget.Toast.MakeText(global::Xamarin.Forms.Forms.Context, "Please install an application from the app store to be able to view documents of this type.", Android.Widget.ToastLength.Long).Show();
                }
            }

            // Removed whether or not an app was found, so a completed document is handled once.
            _currentDocuments.Remove(reference);
            return args;
        }

        /// <summary>
        /// Streams the response into a file in the public Downloads/download-cache folder,
        /// replacing an earlier file of the same storage name. ResponseHeadersRead lets copying
        /// start before the whole body has arrived.
        /// </summary>
        private async void DownloadFile(string url, string extention, Action<DownloadEventArgs> callback, Guid reference)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                    {
                        response.EnsureSuccessStatusCode();

                        IFolder saveFolderLocation = await FileSystem.Current.GetFolderFromPathAsync(Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads).Path);
                        saveFolderLocation = await saveFolderLocation.CreateFolderAsync("download-cache", CreationCollisionOption.OpenIfExists);


                        IFile file = null;

                        try
                        {
                            // The name comes from the pending record, so the record must still be
                            // in _currentDocuments when this runs.
                            file = await saveFolderLocation.CreateFileAsync(_currentDocuments[reference].StorageName, CreationCollisionOption.ReplaceExisting);
                        }
                        catch (Exception ex)
                        {
                            // A file that can't be created is reported as complete with the
                            // exception attached. FilePath comes from opening the existing file of
                            // that name, so the completion handler still tries to open whatever is
                            // already there.
                            DownloadEventArgs args = new DownloadEventArgs()
                            {
                                Refrence = reference,
                                File = file,
                                FileFolder = saveFolderLocation,
                                Exception = ex,
                                Complete = true,
                                Callback = callback,
                                FilePath = (await saveFolderLocation.CreateFileAsync(_currentDocuments[reference].StorageName, CreationCollisionOption.OpenIfExists)).Path
                            };

                            OnDownloadEvent(this, args);
                            return;
                        }

                        using (System.IO.Stream contentStream = await response.Content.ReadAsStreamAsync())
                        {
                            using (System.IO.Stream fs = await file.OpenAsync(FileAccess.ReadAndWrite))
                            {
                                double totalRead = 0;
                                long totalReads = 0;
                                // Reads in 4096-byte chunks. For example, a 10,000-byte body is
                                // read as 4096, 4096 and 1808 bytes, giving three progress events
                                // before the completion event.
                                byte[] buffer = new byte[4096];
                                bool isMoreToRead = true;

                                do
                                {
                                    int read = await contentStream.ReadAsync(buffer, 0, buffer.Length);

                                    // ReadAsync returning 0 marks the end of the stream.
                                    if (read == 0)
                                    {
                                        isMoreToRead = false;
                                    }
                                    else
                                    {
                                        await fs.WriteAsync(buffer, 0, read);

                                        totalRead += read;
                                        totalReads += 1;

                                        DownloadEventArgs args = new DownloadEventArgs()
                                        {
                                            Refrence = reference,
                                            Complete = false,
                                            FilePath = file.Path,
                                            File = file,
                                            FileFolder = saveFolderLocation,
                                            Callback = callback
                                        };

                                        OnDownloadEvent(this, args);
                                    }
                                }
                                while (isMoreToRead);

                                DownloadEventArgs argsComplete = new DownloadEventArgs()
                                {
                                    Refrence = reference,
                                    Complete = true,
                                    FilePath = file.Path,
                                    Callback = callback,
                                    File = file,
                                    FileFolder = saveFolderLocation
                                };

                                OnDownloadEvent(this, argsComplete);
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the request, folder setup or copy drops the record. With the
                // record gone, IntentDocumentDownload returns this exception-carrying event
                // unchanged to the callback.
                _currentDocuments.Remove(reference);
                OnDownloadEvent(this, new DownloadEventArgs() { Refrence = reference, Exception = ex, Callback = callback });
            }
        }

        /// <summary>
        /// Returns the public Downloads directory, the same root under which DownloadFile creates
        /// download-cache.
        /// </summary>
        public string GetLocalGalleryPath()
        {
            return Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads).AbsolutePath;
        }

        /// <summary>
        /// Same media-scanner broadcast as SaveImageSourceToDevice, for a file the caller has
        /// already written.
        /// </summary>
        public void LinkVideoToPhotos(string path)
        {
            Intent mediaScanIntent = new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");

            mediaScanIntent.SetData(global::Android.Net.Uri.FromFile(new Java.IO.File(path)));
            global::Xamarin.Forms.Forms.Context.SendBroadcast(mediaScanIntent);
        }

        /// <summary>
        /// True below Android 7.0, which is API 24 (BuildVersionCodes.N).
        /// </summary>
        public bool OldAPILevel()
        {
            if (Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.N) return true;
            return false;
        }

        /// <summary>
        /// Does nothing when no handler is subscribed, for example before the first IntentDocument
        /// call.
        /// </summary>
        private void OnDownloadEvent(object sender, DownloadEventArgs args)
        {
            FileDownload?.Invoke(sender, args);
        }
    }
}
