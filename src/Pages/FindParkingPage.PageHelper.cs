/*
 * Extends the partial FindParkingPage page with a nested, sealed, partial helper class.
 */
using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

[Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Pages/Parking/FindParkingPage/FindParkingPage.xaml")]
public partial class FindParkingPage : BaseContentPage
{
    private sealed partial class PageHelper
    {
        /// <summary>
        /// Takes no arguments and sets no state.
        /// </summary>
        public PageHelper()
        {
        }
    }
}
