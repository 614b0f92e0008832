/*
 * Turns links into Android actions: dialling, showing a map point, opening a document or a non-web
 * scheme in another app, and copying a code to the clipboard. The link methods each cut out the
 * part they need and pass an action and URI to Abrir, which starts an activity from the stored
 * context.
 */
using Android.Content;
using Android.Net;
using Android.Widget;
using System.Net;
using System.Text.RegularExpressions;

namespace ClassLibraryAndroid
{
    public class AuxiliarLib
    {
        Context context;

        public AuxiliarLib(Context context)
        {
            this.context = context;
        }

        public void ChamarTelefone(string url)
        {
            // Dials from the first "tel:" onward. A link without it makes IndexOf give -1, and
            // Substring then throws.
            Abrir(Intent.ActionDial, url.Substring(url.IndexOf("tel:")));
        }

        public bool ValidarConexao()
        {
            ConnectivityManager connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
            NetworkInfo rede = connectivityManager.ActiveNetworkInfo;
            return rede != null && rede.IsConnected;
        }

        public void ChamarMaps(string url)
        {
            // For example, ?latitude=-23.5&longitude=-46.6 gives geo:-23.5,-46.6?q=-23.5,-46.6. A
            // missing value becomes empty.
            string ponto = ValorDoLink(url, "latitude") + "," + ValorDoLink(url, "longitude");
            Abrir(Intent.ActionView, "geo:" + ponto + "?q=" + ponto);
        }

        public void ChamarPDF(string url)
        {
            Abrir(Intent.ActionView, url);
        }

        public void CopiarBoletoUrl(string url)
        {
            // Decodes everything after the first "copy=", so copy=12%2034 copies "12 34".
            string codigo = WebUtility.UrlDecode(url.Substring(url.IndexOf("copy=") + "copy=".Length));
            ClipboardManager clipboard = (ClipboardManager)context.GetSystemService(Context.ClipboardService);
            clipboard.PrimaryClip = ClipData.NewPlainText("boleto", codigo);
            Toast.MakeText(context, "Código copiado!", ToastLength.Short).Show();
        }

        public bool abrirNavegadorExterno(string url)
        {
            // An http or https link, or one with no scheme, returns false and leaves the link to
            // the caller.
            string esquema = Uri.Parse(url).Scheme?.ToLowerInvariant();
            if (esquema == null || esquema == "http" || esquema == "https")
            {
                return false;
            }
            Abrir(Intent.ActionView, url);
            return true;
        }

        private void Abrir(string acao, string url)
        {
            context.StartActivity(new Intent(acao, Uri.Parse(url)));
        }

        private static string ValorDoLink(string url, string nome)
        {
            // A value stops at the next & or #.
            return WebUtility.UrlDecode(Regex.Match(url, "[?&]" + nome + "=([^&#]*)").Groups[1].Value);
        }
    }
}
