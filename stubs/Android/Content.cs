// Stand-in for the Android host: the device, a Context that records the activities, broadcasts and toasts.
using System.Collections.Generic;
using System.Linq;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Widget;

namespace Android.App
{
    public static class Application
    {
        public static Android.Content.Context Context { get; set; }
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        readonly ConnectivityManager connectivity = new ConnectivityManager();

        public Context ApplicationContext => this;
        public string PackageName { get; set; }
        public Res.Resources Resources { get; } = new Res.Resources();
        public ContentResolver ContentResolver { get; } = new ContentResolver();
        public PackageManager PackageManager { get; } = new PackageManager();
        public List<Intent> StartedActivities { get; } = new List<Intent>();
        public List<Intent> SentBroadcasts { get; } = new List<Intent>();
        public List<Toast> ShownToasts { get; } = new List<Toast>();

        /// <summary>
        /// Only connectivity is served; Android also returns services for names such as window,
        /// where this stub gives null.
        /// </summary>
        public object GetSystemService(string name) => name == ConnectivityService ? connectivity : null;
        /// <summary>
        /// Records the intent and launches nothing, so no ActivityNotFoundException is thrown, as
        /// Android does when no app handles the intent.
        /// </summary>
        public void StartActivity(Intent intent) => StartedActivities.Add(intent);
        public void SendBroadcast(Intent intent) => SentBroadcasts.Add(intent);
    }

    public class ContentResolver : Java.Lang.Object
    {
    }

    public class ActivityNotFoundException : System.Exception
    {
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ExtraStream = "android.intent.extra.STREAM";

        public Intent(string action = null) => Action = action;

        public string Action { get; private set; }
        public string Type { get; private set; }
        public Uri Data { get; private set; }
        public Dictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        // As on Android, setting the type clears the data, and setting the data clears the type.
        public Intent SetType(string type) => SetDataAndType(null, type);
        public Intent SetData(Uri data) => SetDataAndType(data, null);

        public Intent SetDataAndType(Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, IParcelable value)
        {
            Extras[name] = value;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent("android.intent.action.CHOOSER");
            chooser.Extras["android.intent.extra.TITLE"] = title;
            chooser.Extras["android.intent.extra.INTENT"] = target;
            return chooser;
        }

        public override string ToString()
        {
            return "Intent { act=" + Action + (Type == null ? "" : " typ=" + Type) + (Data == null ? "" : " dat=" + Data)
                + string.Concat(Extras.Select(extra => " " + extra.Key + "=" + extra.Value)) + " }";
        }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }
}

namespace Android.Content.PM
{
    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public List<PackageInfo> InstalledPackages { get; } = new List<PackageInfo>();

        /// <summary>
        /// Gives null for an unknown package, where Android throws
        /// PackageManager.NameNotFoundException.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags) => InstalledPackages.Find(package => package.PackageName == packageName);
    }
}
