// Stands in for Android (Xamarin's Mono.Android and the support library): the members that the app calls.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android.App
{
    public class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        readonly Dictionary<string, View> views = new Dictionary<string, View>();

        public Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }

        internal void Create(Intent intent)
        {
            Intent = intent;
            Phone.Screens.Add(this);
            OnCreate(null);
        }

        public virtual void SetContentView(int layoutResID)
        {
            // Only elements with an android:id become views, created by reflection from the tag
            // name. Android inflates the whole tree with its attributes.
            foreach (XElement element in XDocument.Load(Resources.File("layout", Resources.Name("Layout", layoutResID) + ".xml")).Descendants())
            {
                string id = (string)element.Attribute(Manifest.A + "id");
                if (id != null)
                {
                    Type type = typeof(View).Assembly.GetTypes().First(t => t.Name == element.Name.LocalName && t.IsSubclassOf(typeof(View)));
                    views[id.Split('/')[1]] = (View)Activator.CreateInstance(type, this);
                }
            }
        }

        public View FindViewById(int id) => views.GetValueOrDefault(Resources.Name("Id", id));

        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            Phone.requester = this;
            Phone.requestCode = requestCode;
            StartActivity(intent);
        }

        public virtual void Finish()
        {
            // Only marks the activity, which stays in Phone.Screens. Android destroys a finished
            // activity and drops it from the back stack.
            IsFinishing = true;
            Console.WriteLine("finish " + GetType().Name);
        }

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                Finish();
            }
            return keyCode == Keycode.Back;
        }

        internal void ReturnResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
    }

    public class Dialog : Java.Lang.Object
    {
        public virtual void Show() { }
    }

    public class AlertDialog : Dialog
    {
        readonly Dictionary<int, Button> buttons = new Dictionary<int, Button>();
        string text;

        public Button GetButton(int whichButton) => buttons.GetValueOrDefault(whichButton);

        public override void Show()
        {
            Phone.Dialog = this;
            Console.WriteLine("AlertDialog: " + text + string.Concat(buttons.Values.Select(b => " [" + b.Text + "]")));
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog = new AlertDialog();
            readonly Context context;

            public Builder(Context context)
            {
                this.context = context;
            }

            public Builder SetTitle(string title) => Add(title + " | ");
            public Builder SetMessage(string message) => Add(message);
            /// <summary>
            /// The flag is ignored. In Android a dialog that can't be cancelled resists the back
            /// key, while here only a button ever dismisses one.
            /// </summary>
            public Builder SetCancelable(bool cancelable) => this;
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Positive, text, handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Negative, text, handler);
            public AlertDialog Create() => dialog;

            Builder Add(string text)
            {
                dialog.text += text;
                return this;
            }

            Builder SetButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                Button button = new Button(context) { Text = text };
                button.click = () =>
                {
                    Phone.Dialog = null;
                    handler(dialog, new DialogClickEventArgs((int)which));
                };
                dialog.buttons[(int)which] = button;
                return this;
            }
        }
    }
}

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4
    }

    public enum Keycode
    {
        Back = 4
    }

    public class KeyEvent : Java.Lang.Object { }

    public class View : Java.Lang.Object
    {
        public View(Context context) { }

        public ViewStates Visibility { get; set; }
    }
}

namespace Android.Widget
{
    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
    }

    public class Button : View
    {
        internal Action click;

        public Button(Context context) : base(context) { }

        public string Text { get; set; }

        public bool PerformClick()
        {
            click();
            return true;
        }
    }

    public enum ToastLength
    {
        Short = 0
    }

    public class Toast : Java.Lang.Object
    {
        string text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show()
        {
            Phone.Toasts.Add(text);
            Console.WriteLine("Toast: " + text);
        }
    }
}

namespace Android.Support.V4.Content
{
    public class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) => Phone.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
    }

    public class FileProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            if (!Manifest.Root.Descendants("provider").Any(p => (string)p.Attribute(Manifest.A + "authorities") == authority))
            {
                throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
            }
            // Built from the authority and file name only, ignoring the provider's configured
            // paths that Android maps the file through.
            return Android.Net.Uri.Parse("content://" + authority + "/" + Path.GetFileName(file.AbsolutePath));
        }
    }
}

namespace Android.Support.V4.App
{
    public class ActivityCompat : Android.Support.V4.Content.ContextCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            HashSet<string> declared = Manifest.Root.Elements("uses-permission").Select(e => (string)e.Attribute(Manifest.A + "name")).ToHashSet();
            Console.WriteLine("requestPermissions " + string.Join(" ", permissions));
            Phone.Granted.UnionWith(permissions.Where(declared.Contains));
            // Grants every permission declared in the manifest at once and reports the result
            // before returning. Android prompts the user and calls back later.
            activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => declared.Contains(p) ? Permission.Granted : Permission.Denied).ToArray());
        }
    }
}
