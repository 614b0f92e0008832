/*
 * Shows a dialog that can't be cancelled, saying there is no internet and naming the URL from the
 * "URL" extra. Its retry button relaunches the app through its launch intent and closes this
 * screen.
 */
using Android.App;
using Android.OS;

namespace ClassLibraryAndroid.ClassActivity
{
    [Activity]
    public class ErroConexaoActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            AlertDialog.Builder alerta = new AlertDialog.Builder(this);
            alerta.SetTitle("Sem conexão");
            alerta.SetMessage("Não há conexão com a internet. Não foi possível abrir " + Intent.GetStringExtra("URL"));
            alerta.SetCancelable(false);
            alerta.SetPositiveButton("Tentar novamente", (sender, args) =>
            {
                StartActivity(PackageManager.GetLaunchIntentForPackage(PackageName));
                Finish();
            });
            alerta.Create().Show();
        }
    }
}
