using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using Prism.Dialogs;
using Prism.Ioc;

namespace IxdaLix.Popups;

/// <summary>
/// Finds a parking booking by e-mail, booking reference and airport and links it to the signed-in
/// user. The popup closes with the booking found (null when none matched) under
/// NavParamKey.FindParkingBooking.
/// </summary>
public partial class FindParkingPopupPageModel : BasePopupModel
{
    /// <summary>
    /// Resolved from the Prism container when the model is created.
    /// </summary>
    private readonly IParkingService _parkingService = ContainerLocator.Container.Resolve<IParkingService>();
    private readonly IAlrevelAirportsService _airportsService = ContainerLocator.Container.Resolve<IAlrevelAirportsService>();

    private readonly List<AlrevelAirport> airports;

    [ObservableProperty]
    private string _userEmail;

    [ObservableProperty]
    private bool _missingEmail;

    [ObservableProperty]
    private string _bookingReference;

    [ObservableProperty]
    private bool _missingReference;

    [ObservableProperty]
    private bool _missingAirport;

    [ObservableProperty]
    private string _selectedAirportName = Strings.MyParkingPage_ChooseAirport;

    [ObservableProperty]
    private bool _canFindParking = true;

    [ObservableProperty]
    private string _selectedAirport;

    public FindParkingPopupPageModel()
    {
        airports = _airportsService.GetAllAirports().OrEmptyIfNull().ToList();
        Airports = airports.Select(airport => airport.Name).ToList();
    }

    /// <summary>
    /// The airport names the picker offers.
    /// </summary>
    public List<string> Airports { get; }

    partial void OnSelectedAirportChanged(string value)
    {
        SelectedAirportName = value ?? Strings.MyParkingPage_ChooseAirport;
        MissingAirport = false;
    }

    [RelayCommand]
    private async Task FindBooking()
    {
        var iata = airports.FirstOrDefault(airport => airport.Name == SelectedAirport)?.Iata;

        MissingEmail = UserEmail.NotPresent();
        MissingReference = BookingReference.NotPresent();
        MissingAirport = iata is null;
        if (MissingEmail || MissingReference || MissingAirport)
        {
            return;
        }

        CanFindParking = false;
        IsBusy = true;
        var booking = await _parkingService.PostBooking(new PostBookingDTO
        {
            Iata = iata,
            BookingReferanse = BookingReference.Trim(),
            Email = UserEmail.Trim()
        });
        IsBusy = false;
        CanFindParking = true;

        AppCenterAnalytics.TrackFindParkingBooking(iata, null,
            booking is null ? AppCenterEventCategory.FindParkingBookingFailedParam : AppCenterEventCategory.FindParkingBookingSucsessParam);

        RaiseRequestCloseEvent(new DialogParameters { { NavParamKey.FindParkingBooking, booking } });
    }
}
