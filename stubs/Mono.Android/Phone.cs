// Stands in for Android (Xamarin's Mono.Android): the phone's state and the members that the app calls.
using Android.App;
using Android.Content;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android
{
    public static class Phone
    {
        public static readonly List<Intent> Started = new List<Intent>();
        public static readonly List<Activity> Screens = new List<Activity>();
        public static readonly List<string> Installed = new List<string>();
        public static readonly HashSet<string> Granted = new HashSet<string>();
        public static readonly List<string> Toasts = new List<string>();
        public static readonly string AndroidId = Guid.NewGuid().ToString("N").Substring(0, 16);
        public static bool Connected = true;
        public static AlertDialog Dialog;
        public static ClipData Clip;
        internal static Activity requester;
        internal static int requestCode;

        public static Activity Top => Screens.LastOrDefault(a => !a.IsFinishing);

        public static void Reset()
        {
            Started.Clear();
            Screens.Clear();
            Installed.Clear();
            Granted.Clear();
            Toasts.Clear();
            Connected = true;
            Dialog = null;
            Clip = null;
        }

        public static void ReturnResult(Result resultCode, Intent data) => requester.ReturnResult(requestCode, resultCode, data);
    }

    public static class Manifest
    {
        public static class Permission
        {
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }

        internal static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        static XElement root;

        internal static XElement Root => root ??= XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml")).Root;
    }
}

namespace Android.Runtime
{
    public class GeneratedEnumAttribute : Attribute { }

    public class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

namespace Android.OS
{
    public class Bundle { }

    public interface IParcelable { }

    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";
    }
}

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object { }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
        public const string ExtraFinishOnCompletion = "android.intent.extra.finishOnCompletion";
    }

    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// Gives a random ID for each run of the process, whereas Android keeps ANDROID_ID
            /// stable across app restarts. Any other name gives null here.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? Phone.AndroidId : null;
        }
    }
}

namespace Java.Lang
{
    public class Object
    {
        Object[] array;

        public static implicit operator Object(Object[] value) => value == null ? null : new Object { array = value };
        public static explicit operator Object[](Object value) => value?.array;
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }

        /// <summary>
        /// Nothing checks the prefix, though Java throws IllegalArgumentException for one shorter
        /// than three characters. A null directory throws here instead of falling back to the
        /// default temp folder.
        /// </summary>
        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            string path = Path.Combine(directory.AbsolutePath, prefix + Random.Shared.NextInt64() + suffix);
            System.IO.File.Create(path).Dispose();
            return new File(path);
        }
    }
}
