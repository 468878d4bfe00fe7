using IxdaLix.Constants;
using Microsoft.Maui.Handlers;

namespace IxdaLix.Popups;

public partial class FindParkingPopupPage : BasePopUpPage
{
    public FindParkingPopupPage(FindParkingPopupPageModel model) : base(model)
    {
        InitializeComponent();
    }

    /// <summary>
    /// The airport picker is hidden, so tapping its row opens the native picker.
    /// </summary>
    private void TapGestureRecognizer_OnTapped(object sender, TappedEventArgs e)
    {
#if ANDROID
        (AirportPicker.Handler as IPickerHandler).PlatformView.PerformClick();
#else
        AirportPicker.IsOpen = true;
#endif
    }
}
