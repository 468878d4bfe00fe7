/*
 * Code-behind for a XAML page on BaseContentPage that only loads its markup.
 */
using IxdaLix.Extensions;
using IxdaLix.Pages.Base;
using IxdaLix.ViewModels.ParkingBooking;
using IxdaLix.Constants;

namespace IxdaLix.Pages;

public partial class ExtrasParkingPage : BaseContentPage
{
    public ExtrasParkingPage()
    {
        // Builds the page's elements from its XAML markup.
        InitializeComponent();
    }
}
