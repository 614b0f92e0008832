// Stands in for Android (Xamarin's Mono.Android): the members that the app calls.
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Net;
using Android.OS;
using Android.Runtime;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string ClipboardService = "clipboard";

        public string PackageName => Manifest.Root.Attribute("package").Value;
        public PackageManager PackageManager => new PackageManager(this);
        public ApplicationInfo ApplicationInfo => new ApplicationInfo();
        public ContentResolver ContentResolver => new ContentResolver();

        public virtual void StartActivity(Intent intent)
        {
            Phone.Started.Add(intent);
            Console.WriteLine("startActivity " + intent);
            // Only intents naming an activity class create a screen. An intent with only an action
            // is just logged and recorded, whereas Android resolves it or throws
            // ActivityNotFoundException.
            if (intent.component != null)
            {
                ((Activity)Activator.CreateInstance(intent.component)).Create(intent);
            }
        }

        public string GetString(int resId)
        {
            string name = Resources.Name("String", resId);
            return XDocument.Load(Resources.File("values", "strings.xml")).Root.Elements().First(e => (string)e.Attribute("name") == name).Value;
        }

        public Java.Lang.Object GetSystemService(string name) => name == ConnectivityService ? new ConnectivityManager() : name == ClipboardService ? new ClipboardManager() : null;

        /// <summary>
        /// The folder lives under the machine's temp directory and is always created. Android
        /// returns the app's external storage folder, or null when that storage is unavailable.
        /// </summary>
        public Java.IO.File GetExternalFilesDir(string type) => new Java.IO.File(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), PackageName, "files", type)).FullName);
    }

    public class ContentResolver : Java.Lang.Object { }

    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 0x8000
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionMain = "android.intent.action.MAIN";

        internal Type component;
        internal string package;
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent() { }

        public Intent(string action) : this(action, null) { }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            component = type;
        }

        public string Action { get; }
        public Android.Net.Uri Data { get; private set; }
        public ClipData ClipData { get; set; }

        public Intent PutExtra(string name, bool value) => PutExtra(name, (object)value);
        public Intent PutExtra(string name, string value) => PutExtra(name, (object)value);
        public Intent PutExtra(string name, IParcelable value) => PutExtra(name, (object)value);
        public string GetStringExtra(string name) => extras.GetValueOrDefault(name) as string;
        /// <summary>
        /// Category, type and flags are dropped here, unlike in Android's Intent, so ClearTask
        /// clears nothing.
        /// </summary>
        public Intent AddCategory(string category) => this;
        public Intent SetType(string type) => this;
        public Intent AddFlags(ActivityFlags flags) => this;

        public static Intent CreateChooser(Intent target, string title) => new Intent("android.intent.action.CHOOSER").PutExtra("android.intent.extra.INTENT", target);

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        Intent PutExtra(string name, object value)
        {
            extras[name] = value;
            return this;
        }

        public override string ToString()
        {
            return "Intent {" + (Action == null ? "" : " act=" + Action) + (Data == null ? "" : " dat=" + Data) + (package == null ? "" : " pkg=" + package)
                + (component == null ? "" : " cmp=" + component.FullName) + (extras.Count == 0 ? "" : " (has extras)") + " }";
        }
    }

    public class ClipData : Java.Lang.Object
    {
        readonly List<Item> items = new List<Item>();

        ClipData(Item item)
        {
            items.Add(item);
        }

        public int ItemCount => items.Count;
        public static ClipData NewPlainText(string label, string text) => new ClipData(new Item(text));
        public static ClipData NewRawUri(string label, Android.Net.Uri uri) => new ClipData(new Item(uri));
        public void AddItem(Item item) => items.Add(item);
        public Item GetItemAt(int index) => items[index];

        public class Item : Java.Lang.Object
        {
            public Item(string text)
            {
                Text = text;
            }

            public Item(Android.Net.Uri uri)
            {
                Uri = uri;
            }

            public string Text { get; }
            public Android.Net.Uri Uri { get; }
        }
    }

    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get => Phone.Clip; set => Phone.Clip = value; }
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    [Flags]
    public enum ApplicationInfoFlags
    {
        Debuggable = 2
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        /// <summary>
        /// Always has no flags, so Debuggable is never set whatever the manifest says. Android
        /// fills these flags from the manifest.
        /// </summary>
        public ApplicationInfoFlags Flags { get; }
    }

    public class PackageInfo : Java.Lang.Object { }

    public class PackageManager : Java.Lang.Object
    {
        readonly Context context;

        internal PackageManager(Context context)
        {
            this.context = context;
        }

        public Intent GetLaunchIntentForPackage(string packageName)
        {
            if (packageName == context.PackageName)
            {
                return new Intent(context, Resources.App.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
            }
            // For another installed package, the intent carries only the package name. It lacks
            // the launcher component and category that Android sets.
            return Phone.Installed.Contains(packageName) ? new Intent(Intent.ActionMain) { package = packageName } : null;
        }

        /// <summary>
        /// The flags are ignored; only whether the package exists is checked.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != context.PackageName && !Phone.Installed.Contains(packageName))
            {
                throw new NameNotFoundException(packageName);
            }
            return new PackageInfo();
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        static Assembly app;

        internal static Assembly App => app ??= Directory.GetFiles(AppContext.BaseDirectory, "*.dll").Select(Assembly.LoadFrom)
            .First(a => a.GetReferencedAssemblies().Any(r => r.Name == "Mono.Android") && a.IsDefined(typeof(ResourceDesignerAttribute)));

        internal static string File(string folder, string name) => Path.Combine(AppContext.BaseDirectory, "Resources", folder, name);

        internal static string Name(string kind, int id)
        {
            Type resource = App.GetType(App.GetCustomAttribute<ResourceDesignerAttribute>().FullName).GetNestedType(kind);
            return resource.GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name ?? throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, IParcelable
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public string Scheme
        {
            get
            {
                int end = text.IndexOfAny(new[] { ':', '/', '?', '#' });
                return end > 0 && text[end] == ':' ? text.Substring(0, end) : null;
            }
        }

        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public override string ToString() => text;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => Phone.Connected ? new NetworkInfo { IsConnected = true } : null;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected { get; internal set; }
    }
}
