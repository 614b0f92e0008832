/*
 * Posts the device's Android ID and a given database name as a form to a fixed endpoint, and
 * returns the pending response for the caller to await.
 */
using Android.App;
using Android.Content;
using Android.Provider;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace ClassLibraryAndroid
{
    public class MainLib
    {
        /// <summary>
        /// Every instance shares this client, so connections are reused across requests.
        /// </summary>
        static readonly HttpClient cliente = new HttpClient();
        Context context;

        public MainLib(Context context, Activity activity)
        {
            this.context = context;
        }

        public Task<HttpResponseMessage> InativarNIU(string banco)
        {
            string niu = Settings.Secure.GetString(context.ContentResolver, Settings.Secure.AndroidId);
            FormUrlEncodedContent campos = new FormUrlEncodedContent(new Dictionary<string, string> { { "banco", banco }, { "niu", niu } });
            return cliente.PostAsync("http://app.gardavex.com.br/Home/InativarNIU", campos);
        }
    }
}
