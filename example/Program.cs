// Plays the phone on the stand-in for Android: the launcher starts the app, then each line is what a person does (see README).
using Android;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Webkit;
using System;
using System.Linq;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Holds the last text Mostrar printed: either a file chooser's return value or the URIs
        /// handed to it.
        /// </summary>
        public static string Pagina;

        public static void Main()
        {
            // The phone reaches no network: the web app's host is this machine.
            Environment.SetEnvironmentVariable("http_proxy", Environment.GetEnvironmentVariable("http_proxy") ?? "http://127.0.0.1:8080");
            // Starts the launcher activity before reading input, so a screen is on top for the
            // first command.
            Ligar();
            string linha;
            while ((linha = Console.ReadLine()) != null)
            {
                Fazer(linha);
            }
        }

        public static void Ligar()
        {
            Context launcher = Application.Context;
            launcher.StartActivity(launcher.PackageManager.GetLaunchIntentForPackage(launcher.PackageName));
        }

        public static void Fazer(string linha)
        {
            // An empty line has no first word and falls through to default.
            string[] partes = linha.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // This is the newest screen that isn't finishing. If there is none, back and upload
            // throw.
            Activity tela = Phone.Top;
            WebView web = tela?.FindViewById(Manager.Resource.Id.webApp) as WebView;
            switch (partes.FirstOrDefault())
            {
                case "back":
                    tela.OnKeyDown(Keycode.Back, new KeyEvent());
                    break;
                case "upload":
                    // The printed bool is the chrome client's answer. Campo prints the URIs
                    // delivered later.
                    Mostrar("OnShowFileChooser " + web.WebChromeClient.OnShowFileChooser(web, new Campo(), null));
                    break;
                case "ok":
                    Android.Net.Uri[] uris = partes.Skip(1).Select(Android.Net.Uri.Parse).ToArray();
                    // No URIs give a null result, one URI goes in Data, and more go in ClipData,
                    // so "ok a b c" yields items a, b and c.
                    Intent resposta = uris.Length == 0 ? null : uris.Length == 1 ? new Intent().SetData(uris[0]) : new Intent { ClipData = ClipData.NewRawUri("", uris[0]) };
                    Array.ForEach(uris.Skip(1).ToArray(), uri => resposta.ClipData.AddItem(new ClipData.Item(uri)));
                    // The result goes to the activity that last called StartActivityForResult,
                    // with its request code.
                    Phone.ReturnResult(Result.Ok, resposta);
                    break;
                case "cancel":
                    Phone.ReturnResult(Result.Canceled, null);
                    break;
                case "offline":
                case "online":
                    // The whole line is compared, so only a bare "online" connects.
                    Phone.Connected = linha == "online";
                    break;
                case "install":
                    Phone.Installed.Add(partes[1]);
                    break;
                default:
                    // Any other line first presses an open dialog's button whose text matches it
                    // exactly.
                    Android.Widget.Button botao = Enum.GetValues<DialogButtonType>().Select(b => Phone.Dialog?.GetButton((int)b)).FirstOrDefault(b => b?.Text == linha);
                    if (botao != null)
                    {
                        botao.PerformClick();
                    }
                    else if (web != null && !web.WebViewClient.ShouldOverrideUrlLoading(web, linha))
                    {
                        web.LoadUrl(linha);
                    }
                    break;
            }
        }

        static void Mostrar(string texto)
        {
            Pagina = texto;
            Console.WriteLine("page: " + texto);
        }

        class Campo : Java.Lang.Object, IValueCallback
        {
            public void OnReceiveValue(Java.Lang.Object value)
            {
                // A null array means nothing was chosen, and it prints "null".
                Java.Lang.Object[] uris = (Java.Lang.Object[])value;
                Mostrar(uris == null ? "null" : string.Join(" ", uris.Select(u => u.ToString())));
            }
        }
    }
}
