/*
 * Relays a WebView's page-load start and finish as PageLoading and PageLoaded events, calling the
 * base handlers first.
 */
namespace CalmeMex.Android
{
	using AG = global::Android.Graphics;
	using AW = global::Android.Webkit;

	public class CustomWebViewClient : AW.WebViewClient
	{
		public delegate void PageLoadingEventHandler(object sender);
		public delegate void PageLoadedEventHandler(object sender);

		public event PageLoadingEventHandler PageLoading;
		public event PageLoadedEventHandler PageLoaded;

		public override void OnPageStarted(AW.WebView view, string url, AG.Bitmap favicon)
		{
			base.OnPageStarted(view, url, favicon);
			PageLoading?.Invoke(this);
		}

		public override void OnPageFinished(AW.WebView view, string url)
		{
			base.OnPageFinished(view, url);

			// A finish callback that arrives while Progress is below 100 raises no PageLoaded
			// event.
			if (view.Progress == 100)
				PageLoaded?.Invoke(this);
		}
	}
}
