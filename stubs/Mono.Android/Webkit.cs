// Stands in for Android (Xamarin's Mono.Android): a WebView that renders nothing and reaches no network.
using Android.Content;
using Android.Graphics;
using Android.Views;
using System;
using System.Collections.Generic;

namespace Android.Webkit
{
    public enum ClientError
    {
        UnsupportedScheme = -10
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DatabaseEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
    }

    public class CookieManager : Java.Lang.Object
    {
        public static CookieManager Instance { get; } = new CookieManager();

        public void SetAcceptThirdPartyCookies(WebView webview, bool accept) { }
    }

    public abstract class PermissionRequest : Java.Lang.Object { }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;

        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }

        public virtual void OnPageFinished(WebView view, string url) { }

        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;

        public virtual void OnPermissionRequest(PermissionRequest request) { }

        public abstract class FileChooserParams : Java.Lang.Object { }
    }

    public class WebView : View
    {
        readonly List<string> history = new List<string>();
        int index = -1;
        int loads;

        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
        public WebViewClient WebViewClient { get; set; } = new WebViewClient();
        public WebChromeClient WebChromeClient { get; set; }
        public string Url => index < 0 ? null : history[index];

        public static void SetWebContentsDebuggingEnabled(bool enabled) { }

        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;
        public void SetWebChromeClient(WebChromeClient client) => WebChromeClient = client;

        public void ClearHistory()
        {
            history.RemoveRange(0, Math.Max(index, 0));
            index = Math.Min(index, 0);
        }

        public void ClearCache(bool includeDiskFiles) { }

        /// <summary>
        /// Loads synchronously here: OnPageStarted and OnPageFinished both fire before LoadUrl
        /// returns, and the URL is printed instead of fetched. Android's LoadUrl returns at once
        /// and loads asynchronously.
        /// </summary>
        public void LoadUrl(string url) => Load(url, true);
        public void StopLoading() => loads++;
        public bool CanGoBack() => index > 0;

        public void GoBack()
        {
            index--;
            Load(history[index], false);
        }

        void Load(string url, bool add)
        {
            int load = ++loads;
            WebViewClient.OnPageStarted(this, url, null);
            if (load != loads)
            {
                return;
            }
            string scheme = Android.Net.Uri.Parse(url).Scheme;
            // Only http and https load in this stub. Android's WebView also loads schemes such as
            // file, data and about.
            if (scheme != "http" && scheme != "https")
            {
                WebViewClient.OnReceivedError(this, ClientError.UnsupportedScheme, "ERR_UNKNOWN_URL_SCHEME", url);
                return;
            }
            if (add)
            {
                history.RemoveRange(index + 1, history.Count - index - 1);
                history.Add(url);
                index++;
            }
            Console.WriteLine("WebView: " + url);
            WebViewClient.OnPageFinished(this, url);
        }
    }
}
