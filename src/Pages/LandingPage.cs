using IxdaLix.Pages.Base;

namespace IxdaLix.Pages
{
    /// <summary>
    /// The page the app starts on; its model goes on to the tabbed root.
    /// </summary>
    public class LandingPage : BaseContentPage
    {
        public LandingPage()
        {
            ShowNavBar = false;
            Content = new ActivityIndicator { IsRunning = true };
        }
    }
}
