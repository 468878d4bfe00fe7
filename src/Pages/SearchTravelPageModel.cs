using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdaLix.Constants;
using IxdaLix.Enums;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Models;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels;
using Prism.Navigation;
using Prism.Services;

namespace IxdaLix.Pages;

/// <summary>
/// Search flights to follow: the departures from or the arrivals to the chosen airport on a day,
/// narrowed by a text, and following the flight the user picks. Opened for a return flight it
/// starts at the trip's airport in the other direction, filtered by the foreign airport's name.
/// </summary>
public partial class SearchTravelPageModel : TripsBasePageModel
{
    /// <summary>
    /// What the flight page hands over to find the return of a followed flight.
    /// </summary>
    public class FindReturnNavigationParams
    {
        public AlrevelAirport ArrivalAirport { get; set; }
        public AlrevelAirport DepartureAirport { get; set; }
        public string ForeignAirportName { get; set; }
        public DateTime? FlightDate { get; set; }
        public TravelContext TravelContext { get; set; }
    }

    private const int SEARCH_DAYS_AHEAD = 7;

    private readonly IAlrevelAirportsService _alrevelAirportsService;
    private readonly IConnectivityService _connectivityService;
    private readonly IFlightWebService _flightWebService;
    private readonly ILocationService _locationService;

    private AlrevelAirport _selectedAirport;
    private List<SearchTravelViewModel> _flights = new();
    private bool _initialized;

    [ObservableProperty]
    string _navigationTitle;

    [ObservableProperty]
    GridLength _warningTextHeight = new(0);

