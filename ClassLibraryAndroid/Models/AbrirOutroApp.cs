/*
 * Holds a key, a package ID and a store link for another app.
 */
namespace ClassLibraryAndroid.Models
{
    public class AbrirOutroApp
    {
        public string Package { get; set; }
        public string UrlAbrirApp { get; set; }
        public string UrlLoja { get; set; }
    }
}
