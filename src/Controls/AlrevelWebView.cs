using Microsoft.Maui.Controls;

namespace IxdaLix.Controls
{
    /// <summary>
    /// Adds no members of its own to WebView.
    /// </summary>
    public class AlrevelWebView : WebView
    {
        public AlrevelWebView()
        {
        }
    }
}