    [ObservableProperty]
    string _selectedAirportName;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasFlightFilterText))]
    string _flightFilterText;

    [ObservableProperty]
    DateTime _selectedDate = DateTime.Today;

    [ObservableProperty]
    DateTime _minimumDate = DateTime.Today;

    [ObservableProperty]
    DateTime _maximumDate = DateTime.Today.AddDays(SEARCH_DAYS_AHEAD);

    [ObservableProperty]
    SearchTravelViewModel _scrollToItem;

    [ObservableProperty]
    IEnumerable<SearchTravelViewModel> _flightsResult;

    public bool HasFlightFilterText => FlightFilterText.IsPresent();

    public SearchTravelPageModel(
        IAlrevelAirportsService alrevelAirportsService,
        IConnectivityService connectivityService,
        IDeviceService deviceService,
        IFlightWebService flightWebService,
        ILocationService locationService,
        IPageDialogService pageDialogService,
        IPermissionsService permissionsService,
        IPushService pushService,
        ITravelService travelService,
        INavigationService navigationService,
        IOptimizelyService optimizelyService)
        : base(deviceService, pageDialogService, permissionsService, pushService, travelService, navigationService, optimizelyService)
    {
        _alrevelAirportsService = alrevelAirportsService;
        _connectivityService = connectivityService;
        _flightWebService = flightWebService;
        _locationService = locationService;
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        NavigationTitle = Strings.TravelsPage_FollowYourFlight;
        IsContextDeparture = true;
        _selectedAirport = Settings.UserSelectedAirport;

        if (parameters.ContainsKey(NavParamKey.FindReturn))
        {
            // The return of a departure lands where the trip began; the return of an arrival
            // leaves from where the trip ended.
            var findReturn = parameters.GetValue<FindReturnNavigationParams>(NavParamKey.FindReturn);
            NavigationTitle = Strings.FlightPage_AddReturn;
            IsContextDeparture = findReturn.TravelContext == TravelContext.DepartureFlight;
            _selectedAirport = (IsContextDeparture ? findReturn.ArrivalAirport : findReturn.DepartureAirport)
                               ?? findReturn.ArrivalAirport ?? findReturn.DepartureAirport ?? _selectedAirport;
            FlightFilterText = findReturn.ForeignAirportName;
            if (findReturn.FlightDate is DateTime flightDate)
            {
                var day = flightDate.ToLocalTime().Date;
                SelectedDate = day < MinimumDate ? MinimumDate : day > MaximumDate ? MaximumDate : day;
            }
        }
        else if (parameters.ContainsKey(NavParamKey.TravelContext))
        {
            IsContextDeparture = parameters.GetValue<TravelContext>(NavParamKey.TravelContext).ToDirection() == Direction.Departure;
        }

        _initialized = true;
        FindAirportAndLoadFlights().RunForget();
    }

    /// <summary>
    /// Without an airport chosen the search starts at the airport closest to the phone.
    /// </summary>
    private async Task FindAirportAndLoadFlights()
    {
        if (_selectedAirport is null && await _locationService.GetPositionAsync() is { } location)
        {
            _selectedAirport = _alrevelAirportsService.ClosestAirport(location.Latitude, location.Longitude);
        }

        await LoadFlights();
    }

    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);
        if (parameters.ContainsKey(NavParamKey.SelectedAirport))
        {
            _selectedAirport = Settings.UserSelectedAirport;
            LoadFlights().RunForget();
        }
    }

    partial void OnSelectedDateChanged(DateTime value)
    {
        if (_initialized)
            LoadFlights().RunForget();
    }

    [RelayCommand]
    private async Task SetContextDeparture()
    {
        if (IsContextDeparture) return;
        IsContextDeparture = true;
        await LoadFlights();
    }

    [RelayCommand]
    private async Task SetContextArrival()
    {
        if (!IsContextDeparture) return;
        IsContextDeparture = false;
        await LoadFlights();
    }

    [RelayCommand]
    private void FilterFlights() => ShowFlights();

    [RelayCommand]
    private void ClearFilter()
    {
        FlightFilterText = string.Empty;
        ShowFlights();
    }

    /// <summary>
    /// The chosen day's flights in the chosen direction, in time order; the list scrolls to the
    /// first one still to come.
    /// </summary>
    private async Task LoadFlights()
    {
        SelectedAirportName = _selectedAirport?.ListName ?? Strings.SearchPage_SelectAirport;
        _flights = new();
        if (_selectedAirport is null)
        {
            ShowError(Strings.SearchPage_SelectAirport, Strings.SearchPage_ErrorFetchingFlightsNoGPS);
            return;
        }

        if (!_connectivityService.IsConnectedToInternet())
        {
            ShowError(Strings.Error_NoInternet_Header, Strings.SearchPage_ErrorFetchingFlightsNoInternet);
            return;
        }

        IsBusy = true;
        var direction = IsContextDeparture ? Direction.Departure : Direction.Arrival;
        var from = SelectedDate.Date;
        var result = await _flightWebService.Flights(_selectedAirport.Iata, direction, from, from.AddDays(1));
        IsBusy = false;

        if (result?.Flights is null)
        {
            ShowError(Strings.Error_Obs, Strings.SearchPage_ErrorFetchingFlights);
            return;
        }

        var context = IsContextDeparture ? TravelContext.Departure : TravelContext.pickup;
        _flights = result.Flights
            .Select(flight => new SearchTravelViewModel(flight, context))
            .OrderBy(flight => flight.UtcScopedDateTime)
            .ToList();
        ShowFlights();
        ScrollToItem = FlightsResult.FirstOrDefault(flight => flight.UtcScopedDateTime >= DateTime.UtcNow);
    }

    /// <summary>
    /// Every word of the filter must be found in the flight number and airline, the airport's
    /// name, its compact name or its code.
    /// </summary>
    private void ShowFlights()
    {
        var words = (FlightFilterText ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        FlightsResult = _flights
            .Where(flight => words.All(word => flight.FlightIdAirline.ContainsStrNorm(word)
                                               || flight.Airport.ContainsStrNorm(word)
                                               || flight.AirportCompact.ContainsStrNorm(word)
                                               || flight.SearchIata.ContainsStrNorm(word)))
            .ToList();

        if (FlightsResult.Any() || _selectedAirport is null)
            return;

        if (_flights.Any())
            ShowError(IsContextDeparture ? Strings.SearchPage_NoFlightsResult : Strings.SearchPage_NoFlightsResultPickup, string.Empty);
        else
            ShowError(IsContextDeparture ? Strings.SearchPage_NoFlights : Strings.SearchPage_NoFlightsPickup, string.Empty);
    }

    private void ShowError(string header, string message)
    {
        FlightsResult = new List<SearchTravelViewModel>();
        ErrorHeader = header;
        HeaderUnderlineColor = AlrevelColors.AlrevelFiolett;
        ErrorMessage = message;
    }

    /// <summary>
    /// The flight is fetched again for its latest status; an old or already followed flight gets
    /// the message why it can't be followed, any other is followed once the user says yes.
    /// </summary>
    [RelayCommand]
    private async Task PromptFollowFlight(SearchTravelViewModel selected)
    {
        if (selected is null) return;

        var flight = await _flightWebService.FlightLeg(selected.Id);
        if (flight is null)
        {
            await _pageDialogService.DisplayAlertAsync(Strings.SearchPage_FollowFlight_UnableToFollow, Strings.SearchPage_FollowFlight_GeneralError, Strings.Dialogs_OkLower);
            return;
        }

        var travel = new Travel
        {
            Flight = flight,
            TravelContext = IsContextDeparture ? TravelContext.travel : TravelContext.pickup
        };

        if (!IsflightInFollowTimerange(flight))
        {
            await _pageDialogService.DisplayAlertAsync(Strings.SearchPage_FollowFlight_UnableToFollow, Strings.SearchPage_FollowFlight_OldFlight, Strings.Dialogs_OkLower);
        }
        else if (!IsTravelUnique(travel))
        {
            await _pageDialogService.DisplayAlertAsync(Strings.SearchPage_FollowFlight_AlreadyFollowing, string.Empty, Strings.Dialogs_OkLower);
        }
        else if (await _pageDialogService.DisplayAlertAsync(PromptTitleFollowFlight(flight), PromptDescFollowFlight(flight), Strings.Dialogs_Yes, Strings.Dialogs_No))
        {
            await SubscribeToFlightPush(flight, travel);
        }
    }
}
