[assembly: global::Android.Runtime.ResourceDesignerAttribute("Manager.Resource", IsApplication=true)]

namespace Manager
{
    public partial class Resource
    {
        public partial class Id
        {
            public const int progressBar1 = 2131230720;
            public const int webApp = 2131230721;
        }

        public partial class Layout
        {
            public const int Weblink = 2130903040;
        }

        public partial class String
        {
            public const int teste_banco = 2131034112;
        }
    }
}
