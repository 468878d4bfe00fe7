namespace IxdaLix.Services
{
    /// <summary>
    /// Clears what the platform's web view keeps between sign-in flows (stored pages and cookies).
    /// Only Android keeps such a store here; on other targets there is nothing to clear.
    /// </summary>
    public class WebViewUtils : IWebViewUtils
    {
        public void ClearCache()
        {
#if ANDROID
            Android.Webkit.WebStorage.Instance?.DeleteAllData();
            Android.Webkit.CookieManager.Instance?.RemoveAllCookies(null);
#endif
        }
    }
}
