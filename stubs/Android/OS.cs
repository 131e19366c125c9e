// Stand-in for the Android host's OS: API level, external storage (in EXTERNAL_STORAGE), media store, networks, ids.
using System.IO;
using Android.Content;
using Android.Graphics;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        JellyBeanMr2 = 18,
        N = 24
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Settable and 33 unless changed; Android's SdkInt is read-only and reports the
            /// running device's level.
            /// </summary>
            public static BuildVersionCodes SdkInt { get; set; } = (BuildVersionCodes)33;
        }
    }

    public interface IParcelable
    {
    }

    public static class Environment
    {
        public const string DirectoryDcim = "DCIM";
        public const string DirectoryDownloads = "Download";
        public const string DirectoryPictures = "Pictures";

        public static Java.IO.File ExternalStorageDirectory { get; set; } = new Java.IO.File(System.Environment.GetEnvironmentVariable("EXTERNAL_STORAGE") ?? "sdcard");

        // The public folders are there, as on a phone.
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            return new Java.IO.File(Directory.CreateDirectory(System.IO.Path.Combine(ExternalStorageDirectory.AbsolutePath, type)).FullName);
        }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public static class Images
        {
            public static class Media
            {
                // Stores the bitmap as a JPEG picture and returns its content URI; null for no bitmap, as on Android.
                public static string InsertImage(ContentResolver cr, Bitmap source, string title, string description)
                {
                    if (source == null)
                        return null;
                    var pictures = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).Path;
                    using (var stream = File.Create(System.IO.Path.Combine(pictures, title + ".jpg")))
                    {
                        source.Compress(Bitmap.CompressFormat.Jpeg, 50, stream);
                    }
                    // Android returns the new media store row's id; here the number is the count
                    // of files in Pictures.
                    return "content://media/external/images/media/" + Directory.GetFiles(pictures).Length;
                }
            }
        }
    }
}

namespace Android.Net
{
    public enum ConnectivityType
    {
        Mobile = 0,
        Wifi = 1
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected { get; set; }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        readonly NetworkInfo[] networks = { new NetworkInfo(), new NetworkInfo() };

        /// <summary>
        /// Android returns null for a network type the device lacks; here both types always exist.
        /// </summary>
        public NetworkInfo GetNetworkInfo(ConnectivityType networkType) => networks[(int)networkType];
    }

    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string uriString;

        Uri(string uriString) => this.uriString = uriString;

        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);
        public override string ToString() => uriString;
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // With no library resources, the designer's ids stand.
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Color
        {
            public const int Transparent = 17170445;
        }
    }
}
