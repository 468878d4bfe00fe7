using Microsoft.Maui.Controls;

namespace IxdaLix.Pages.Base
{
    /// <summary>
    /// The navigation page of each tab; the pages draw their own navigation bar.
    /// </summary>
    public class BaseNavigationPage : NavigationPage
    {
        public BaseNavigationPage()
        {
        }

        public BaseNavigationPage(Page root) : base(root)
        {
            IconImageSource = root.IconImageSource;
            Title = root.Title;
        }
    }
}
