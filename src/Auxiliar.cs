/*
 * Opens the app's screens from the given activity. The web app, login and connection-error screens
 * all go through ChamarTela, which adds the "URL" extra only when a URL is given;
 * ErroConexaoActivity reads that extra back. The class also checks whether a package is installed
 * and opens this app's store page.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using ClassLibraryAndroid.ClassActivity;
using Manager.ClassActivity;
using System;

namespace Manager
{
    public class Auxiliar
    {
        Activity activity;

        public Auxiliar(Activity activity)
        {
            this.activity = activity;
        }

        public void ChamarWebApp(string url)
        {
            ChamarTela(typeof(WebloadActivity), url);
        }

        public void ChamarLogin()
        {
            ChamarTela(typeof(LoginActivity), null);
        }

        public void ChamarErrorConexao(string url)
        {
            ChamarTela(typeof(ErroConexaoActivity), url);
        }

        public bool IsAppInstalled(string package)
        {
            try
            {
                // Only NameNotFoundException means not installed; any other error propagates.
                activity.PackageManager.GetPackageInfo(package, PackageInfoFlags.Activities);
                return true;
            }
            catch (PackageManager.NameNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the activity passed in, not the stored one.
        /// </summary>
        public void AvaliarApp(Activity activity)
        {
            activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + activity.PackageName)));
        }

        private void ChamarTela(Type tela, string url)
        {
            Intent intent = new Intent(activity, tela);
            if (url != null)
            {
                intent.PutExtra("URL", url);
            }
            activity.StartActivity(intent);
        }
    }
}
