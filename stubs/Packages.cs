// Replacements for FFImageLoading, PCLStorage (unbuffered files on disk), Plugin.Permissions; a stand-in for App Center.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        /// <summary>
        /// A plain property here; FFImageLoading's Source is a bindable property.
        /// </summary>
        public ImageSource Source { get; set; }
    }
}

namespace FFImageLoading.Forms.Droid
{
    public class CachedImageRenderer : ViewRenderer<CachedImage, ImageView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<CachedImage> e)
        {
            base.OnElementChanged(e);
            // Only file sources load here, synchronously and uncached; FFImageLoading also loads
            // URI and stream sources.
            if (e.NewElement?.Source is FileImageSource source)
                Control.SetImageBitmap(BitmapFactory.DecodeFile(source.File));
        }
    }
}

namespace PCLStorage
{
    public enum CreationCollisionOption
    {
        ReplaceExisting,
        OpenIfExists
    }

    public enum FileAccess
    {
        ReadAndWrite
    }

    public interface IFile
    {
        string Path { get; }

        Task<Stream> OpenAsync(FileAccess fileAccess);
    }

    public interface IFolder
    {
        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
    }

    // The file system, and each of its folders and files: a path on this machine's disk. Folders open if they exist.
    public class FileSystem : IFolder, IFile
    {
        FileSystem(string path) => Path = path;

        public static FileSystem Current { get; } = new FileSystem(null);
        public string Path { get; }

        public Task<IFolder> GetFolderFromPathAsync(string path) => Task.FromResult<IFolder>(Directory.Exists(path) ? new FileSystem(path) : null);

        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
        {
            return Task.FromResult<IFolder>(new FileSystem(Directory.CreateDirectory(System.IO.Path.Combine(Path, desiredName)).FullName));
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            string path = System.IO.Path.Combine(Path, desiredName);
            // PCLStorage's FailIfExists and GenerateUniqueName options are absent here.
            if (option == CreationCollisionOption.ReplaceExisting || !File.Exists(path))
                File.Create(path).Dispose();
            return Task.FromResult<IFile>(new FileSystem(path));
        }

        public Task<Stream> OpenAsync(FileAccess fileAccess) => Task.FromResult<Stream>(new FileStream(Path, FileMode.Open, System.IO.FileAccess.ReadWrite, FileShare.Read, 1));
    }
}

namespace Plugin.Permissions
{
    public class CrossPermissions
    {
        public static CrossPermissions Current { get; } = new CrossPermissions();

        public bool OpenAppSettings()
        {
            Context context = Android.App.Application.Context;
            context.StartActivity(new Intent("android.settings.APPLICATION_DETAILS_SETTINGS").SetData(Android.Net.Uri.Parse("package:" + context.PackageName)));
            return true;
        }
    }
}

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static string AppSecret { get; set; }
        public static Type[] StartedServices { get; set; }

        /// <summary>
        /// Only records the secret and services; App Center's Start also starts each service.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            StartedServices = services;
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public enum UserConfirmation
    {
        DontSend,
        Send,
        AlwaysSend
    }

    public static class Crashes
    {
        public static UserConfirmation? Confirmation { get; set; }

        public static void NotifyUserConfirmation(UserConfirmation userConfirmation) => Confirmation = userConfirmation;
    }
}
