// Stand-in for the Android half of Xamarin.Forms: Forms.Init sets up the platform and registers what the app exports.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Context Context { get; private set; }

        // The assemblies are the app's, as its package holds them.
        public static void Init(Context activity, params Assembly[] appAssemblies)
        {
            Context = activity;
            // Unlike Xamarin.Forms, whose Init takes a Bundle and finds the assemblies itself,
            // this stub takes them as arguments and puts its own assembly first.
            var services = new PlatformServices { Assemblies = Enumerable.Prepend(appAssemblies, typeof(Forms).Assembly).ToArray() };
            Device.PlatformServices = services;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(services);
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        class PlatformServices : IPlatformServices, ISystemResourcesProvider, IIsolatedStorageFile
        {
            // The isolated storage where UriImageSource keeps its cache: a temporary folder.
            readonly string store = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "isolated-storage");

            public Assembly[] Assemblies;
            public bool IsInvokeRequired => false;
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public Assembly[] GetAssemblies() => Assemblies;
            /// <summary>
            /// Runs the action at once on the calling thread, whereas Xamarin.Forms on Android
            /// posts it to the main looper.
            /// </summary>
            public void BeginInvokeOnMainThread(Action action) => action();
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
            public IIsolatedStorageFile GetUserStoreForApplication() => this;
            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(System.IO.Path.Combine(store, path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(System.IO.Path.Combine(store, path)));

            /// <summary>
            /// Timers, file reads and named sizes or colours throw here, unlike Xamarin.Forms,
            /// which implements them.
            /// </summary>
            public Ticker CreateTicker() => throw new NotSupportedException();
            public Task<bool> GetFileExistsAsync(string path) => throw new NotSupportedException();
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => throw new NotSupportedException();
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => throw new NotSupportedException();
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => throw new NotSupportedException();
            public string GetHash(string input) => throw new NotSupportedException();
            public string GetMD5Hash(string input) => throw new NotSupportedException();
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => throw new NotSupportedException();
            public Color GetNamedColor(string name) => throw new NotSupportedException();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
            public void QuitApplication() => throw new NotSupportedException();
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
        }
    }

    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}
