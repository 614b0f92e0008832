/*
 * Hosts a WebView that loads the address passed in the launching intent's "URL" extra and routes
 * its navigation through two nested clients. MyWebapp checks URLs both when the page asks to
 * navigate and when a page starts. It hands matching ones to other apps, the dialer, maps, a PDF
 * helper or the login screen, and stops the WebView from loading them. CustomWebChromeClient
 * answers the page's file-upload requests with a camera-or-gallery dialog, storing the page's
 * callback in mUploadMessage and any photo path in the static pictureFilePath. OnActivityResult
 * reads both back to deliver URIs to the page, then clears the callback.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using ClassLibraryAndroid;
using ClassLibraryAndroid.ClassActivity;
using ClassLibraryAndroid.Dao.Conexao;
using ClassLibraryAndroid.Models;
using Java.IO;
using Java.Lang;
using System;
using System.Collections.Generic;

namespace Manager.ClassActivity
{
    /// <summary>
    /// Declaring orientation and screen-size changes means Android does not recreate the activity
    /// on rotation, so the WebView and its loaded page survive the turn.
    /// </summary>
    [Activity(Theme = "@style/Theme.NoTitle", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class WebloadActivity : Android.App.Activity
    {
        /// <summary>
        /// OnKeyDown walks this view's history for back navigation.
        /// </summary>
        WebView webApp;

        public string url;
        /// <summary>
        /// Static so the nested clients can toggle it without an activity reference; a newer
        /// instance of the activity replaces it for every client.
        /// </summary>
        static ProgressBar progressBar;

        /// <summary>
        /// Set by OnShowFileChooser and answered once by OnActivityResult, which then sets it to
        /// null.
        /// </summary>
        public IValueCallback mUploadMessage;
        /// <summary>
        /// Shared by the camera and gallery launches; OnActivityResult only processes results
        /// carrying this code.
        /// </summary>
        static int FILECHOOSER_RESULTCODE = 1;
        /// <summary>
        /// Absolute path of the last temp photo from getPictureFile; OnActivityResult turns it back
        /// into a file URI when the camera returns no URI of its own.
        /// </summary>
        static string pictureFilePath;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // The layout must define both webApp and progressBar1, since the clients use the
                // progress bar unconditionally.
                SetContentView(Resource.Layout.Weblink);
                webApp = (WebView)FindViewById(Resource.Id.webApp);
                progressBar = (ProgressBar)FindViewById(Resource.Id.progressBar1);

                // Scripts, Web SQL and DOM storage are enabled so the web app's client-side state
                // works inside the view.
                webApp.Settings.JavaScriptEnabled = true;
                webApp.Settings.DatabaseEnabled = true;
                webApp.Settings.DomStorageEnabled = true;

                // Passing true also removes disk-cached files, and clearing history before the
                // first load makes the back key leave the activity from the first page.
                webApp.ClearCache(true);
                webApp.ClearHistory();

                webApp.Settings.JavaScriptCanOpenWindowsAutomatically = true;

                Android.Webkit.CookieManager cookieManager = Android.Webkit.CookieManager.Instance;
                cookieManager.SetAcceptThirdPartyCookies(webApp, true);

                webApp.SetWebViewClient(new WebViewClient());
                // Only the last client set receives callbacks, so MyWebapp is the one that handles
                // navigation.
                webApp.SetWebViewClient(new MyWebapp(this));
                webApp.SetWebChromeClient(new CustomWebChromeClient(this));

                // Remote debugging of page contents is switched on only in debuggable builds.
                if ((ApplicationInfo.Flags & ApplicationInfoFlags.Debuggable) != 0)
                {
                    WebView.SetWebContentsDebuggingEnabled(true);
                }

                // Without the extra, the placeholder text is passed to LoadUrl unchanged.
                url = Intent.GetStringExtra("URL") ?? "Data not available";

                webApp.LoadUrl(url);
            }
            catch (Resources.NotFoundException e)
            {
                // Only missing-resource errors are logged here, and they are rethrown so the
                // activity still fails to start.
                System.Console.WriteLine(e);
                throw;
            }
        }

        public class CustomWebChromeClient : WebChromeClient
        {
            AlertDialog.Builder alerta;
            Android.App.Dialog caixaAlerta;
            WebloadActivity WebViewActivity;

            public CustomWebChromeClient(WebloadActivity activity)
            {
                WebViewActivity = activity;
            }

            /// <summary>
            /// Returning true tells the WebView that filePathCallback will be answered later, from
            /// OnActivityResult. Returning false declines the chooser for this request.
            /// </summary>
            public override bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, WebChromeClient.FileChooserParams fileChooserParams)
            {


                // The result is compared through its enum name, so only the Denied value triggers
                // the request and the refusal.
                Android.Content.PM.Permission permission = ContextCompat.CheckSelfPermission(WebViewActivity, Android.Manifest.Permission.WriteExternalStorage);

                if (permission.ToString() == "Denied")
                {
                    // Request code 0 arrives in OnRequestPermissionsResult with a single
                    // permission entry, so no PDF is opened from there for this request.
                    ActivityCompat.RequestPermissions(WebViewActivity, new string[] { Android.Manifest.Permission.WriteExternalStorage }, 0);
                }

                if (permission.ToString() == "Denied")
                {
                    // The local value is not re-read after the request, so a denied check declines
                    // this upload; the user must retry after granting.
                    return false;
                }

                // Stored before the dialog so whichever button is chosen, OnActivityResult can
                // answer the same callback.
                WebViewActivity.mUploadMessage = filePathCallback;


                alerta = new AlertDialog.Builder(WebViewActivity);
                alerta.SetTitle("Enviar Imagem");
                alerta.SetMessage("Deseja enviar imagem da galeria ou tirar uma foto?");

                // The camera path creates an empty temp file first and asks the camera to write
                // the photo into it through a content URI.
                alerta.SetPositiveButton("Camera", (senderAlert, args) =>
                {
                    Intent takePictureIntent = new Intent(MediaStore.ActionImageCapture);
                    takePictureIntent.PutExtra(MediaStore.ExtraFinishOnCompletion, true);

                    Java.IO.File photoFile = null;
                    try
                    {
                        photoFile = getPictureFile();
                    }
                    catch (System.Exception ex)
                    {
                        // Without a file the camera is never started, so no result reaches
                        // OnActivityResult for this choice.
                        Toast.MakeText(WebViewActivity, "A foto não pode ser criada, tente novamente!", ToastLength.Short).Show();
                        return;
                    }
                    // Continue only if the file was successfully created
                    if (photoFile != null)
                    {
                        // The authority must match a FileProvider declared for the app, otherwise
                        // GetUriForFile throws instead of returning a URI.
                        Android.Net.Uri _uri = FileProvider.GetUriForFile(WebViewActivity, "br.com.elberio.manager.fileprovider", photoFile);
                        takePictureIntent.PutExtra(MediaStore.ExtraOutput, _uri);


                        // Camera apps given ExtraOutput commonly return no intent data, which is
                        // why OnActivityResult falls back to pictureFilePath.
                        WebViewActivity.StartActivityForResult(takePictureIntent, FILECHOOSER_RESULTCODE);
                    }
                });

                // Any file type may be picked, and several at once; multiple picks come back in
                // ClipData rather than Data.
                alerta.SetNegativeButton("Galeria", (senderAlert, args) =>
                {
                    Intent intent = new Intent("android.intent.action.GET_CONTENT");
                    intent.PutExtra("android.intent.extra.ALLOW_MULTIPLE", true);
                    intent.AddCategory("android.intent.category.OPENABLE");
                    intent.SetType("*/*");

                    WebViewActivity.StartActivityForResult(Intent.CreateChooser(intent, "File Chooser"), FILECHOOSER_RESULTCODE);
                });

                // Not cancelable, so back or an outside tap cannot dismiss it; one of the two
                // buttons must be pressed.
                alerta.SetCancelable(false);
                caixaAlerta = alerta.Create();
                caixaAlerta.Show();

                return true;
            }

            private static string GetTimestamp(DateTime value)
            {
                // Fourteen digits, from four-digit year down to seconds, used only as part of the
                // photo file name prefix.
                return value.ToString("yyyyMMddHHmmss");
            }

            private Java.IO.File getPictureFile()
            {
                string timestamp = GetTimestamp(DateTime.Now);
                string imageFileName = "IMG_" + timestamp;
                Java.IO.File storageDir = WebViewActivity.GetExternalFilesDir(
                       Android.OS.Environment.DirectoryPictures);
                // CreateTempFile inserts generated characters between prefix and suffix, so two
                // photos taken in the same second still get distinct files in the app's external
                // Pictures folder.
                Java.IO.File pictureFile = Java.IO.File.CreateTempFile(imageFileName, ".jpg", storageDir);
                pictureFilePath = pictureFile.AbsolutePath;
                return pictureFile;
            }

            /// <summary>
            /// Only forwards the page's permission request to the base class; nothing is granted
            /// here.
            /// </summary>
            public override void OnPermissionRequest(Android.Webkit.PermissionRequest request)
            {
                base.OnPermissionRequest(request);
            }
        }

        /// <summary>
        /// Every navigation is screened by ValidacaoShouldAndStart, whether it arrives as a link
        /// click or only as a page start.
        /// </summary>
        public class MyWebapp : WebViewClient
        {
            public Activity contextWebLoadActivity;
            /// <summary>
            /// urlInicial holds the first URL screened, with primeiraVez as its set-once flag;
            /// urlValidada marks a URL already screened on override so the page start does not
            /// screen it again.
            /// </summary>
            private string urlInicial;
            private int primeiraVez;
            private string urlValidada;
            Auxiliar aux;
            AuxiliarLib auxLib;


            public MyWebapp(Activity contextWebLoadActivity)
            {
                this.contextWebLoadActivity = contextWebLoadActivity;
            }


            /// <summary>
            /// Returning true means the app handled the URL and the WebView does not load it.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                urlValidada = url;
                return ValidacaoShouldAndStart(view, url, null);
            }

            public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
            {
                // Loads that never passed through the override, such as the first LoadUrl from
                // OnCreate, are screened here. The return value is ignored, so the page keeps
                // loading unless a branch stopped it.
                if (url != urlValidada)
                {
                    ValidacaoShouldAndStart(view, url, favicon);
                }
                // Cleared after every start so each later navigation is compared fresh.
                urlValidada = null;
            }


            public override void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);
                progressBar.Visibility = ViewStates.Invisible;
            }

            /// <summary>
            /// Any load error stops the view, shows the connection-error screen for the failing
            /// address and closes this activity.
            /// </summary>
            public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
            {
                if (aux == null)
                {
                    aux = new Auxiliar(contextWebLoadActivity);
                }

                view.StopLoading();
                progressBar.Visibility = ViewStates.Invisible;
                aux.ChamarErrorConexao(failingUrl);
                contextWebLoadActivity.Finish();
            }

            /// <summary>
            /// Checks run in this order and the first branch that returns ends screening; true
            /// means handled outside the WebView, false lets it load. Favicon is null when called
            /// from the override and is only forwarded to base.OnPageStarted.
            /// </summary>
            public bool ValidacaoShouldAndStart(WebView view, string url, Android.Graphics.Bitmap favicon)
            {
                ConstantesGlobal globalClass = new ConstantesGlobal();

                progressBar.Visibility = ViewStates.Visible;

                if (aux == null)
                {
                    aux = new Auxiliar(contextWebLoadActivity);
                }

                if (auxLib == null)
                {
                    auxLib = new AuxiliarLib(contextWebLoadActivity);
                }

                // Store links and the live-link marker are opened by whichever app handles
                // ACTION_VIEW for them.
                if (url.Contains("https://play.google.com/store/apps/") || url.Contains("ASSEMBLEIALINKLIVE"))
                {
                    contextWebLoadActivity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
                    progressBar.Visibility = ViewStates.Invisible;
                    view.StopLoading();
                    return true;
                }

                if (url.Contains("ManagerAssembleiaRetorno?Token"))
                {
                    if (aux.IsAppInstalled("br.com.quametor.manager"))
                    {
                        // Only the text between the first and second '=' is used; for
                        // "...Retorno?Token=abc" partes[1] is "abc", and a token containing '='
                        // would be cut at that point.
                        string[] partes = url.Split('=');

                        Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("managerassembleias://logintoken/" + partes[1]));
                        intent.AddFlags(ActivityFlags.ClearTask);
                        contextWebLoadActivity.StartActivity(intent);
                        progressBar.Visibility = ViewStates.Invisible;
                    }
                    else
                    {
                        // When the target package is missing, its store page opens instead; either
                        // way the WebView does not load the token URL.
                        contextWebLoadActivity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=br.com.quametor.manager")));

                        progressBar.Visibility = ViewStates.Invisible;
                    }
                    return true;
                }

                // The custom scheme is passed on only if the package is installed; otherwise the
                // store page for that package opens.
                if (url.StartsWith("zoomus://"))
                {
                    if (aux.IsAppInstalled("us.zoom.videomeetings"))
                    {
                        Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                        contextWebLoadActivity.StartActivity(intent);
                        progressBar.Visibility = ViewStates.Invisible;
                        view.StopLoading();
                        return true;
                    }
                    else
                    {
                        contextWebLoadActivity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=us.zoom.videomeetings&hl=pt_BR")));
                        progressBar.Visibility = ViewStates.Invisible;
                        view.StopLoading();
                        return true;
                    }
                }

                // Only this exact address is sent out through ACTION_VIEW; any variation falls
                // through to later checks.
                if (url.Equals("https://api.whatsapp.com/send?phone=5511900000000&text=Ol%C3%A1%2C%20gostaria%20de%20informa%C3%A7%C3%B5es%20sobre%20produtos%20e%20servi%C3%A7os%20de%20Conveni%C3%AAncias"))
                {
                    contextWebLoadActivity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://api.whatsapp.com/send?phone=5511900000000&text=Ol%C3%A1%2C%20gostaria%20de%20informa%C3%A7%C3%B5es%20sobre%20produtos%20e%20servi%C3%A7os%20de%20Conveni%C3%AAncias")));
                    progressBar.Visibility = ViewStates.Invisible;
                    view.StopLoading();
                    return true;
                }

                // Shows progress for login and index pages unless the activity is already closing.
                if (url.Contains("Autentica") || url.Contains("Index"))
                {
                    if (!contextWebLoadActivity.IsFinishing)
                    {
                        progressBar.Visibility = ViewStates.Visible;
                    }
                }

                // This block redirects the two root addresses without returning; the identical
                // check further down loads the same target again and returns true.
                if (url.Equals("http://app.gardavex.com.br/") || url.Equals("http://m.gardavex.net.br/"))
                {
                    view.StopLoading();
                    progressBar.Visibility = ViewStates.Invisible;
                    view.LoadUrl("http://app.gardavex.com.br/Home/Index");
                }

                // Opens the rating prompt but returns false, so the page itself still loads.
                if (url.Contains("https://www.obmeza.com.br/Reservas/MinhasReservas#avaliar") || url.Contains("https://www.obmeza.com.br/Reservas/index2#avaliar"))
                {
                    aux.AvaliarApp(contextWebLoadActivity);


                    return false;
                }

                // Any URL containing "tel:" anywhere goes to the dialer helper.
                if (url.Contains("tel:"))
                {
                    view.StopLoading();
                    progressBar.Visibility = ViewStates.Invisible;
                    auxLib.ChamarTelefone(url);
                    return true;
                }

                // Runs before the logout branch in the same call, so urlInicial is always set when
                // that branch reads it.
                if (primeiraVez == 0)
                {
                    urlInicial = url;
                    primeiraVez = 1;
                }

                if (url.Equals("http://app.gardavex.com.br/") || url.Equals("http://m.gardavex.net.br/"))
                {
                    view.StopLoading();
                    view.LoadUrl("http://app.gardavex.com.br/Home/Index");
                    return true;
                }

                // With no connection the error screen opens and this activity finishes instead of
                // loading.
                var conexao = auxLib.ValidarConexao();
                if (conexao == false)
                {
                    view.StopLoading();
                    aux.ChamarErrorConexao(url);
                    contextWebLoadActivity.Finish();
                    return true;
                }

                if (url.Contains("Autentica") || url.Contains("Index"))
                {
                    if (!contextWebLoadActivity.IsFinishing)
                    {
                        progressBar.Visibility = ViewStates.Visible;
                    }
                }

                // The Home address with a trailing slash opens a new web screen on Home/Index and
                // closes this one.
                if (url.Equals("http://app.gardavex.com.br/Home/"))
                {
                    view.StopLoading();
                    aux.ChamarWebApp("http://app.gardavex.com.br/Home/Index");
                    contextWebLoadActivity.Finish();
                }
                else
                {
                    if (url.Contains("publica"))
                    {
                        progressBar.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        if (url.Contains("Sair"))
                        {
                            // Sessions that began on a public URL skip the cleanup. Otherwise the
                            // auto-login database is recreated under a resource-suffixed name,
                            // InativarNIU is started, and all stored rows are deleted.
                            if (!urlInicial.Contains("publica"))
                            {
                                Database database = new Database();
                                database.CriarDatabase("Autologin" + contextWebLoadActivity.GetString(Resource.String.teste_banco));
                                MainLib mainLib = new MainLib(contextWebLoadActivity, contextWebLoadActivity);
                                // The returned task is not awaited, so DeletarTodos runs without
                                // waiting for it.
                                var task = mainLib.InativarNIU(contextWebLoadActivity.GetString(Resource.String.teste_banco));
                                database.DeletarTodos();
                            }
                            view.StopLoading();
                            progressBar.Visibility = ViewStates.Invisible;
                            aux.ChamarLogin();
                            contextWebLoadActivity.Finish();

                            return true;
                        }
                        else
                        {
                            if (url.Contains("chamarapp"))
                            {
                                // Each configured app whose Package appears in the URL is launched
                                // by its UrlAbrirApp package, or its UrlLoja store page if no
                                // launch intent exists; several matches launch several apps.
                                List<AbrirOutroApp> abrirOutroApp = globalClass.RetornarApps();
                                foreach (var item in abrirOutroApp)
                                {
                                    if (url.Contains(item.Package))
                                    {
                                        view.StopLoading();
                                        Intent intencao = contextWebLoadActivity.PackageManager.GetLaunchIntentForPackage(item.UrlAbrirApp);
                                        if (intencao != null)
                                        {
                                            contextWebLoadActivity.StartActivity(intencao);
                                        }
                                        else
                                        {
                                            contextWebLoadActivity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(item.UrlLoja)));
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (url.Contains("latitude"))
                                {
                                    progressBar.Visibility = ViewStates.Invisible;
                                    view.StopLoading();
                                    auxLib.ChamarMaps(url);
                                }
                                else
                                {
                                    // The URL is appended to the permission array so
                                    // OnRequestPermissionsResult can find it at index 1. ChamarPDF
                                    // is still called at once, whatever the permission state.
                                    if (url.Contains("dl=1"))
                                    {
                                        Android.Content.PM.Permission permission = ContextCompat.CheckSelfPermission(contextWebLoadActivity, Android.Manifest.Permission.WriteExternalStorage);

                                        if (permission.ToString() == "Denied")
                                        {
                                            ActivityCompat.RequestPermissions(contextWebLoadActivity, new string[] { Android.Manifest.Permission.WriteExternalStorage, url }, 0);
                                        }

                                        System.Console.WriteLine("indo para pagina pdf " + url);
                                        auxLib.ChamarPDF(url);

                                        return true;
                                    }
                                    else
                                    {
                                        if (url.Contains("copy="))
                                        {
                                            // Boleto-copy links are stopped and handed to the
                                            // clipboard helper, and the method then returns false.
                                            view.StopLoading();
                                            auxLib.CopiarBoletoUrl(url);
                                        }
                                        else
                                        {
                                            // Known in-app pages continue loading; every other URL
                                            // goes to abrirNavegadorExterno, and a true result
                                            // means it was opened outside and the load is stopped.
                                            if (url.Contains("RedirectVinculo") || url.Contains("Autentica") || url.Contains("Index") || url.Contains("PainelAcessoAdm") || url.Contains("PainelAdm") || url.Equals("http://app.gardavex.com.br/") || url.Equals("http://m.gardavex.net.br/"))
                                            {
                                                base.OnPageStarted(view, url,favicon);
                                            }
                                            else
                                            {
                                                if (auxLib.abrirNavegadorExterno(url))
                                                {
                                                    progressBar.Visibility = ViewStates.Invisible;
                                                    view.StopLoading();
                                                    return true;
                                                }
                                            }

                                        }
                                    }
                                }

                            }
                        }
                    }
                }


                // Reaching here lets the WebView load the URL itself.
                return false;
            }
        }


        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            Auxiliar auxiliar = new Auxiliar(this);
            AuxiliarLib auxiliarLib = new AuxiliarLib(this);
            Android.Content.PM.Permission permission = ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.WriteExternalStorage);

            // Check if the only required permission has been granted
            switch (requestCode)
            {
                case 0:
                    // Only the download branch supplies a second entry, so a grant for the upload
                    // request opens nothing; for a download, permissions[1] is the URL to reopen.
                    if (grantResults.Length > 0 && grantResults[0] == Permission.Granted && permissions.Length > 1)
                    {
                        auxiliarLib.ChamarPDF(permissions[1]);
                    }
                    break;
                default:

                    base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                    break;
            }
        }

        /// <summary>
        /// Turns the picker or camera result into the URI array the page's upload callback expects.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Check which request we're responding to
            Java.IO.File photoFile = null;
            // Rebuilt from the static path so a camera result can be delivered even without intent
            // data.
            if (pictureFilePath != null)
            {
                photoFile = new Java.IO.File(pictureFilePath);
            }

            if (resultCode == Result.Canceled)
            {
                // Answering with null on cancel completes the page's pending chooser, whichever
                // request produced the result.
                mUploadMessage?.OnReceiveValue(null);
                photoFile = null;
                return;
            }

            if (requestCode == FILECHOOSER_RESULTCODE)
            {
                try
                {
                    Android.Net.Uri[] results = null;


                    if (null == mUploadMessage)
                    {
                        mUploadMessage?.OnReceiveValue(null);
                        return;
                    }

                    if ((null == data) && (photoFile != null))
                    {
                        results = new Android.Net.Uri[] { Android.Net.Uri.FromFile(photoFile) };
                        mUploadMessage.OnReceiveValue(results);
                        photoFile = null;
                        return;
                    }
                    else if (null != data?.ClipData)
                    {
                        // Multi-select: one result slot per ClipData item, filled in item order.
                        int itemCount = data.ClipData.ItemCount;
                        results = new Android.Net.Uri[itemCount];

                        for (int i = 0; i < itemCount; i++)
                        {
                            Android.Net.Uri uri = data.ClipData.GetItemAt(i).Uri;
                            results[i] = uri;
                        }
                    }
                    else if ((null == data?.Data) && (photoFile != null))
                    {
                        // An intent without Data but with a stored photo path is also treated as a
                        // camera result.
                        results = new Android.Net.Uri[] { Android.Net.Uri.FromFile(photoFile) };
                        mUploadMessage.OnReceiveValue(results);
                        return;
                    }
                    else
                    {
                        if (null == data)
                        {
                            results = null;
                        }
                        else
                        {
                            if (resultCode == Result.Ok)
                            {
                                // Single pick: the returned Data URI is delivered only when the
                                // result is Ok; otherwise the page receives null.
                                results = new Android.Net.Uri[] { data.Data };
                            }
                            else { results = null; }
                        }
                    }
                    mUploadMessage.OnReceiveValue(results);


                }
                catch (System.Exception ex)
                {
                    // Errors are only logged; the callback is still cleared below.
                    System.Console.WriteLine("Eror OnActivityResult: " + ex.Message);
                }

                // Cleared so a later result is not delivered to an already-answered callback.
                mUploadMessage = null;
            }
        }


        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Back moves through the page history while there is one; only then does the default
            // handling close the activity.
            if (keyCode == Keycode.Back && webApp.CanGoBack())
            {
                webApp.GoBack();
                return true;
            }

            return base.OnKeyDown(keyCode, e);
        }
    }
}
