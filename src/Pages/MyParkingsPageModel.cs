using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Pages.Base;
using IxdaLix.Popups;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels.ParkingBooking;
using Prism.Navigation;
using Prism.Services;

namespace IxdaLix.Pages;

/// <summary>
/// The user's parking bookings: purchases (not started yet) or history (started), each with
/// change, change details and cancel; and finding a booking made without logging in.
/// </summary>
public partial class MyParkingsPageModel : BaseContentPageModel
{
    private const int PageAmount = 10;

    private readonly IParkingService _parkingService;
    private readonly IPopupService _popupService;
    private readonly IPageDialogService _pageDialogService;
    private readonly IProfileCore _profileCore;

    private List<Booking> flightBookings;
    private bool hasMoreBookings;
    private bool findingBooking;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ParkingBookingsListCount))]
    [NotifyPropertyChangedFor(nameof(ParkingBookingsListCountVisible))]
    private ObservableCollection<BookingViewModel> _parkingBookingsList = new();

    [ObservableProperty]
    private bool _isContextPurchase = true;

    [ObservableProperty]
    private bool _isRefreshing;

    [ObservableProperty]
    private bool _showSpinnerLabel;

    [ObservableProperty]
    private bool _canFindParking;

    [ObservableProperty]
    private string _emptyMessageHeader;

    [ObservableProperty]
    private string _emptyMessage;

    public MyParkingsPageModel(
        IParkingService parkingService,
        IPopupService popupService,
        IPageDialogService pageDialogService,
        IProfileCore profileCore,
        INavigationService navigationService,
        IOptimizelyService optimizelyService)
        : base(navigationService, optimizelyService)
    {
        _parkingService = parkingService;
        _popupService = popupService;
        _pageDialogService = pageDialogService;
        _profileCore = profileCore;
    }

    public bool ParkingBookingsListCountVisible => ParkingBookingsList.Any();

    public string ParkingBookingsListCount => Strings.MyParkingPage_ParkingCount + ParkingBookingsList.Count;

    public Color EmptyMessageUnderline => AlrevelColors.AlrevelVarselGul;

    public string FindParkingBtnTitle => Strings.MyParkingPage_Missing;

    public override async Task InitializeAsync(INavigationParameters parameters)
    {
        await base.InitializeAsync(parameters);

        // The flight card hands over the bookings for its flight; they are shown until the user
        // refreshes or switches between purchases and history.
        flightBookings = parameters.GetValue<List<Booking>>(NavParamKey.MyParkings);
        // Finding a booking links it to the signed-in user.
        CanFindParking = _profileCore.IsUserLoggedIn();

        await LoadBookings();
    }

    public override async void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);

        // Back from changing a booking or its details: show what the server has now.
        if (parameters.GetNavigationMode() == NavigationMode.Back && !findingBooking)
        {
            await LoadBookings();
        }
    }

    [RelayCommand]
    private async Task SetContext()
    {
        IsContextPurchase = !IsContextPurchase;
        flightBookings = null;
        await LoadBookings();
    }

    [RelayCommand]
    private async Task Refresh()
    {
        flightBookings = null;
        await LoadBookings();
    }

    [RelayCommand]
    private async Task LoadMoreParkings()
    {
        if (!hasMoreBookings || IsRefreshing)
        {
            return;
        }

        var bookings = await FetchBookings(ParkingBookingsList.Count);
        if (bookings is null)
        {
            return;
        }

        hasMoreBookings = bookings.Count == PageAmount;
        foreach (var booking in bookings)
        {
            ParkingBookingsList.Add(new BookingViewModel(booking));
        }
        OnPropertyChanged(nameof(ParkingBookingsListCount));
    }

    [RelayCommand]
    private async Task ChangeBooking(BookingViewModel booking)
    {
        AppCenterAnalytics.TrackModifyParkingBooking(AppCenterEventCategory.StartedModifyParkingBookingEvent, booking.AirportIata);

        await NavigateToAsync(PageName.FindParkingPage, new NavigationParameters
        {
            { NavParamKey.FindParkingFromChange, booking }
        });
    }

    [RelayCommand]
    private async Task ChangeInfo(BookingViewModel booking)
    {
        await NavigateToAsync(PageName.UserInfoParkingPage, new NavigationParameters
        {
            {
                NavParamKey.EditParkingInfoDto,
                new ChangeParkingDTO
                {
                    Iata = booking.AirportIata,
                    Guid = booking.Guid,
                    FirstName = booking.FirstName,
                    LastName = booking.LastName,
                    Email = booking.Email,
                    PhoneNumber = booking.MobilePhone,
                    VehicleRegistrationNumber = booking.VehicleRegistrationNumber
                }
            }
        });
    }

    [RelayCommand]
    private async Task CancelBooking(BookingViewModel booking)
    {
        ErrorMessage = string.Empty;

        if (!await _pageDialogService.DisplayAlertAsync(
                Strings.MyParkingPage_DeleteParkingDialogTitle,
                Strings.MyParkingPage_DeleteParkingDialogDesc,
                Strings.Dialogs_Yes,
                Strings.Dialogs_No))
        {
            return;
        }

        IsLockingScreen = true;
        var canceled = await _parkingService.CancelParking(new CancelParkingDTO
        {
            Guid = booking.Guid,
            Iata = booking.AirportIata
        });
        IsLockingScreen = false;

        if (canceled is null)
        {
            ErrorMessage = Strings.MyParkingPage_DeleteParkingErrorMsg;
            return;
        }

        AppCenterAnalytics.TrackParkingsBookCancel(AppCenterEventCategory.BookCancelParkingCanceledEvent, booking.AirportIata);

        var index = ParkingBookingsList.IndexOf(booking);
        if (index >= 0)
        {
            ParkingBookingsList[index] = new BookingViewModel(canceled);
        }
    }

    [RelayCommand]
    private async Task FindBooking()
    {
        ErrorMessage = string.Empty;
        findingBooking = true;

        var result = await _popupService.ShowPopupAsync(new FindParkingPopupPage(new FindParkingPopupPageModel()));

        // Closed without a search (back or outside the popup): nothing to do.
        if (result?.ContainsKey(NavParamKey.FindParkingBooking) == true)
        {
            var found = result.GetValue<PostedBooking>(NavParamKey.FindParkingBooking);
            if (found is null)
            {
                ErrorMessage = Strings.Error_General;
            }
            else
            {
                // The booking found now belongs to the user; show the list it falls in.
                IsContextPurchase = found.Fra > DateTimeOffset.Now;
                flightBookings = null;
                await LoadBookings();
            }
        }

        findingBooking = false;
    }

    private async Task LoadBookings()
    {
        ErrorMessage = string.Empty;
        ShowSpinnerLabel = !IsRefreshing && !ParkingBookingsList.Any();
        EmptyMessageHeader = EmptyMessage = null;

        var bookings = flightBookings ?? await FetchBookings(0);
        hasMoreBookings = flightBookings is null && bookings?.Count == PageAmount;

        ParkingBookingsList = new ObservableCollection<BookingViewModel>(
            (bookings ?? new List<Booking>()).Select(booking => new BookingViewModel(booking)));

        if (bookings is null)
        {
            ErrorMessage = Strings.Error_General;
        }
        else if (!bookings.Any())
        {
            EmptyMessageHeader = Strings.MyParkingPage_NoParkingPurchases;
            EmptyMessage = IsContextPurchase
                ? Strings.MyParkingPage_NoParkingPurchases_Details
                : Strings.MyParkingPage_NoParkingHistory_Details;
        }

        ShowSpinnerLabel = IsRefreshing = false;
    }

    /// <summary>
    /// Purchases are the bookings starting from now on, the next first; history is the ones that
    /// have started, the latest first.
    /// </summary>
    private Task<List<Booking>> FetchBookings(int skip) =>
        IsContextPurchase
            ? _parkingService.GetBookings(after: DateTime.Now, amount: PageAmount, skip: skip, reverseSort: false)
            : _parkingService.GetBookings(before: DateTime.Now, amount: PageAmount, skip: skip, reverseSort: true);
}
