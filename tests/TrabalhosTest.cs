/*
 * Drives the app's screens end to end through the static Phone harness. Each test starts from a
 * reset Phone, opens the app with Ligar or an explicit intent, and feeds steps to Fazer, either
 * URLs or words such as "back", "offline" or "upload". It then checks the WebView's Url, the
 * intents collected in Phone.Started, which screens are finishing, granted permissions, clipboard,
 * toasts and the Pagina value. The stub WebView loads synchronously, so each assertion can follow
 * its step directly.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Webkit;
using ClassLibraryAndroid.ClassActivity;
using Manager.ClassActivity;
using Microsoft.Data.Sqlite;
using System;
using System.IO;
using System.Linq;
using Xunit;
using static Example.Program;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Manager.Tests
{
    public class TrabalhosTest
    {
        const string Site = "http://app.gardavex.com.br/";
        const string Home = Site + "Home/Index";
        const string Loja = "https://play.google.com/store/apps/details?id=";
        const string Zap = "https://api.whatsapp.com/send?phone=5511900000000&text=Ol%C3%A1%2C%20gostaria%20de%20informa%C3%A7%C3%B5es%20sobre%20produtos%20e%20servi%C3%A7os%20de%20Conveni%C3%AAncias";

        public TrabalhosTest()
        {
            // xUnit builds a new instance of the class for every test, so this resets the shared
            // static Phone before each one; that shared state is also why parallel runs are
            // disabled above.
            Phone.Reset();
        }

        /// <summary>
        /// Looks up the WebView on whichever activity is on top at the moment it is read, so read
        /// it only after the steps that should leave a web screen showing.
        /// </summary>
        static WebView Web => (WebView)Phone.Top.FindViewById(Resource.Id.webApp);
        /// <summary>
        /// Text of the most recent started intent; Last throws if nothing has been started yet.
        /// </summary>
        static string Ultima => Phone.Started.Last().ToString();

        static void Passos(params string[] linhas) => Array.ForEach(linhas, Fazer);

        [Fact]
        public void LauncherAbreOWebAppNaHome()
        {
            Ligar();
            Assert.Equal(Home, Web.Url);
            Assert.Equal(ViewStates.Invisible, Phone.Top.FindViewById(Resource.Id.progressBar1).Visibility);
        }

        [Fact]
        public void VoltarVaiAPaginaAnteriorDepoisSaiDaTela()
        {
            Ligar();
            // Captured before navigating because Phone.Top can point at another activity once this
            // screen finishes.
            Activity tela = Phone.Top;
            Fazer(Site + "Conta");
            Fazer("back");
            Assert.Equal(Home, Web.Url);
            // No history is left after returning to Home, so this back press finishes the screen
            // itself.
            Fazer("back");
            Assert.True(tela.IsFinishing);
        }

        [Theory]
        [InlineData("dat=" + Loja + "x", Loja + "x")]
        [InlineData("dat=managerassembleias://logintoken/abc", "install br.com.quametor.manager", Site + "ManagerAssembleiaRetorno?Token=abc")]
        [InlineData(Loja + "br.com.quametor.manager", Site + "ManagerAssembleiaRetorno?Token=abc")]
        [InlineData("dat=zoomus://j/1", "install us.zoom.videomeetings", "zoomus://j/1")]
        [InlineData(Loja + "us.zoom.videomeetings&hl=pt_BR", "zoomus://j/1")]
        [InlineData("dat=" + Zap, Zap)]
        [InlineData("MAIN pkg=br.com.quametor.manager", "install br.com.quametor.manager", Site + "chamarapp/assembleia")]
        [InlineData(Loja + "us.zoom.videomeetings&hl=pt_BR", Site + "chamarapp/zoom")]
        [InlineData("VIEW dat=mailto:a@b.com", "mailto:a@b.com")]
        public void LinksParaOutrosAppsSaemDoWebApp(string aberto, params string[] linhas)
        {
            Ligar();
            Passos(linhas);
            // Assert.Single fails both when no intent matches and when the same link is opened
            // twice.
            Assert.Single(Phone.Started, i => i.ToString().Contains(aberto));
        }

        [Fact]
        public void TelefoneMapaDocumentoECopiaUsamOTelefone()
        {
            Ligar();
            Fazer("tel:11999990000");
            Assert.Contains("DIAL dat=tel:11999990000", Ultima);
            // The coordinates are repeated in the q parameter of the geo intent: latitude -23.5
            // and longitude -46.6 give geo:-23.5,-46.6?q=-23.5,-46.6.
            Fazer(Site + "Mapa?latitude=-23.5&longitude=-46.6");
            Assert.Contains("dat=geo:-23.5,-46.6?q=-23.5,-46.6", Ultima);
            Fazer(Site + "boleto.pdf?dl=1");
            Assert.Contains(Manifest.Permission.WriteExternalStorage, Phone.Granted);
            Assert.Contains("VIEW dat=" + Site + "boleto.pdf?dl=1", Ultima);
            // The copy value is URL-decoded before reaching the clipboard: %20 becomes a space,
            // giving "34191.79001 01043", with a single toast shown.
            Fazer(Site + "Boleto?copy=34191.79001%2001043");
            Assert.Equal("34191.79001 01043", Phone.Clip.GetItemAt(0).Text);
            Assert.Single(Phone.Toasts, "Código copiado!");
        }

        [Fact]
        public void EnderecosDoSiteLevamAHome()
        {
            Ligar();
            Activity tela = Phone.Top;
            // An address on another host leads back to Home in the same WebView.
            Passos(Site + "Conta", "http://m.gardavex.net.br/");
            Assert.Equal(Home, Web.Url);
            // Home/ finishes the current screen, yet the WebView now on top shows Home.
            Fazer(Site + "Home/");
            Assert.True(tela.IsFinishing);
            Assert.Equal(Home, Web.Url);
        }

        [Fact]
        public void AvaliarAbreALojaDesteApp()
        {
            Ligar();
            Fazer("https://www.obmeza.com.br/Reservas/MinhasReservas#avaliar");
            Assert.Contains("dat=market://details?id=br.com.elberio.manager", Ultima);
        }

        [Theory]
        [InlineData(Home, 0)]
        [InlineData(Site + "publica/Evento", 1)]
        public void SairEsvaziaOAutologinEVoltaAoLogin(string primeira, long linhas)
        {
            // .NET on Unix resolves SpecialFolder.Personal from HOME, so the database file below
            // lands in a fresh temporary folder.
            Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory().FullName);
            // HTTP requests that honour http_proxy go to port 9 on this machine rather than the
            // network.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
            using SqliteConnection banco = new SqliteConnection("Data Source=" + Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "AutologinManager"));
            banco.Open();
            // One login row is seeded. Sair must empty it when the screen started at Home (0
            // rows), but leaves it when the screen started at publica/Evento (1 row).
            new SqliteCommand("CREATE TABLE Login (Niu TEXT); INSERT INTO Login VALUES ('a')", banco).ExecuteNonQuery();
            // Starts WebloadActivity directly with a URL extra instead of Ligar, so the first page
            // varies per row.
            Application.Context.StartActivity(new Intent(Application.Context, typeof(WebloadActivity)).PutExtra("URL", primeira));
            Activity tela = Phone.Top;

            Fazer(Site + "Sair");

            Assert.Equal(linhas, (long)new SqliteCommand("SELECT COUNT(*) FROM Login", banco).ExecuteScalar());
            Assert.True(tela.IsFinishing);
            // All started intents are joined into one string, so the LoginActivity component may
            // appear in any of them.
            Assert.Contains("cmp=" + typeof(LoginActivity).FullName, string.Concat(Phone.Started));
        }

        [Fact]
        public void SemConexaoMostraOErroETentaDeNovo()
        {
            Ligar();
            Activity tela = Phone.Top;
            // While offline, the failed address travels to ErroConexaoActivity in its URL extra.
            Passos("offline", Site + "Conta");
            Assert.True(tela.IsFinishing);
            Assert.IsType<ErroConexaoActivity>(Phone.Top);
            Assert.Equal(Site + "Conta", Phone.Top.Intent.GetStringExtra("URL"));

            Passos("online", "Tentar novamente");
            tela = Phone.Top;
            // This address has no scheme, so the stub WebView reports it as an unsupported scheme.
            // That also leads to the error screen, carrying the address unchanged.
            Fazer("app.gardavex.com.br/Conta");
            Assert.True(tela.IsFinishing);
            Assert.Equal("app.gardavex.com.br/Conta", Phone.Top.Intent.GetStringExtra("URL"));
            // Retrying after that error ends on Home, not on the schemeless address, with exactly
            // one unfinished screen left.
            Fazer("Tentar novamente");
            Assert.Equal(Home, Web.Url);
            Assert.Single(Phone.Screens, a => !a.IsFinishing);
        }

        [Fact]
        public void UploadPedePermissaoEEntregaOsArquivosAPagina()
        {
            Ligar();
            Fazer("upload");
            // Before any choice is made, the Pagina value is the text "OnShowFileChooser False".
            Assert.Equal("OnShowFileChooser False", Pagina);
            Passos("upload", "Galeria", "ok content://media/1");
            Assert.Equal("content://media/1", Pagina);
            // Several chosen items reach Pagina joined by single spaces.
            Passos("upload", "Galeria", "ok content://media/1 content://media/2");
            Assert.Equal("content://media/1 content://media/2", Pagina);
            Passos("upload", "Camera");
            Assert.Contains("IMAGE_CAPTURE", Ultima);
            Fazer("ok");
            // After the camera step, Pagina holds a file URI whose local file must exist.
            Assert.True(File.Exists(new Uri(Pagina).LocalPath));
            // Cancelling delivers the text "null".
            Passos("upload", "Galeria", "cancel");
            Assert.Equal("null", Pagina);
        }
    }
}
