/*
 * The launcher screen opens the web app at its home page and finishes at once, so pressing back
 * from the web screen does not return here.
 */
using Android.App;
using Android.OS;

namespace Manager.ClassActivity
{
    [Activity(MainLauncher = true, Theme = "@style/Theme.NoTitle")]
    public class LoginActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            new Auxiliar(this).ChamarWebApp("http://app.gardavex.com.br/Home/Index");
            Finish();
        }
    }
}
