/*
 * Builds a new list on each call with two entries, each pairing a short key with an app's package
 * ID and its Play Store page. Callers can change the list without affecting later calls.
 */
using ClassLibraryAndroid.Models;
using System.Collections.Generic;

namespace Manager
{
    public class ConstantesGlobal
    {
        public List<AbrirOutroApp> RetornarApps()
        {
            return new List<AbrirOutroApp>
            {
                new AbrirOutroApp { Package = "assembleia", UrlAbrirApp = "br.com.quametor.manager", UrlLoja = "https://play.google.com/store/apps/details?id=br.com.quametor.manager" },
                new AbrirOutroApp { Package = "zoom", UrlAbrirApp = "us.zoom.videomeetings", UrlLoja = "https://play.google.com/store/apps/details?id=us.zoom.videomeetings&hl=pt_BR" }
            };
        }
    }
}
