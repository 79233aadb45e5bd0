// Stand-in for Xamarin.Android's Android.Webkit (Mono.Android): the WebViewClient callbacks 016's CustomWebViewClient
// overrides, and WebView's load progress (virtual, as in Xamarin; nothing loads here, so it stays 0).
using Android.Graphics;

namespace Android.Webkit
{
    public class WebView
    {
        public virtual int Progress { get; }
    }

    public class WebViewClient
    {
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }
    }
}
