/*
 * Shows the user's current and old bookings. When the page appears, it loads the bookings through
 * the view model, works out display texts for each one from an object returned by the Optimizely
 * decision service, and fetches parking details for parking lines. While the page is visible, it
 * also listens for basket changes. In landscape it switches both booking lists to grid view, and a
 * language change retranslates the view models' static texts.
 */
using IxdaLix.Data;
using IxdaLix.Handlers.Parking;
using IxdaLix.Pages.Base;
using IxdaLix.Services.Dictionary;
using IxdaLix.Services.Optimizely;
using IxdaLix.Utils;
using IxdaLix.ViewModels.ParkingBooking;
using Microsoft.Maui.Controls.Xaml;
using System.Reactive.Linq;

namespace IxdaLix.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MyParkingsPage : BaseContentPage
{
    #region Initializations

    public MainParkingsPageViewModel Data { get; set; }

    #endregion

    #region Constructors

    public MyParkingsPage()
    {
        InitializeComponent();

        Data = new MainParkingsPageViewModel();
        _optimizelyDecisionApiService = OptimizelyDecisionApiServiceProvider.GetInstance();
    }

    #endregion

    #region Page Events

    protected override async void OnAppearing()
    {
        await Data.LoadCurrentBookings();
        // ConvertObjectsToText is async void and is not awaited, so its per-booking text
        // calculations may still be running when AddFlightInfo starts.
        ConvertObjectsToText();
        await AddFlightInfo();

        // Subscribed on every appearance and removed in OnDisappearing, so the page holds one
        // subscription only while visible.
        Computed_BasketViewModel.OnBasketChanged += OnBasketChanged;

        if (OfferlinesViewModel.ReloadMainPage)
        {
            await Data.LoadCurrentBookings();
            ConvertObjectsToText();
            await AddFlightInfo();

            // Resetting the static flag stops the next appearance from loading a second time.
            OfferlinesViewModel.ReloadMainPage = false;
        }

        RefreshBasket();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        Computed_BasketViewModel.OnBasketChanged -= OnBasketChanged;
    }

    #endregion

    #region Private Methods

    private async void ConvertObjectsToText()
    {
        LocationsParkingSpace parkingLocationsDecision = _optimizelyDecisionApiService.GetObject<LocationsParkingSpace>(OptimizelyFeatureFlags.parkinglocationswithcoordinates, null);

        // With no decision object, no booking texts are calculated at all.
        if (parkingLocationsDecision == null)
            return;
        foreach (var booking in Data.CurrentBookings)
        {
            await ParkingBookingHandler.CalculateTexts(booking, parkingLocationsDecision);
        }
    }

    private async Task AddFlightInfo()
    {
        foreach (var booking in Data.CurrentBookings)
        {
            // Only bookings whose type code equals the parking constant get details; other line
            // types are skipped.
            if (booking.OrderLineTypeCode == AppConstants.PARKINGTYPECODE)
            {
                await ParkingBookingHandler.GetParkingDetails(booking.OrderId);
            }
        }
    }

    private void OnBasketChanged()
    {
        RefreshBasket();
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        // Only landscape (width greater than height) sets grid views; portrait leaves the current
        // views unchanged before ChangeViewModes runs.
        if (width > height)
        {
            CurrentBookingsView.View = CurrentBookingsView.OfferlinesGridView;
            OldBookingsView.View = OldBookingsView.OfferlinesGridView;
        }

        ChangeViewModes();
    }

    protected override void OnLanguageSelected(string languageCode)
    {
        Data.OfferlinesViewModel.RetranslateStaticTexts();
        Data.Send_OfferlinesViewModel.RetranslateStaticTexts();
        Computed_BasketViewModel.RetranslateStaticTexts();
        Computed_BasketViewModel.UpdateCostString();
    }

    #endregion

    #region Event handlers

    private void GridView_ItemSelected(object sender, ItemSelectedEventArgs e)
    {
        // A null selection or an item of another type fails the pattern match and is ignored.
        if (e.SelectedItem is OfferlineViewmodel offerline)
        {
            ParkingBookingHandler.ParkingLocationTapped(offerline);
            OfferlineImageHandler.OfferlineTapped(offerline);
        }
    }
    #endregion
}
