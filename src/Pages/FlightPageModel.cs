/*
 * Drives the page for one followed flight. On navigation it takes the Travel, builds a
 * FlightTravelCardViewModel and fills an observable list of tiles. The set of tiles depends on
 * whether the flight is seen as a departure or an arrival and on how many minutes remain. Data for
 * the tiles is fetched from several services in parallel into private fields, then a departure or
 * arrival builder reconciles the tile list on the main thread. A timer started when the page
 * appears, and pull-to-refresh, refetch the flight leg and rerun the same builder, while weather
 * for both ends loads separately. Commands on the tiles navigate, open popups and send analytics
 * events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using IxdaLix.Enums;
using IxdaLix.Helpers;
using IxdaLix.Models;
using IxdaLix.Popups;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels;
using IxdaLix.ViewModels.Entur;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Newtonsoft.Json;
using Prism.Navigation;
using Prism.Services;
using IxdaLix.Constants;
using static IxdaLix.Constants.AppCenterEventCategory;
using Strings = IxdaLix.Resources.Strings.Strings;
using IxdaLix.AppAnalytics;
using IxdaLix.Services.ShareService;
using System.Globalization;
using IxdaLix.Extensions;
using Timer = System.Timers.Timer;

namespace IxdaLix.Pages;

public partial class FlightPageModel : TripsBasePageModel
{
    /// <summary>
    /// Bindable flag that starts true; nothing in this class changes it.
    /// </summary>
    public bool ShowFollowFlight { get; set; } = true;
    /// <summary>
    /// Parking availability for the context airport, filled by CheckParkingStatus. Null means no
    /// status came back, which the builders treat like a valid status when deciding whether to
    /// offer parking.
    /// </summary>
    private ParkingStatus parkingStatus;
    /// <summary>
    /// Minutes before departure or arrival that must remain for the find-parking offer to appear.
    /// This 300 (five hours) is replaced by the parking status lead time whenever one is present,
    /// and the replacement then stays in this field for later rebuilds.
    /// </summary>
    private double parkingLimit = 300;
    /// <summary>
    /// Minutes that must remain before departure for the transport offers to be kept when
    /// RemoveTilesOnTime is on.
    /// </summary>
    private double publicTransportLimit = 30;
    /// <summary>
    /// Minutes that must remain before departure for the check-in tile to be kept when
    /// RemoveTilesOnTime is on.
    /// </summary>
    private double checkInLimit = 15;
    /// <summary>
    /// Minutes that must remain before departure for the security and webcam tiles to be kept when
    /// RemoveTilesOnTime is on.
    /// </summary>
    private double securityLimit = 10;
    /// <summary>
    /// Threshold in minutes for the tips tile when RemoveTilesOnTime is on. It keeps its default of
    /// zero in this class, so the tile goes once the departure time has passed.
    /// </summary>
    private double flightTakenOff;
    private readonly IAirportService _airportService;
    private readonly IAppInformationService _appInformationService;
    private readonly IAlrevelAirportsService _alrevelAirportsService;
    private readonly IBaggageService _baggageService;
    private readonly IConnectivityService _connectivityService;
    private readonly IFacilitiesWebService _facilitiesService;
    private readonly IFlightWebService _flightWebService;
    private readonly IParkingService _parkingService;
    private readonly IPopupService _popupService;
    private readonly IQueueWebService _queueWebService;
    private readonly ITipsWebService _tipsService;

    /// <summary>
    /// Baggage handlers for the context airport, used both to build the lost-luggage offer and as
    /// the list handed to the lost-luggage page.
    /// </summary>
    private List<BaggageHandler> baggageHandlers = new();
    /// <summary>
    /// Parking bookings matched to this flight by GetParkingBookingsForFlight. When it has any
    /// entry, the my-parkings offer replaces the find-parking offer.
    /// </summary>
    private List<Booking> parkingsForFlight = new();
    /// <summary>
    /// Tips, eateries and shopping are refetched on each build. A non-empty list is what makes its
    /// button appear in the tips tile.
    /// </summary>
    private List<Offer> tips = new();
    private List<Offer> coupons = new();
    private List<Facility> shopping = new();
    private List<Facility> eateries = new();
    /// <summary>
    /// Periodic refresh timer. PageAppearing replaces it each time the page appears and Destroy
    /// disposes it.
    /// </summary>
    private Timer refrestFlightTimer;
    /// <summary>
    /// Ensures the scroll analytics event is sent only once per Initialize.
    /// </summary>
    private bool userScrolled;
    /// <summary>
    /// Set by Destroy so that a late tile rebuild request is ignored after the page has closed.
    /// </summary>
    private bool pageClosed;

    /// <summary>
    /// IATA code of the airport the page is about: the departure airport for a departure context,
    /// otherwise the arrival airport. Set in SetUpAllData.
    /// </summary>
    private string contextIata;
    /// <summary>
    /// Departure and arrival codes captured in Initialize and used only to look up the weather
    /// forecasts.
    /// </summary>
    private string departureIata;
    private string arrivalIata;

    /// <summary>
    /// Per-kind caps on fresh AI suggestion requests. Past a cap, OnGetRecommendations shows
    /// previous suggestions instead of asking again.
    /// </summary>
    private const int MAX_BOOK_QUERIES_FLIGHT = 5;
    private const int MAX_MOVIE_QUERIES_FLIGHT = 5;
    private const int MAX_EXPERIENCES_QUERIES_FLIGHT = 3;
    private const int MAX_RESTAURANT_QUERIES_FLIGHT = 3;
    private const int MAX_FACT_QUERIES_FLIGHT = 7;

    /// <summary>
    /// Request counters per suggestion kind. They live only as long as this page model and are
    /// incremented on every tap, including taps beyond the cap.
    /// </summary>
    private int bookQueries = 0;
    private int movieQueries = 0;
    private int experiencesQueries = 0;
    private int restaurantQueries = 0;
    private int factQueries = 0;
    /// <summary>
    /// Refresh period in seconds, which is 30 000 ms when handed to the timer.
    /// </summary>
    private const int UPDATE_INTERVAL_FLIGHTS_SEC = 30;

    #region UI bindings
    [ObservableProperty]
    bool _hasFlightStatus;

    [ObservableProperty]
    bool _RemoveTilesOnTime;

    [ObservableProperty]
    string _beltCheckinGateStatus;

    [ObservableProperty]
    string _flightStatus;

    [ObservableProperty]
    string _lastUpdatedFlightsFormatted;

    [ObservableProperty]
    string _timeInSecurity;

    [ObservableProperty]
    string _arrivalForecastDegree;

    [ObservableProperty]
    string _arrivalForecastDegreesAutomationText;

    [ObservableProperty]
    string _departureForecastDegree;

    [ObservableProperty]
    string _departureForecastDegreesAutomationText;

    [ObservableProperty]
    string _arrivalForecastWeather;

    [ObservableProperty]
    string _arrivalForecastWeatherName;

    [ObservableProperty]
    string _departureForecastWeather;

    [ObservableProperty]
    string _departureForecastWeatherName;

    [ObservableProperty]
    string _flightCardAccessibility;

    /// <summary>
    /// Card view model rebuilt from Travel on every setup and update. Most tile texts and statuses
    /// are read from its Status.
    /// </summary>
    [ObservableProperty]
    FlightTravelCardViewModel _card;

    [ObservableProperty]
    Travel _travel;

    /// <summary>
    /// Tiles shown on the page. The builders mutate this collection in place so that existing tiles
    /// keep their identity and only the changed entries affect the view.
    /// </summary>
    [ObservableProperty]
    ObservableCollection<FlightPageTileModel> _flightTileList;
    #endregion

    public FlightPageModel(IAirportService airportService,
        IAppInformationService appInformationService,
        IAlrevelAirportsService alrevelAirportsService,
        IBaggageService baggageService,
        IConnectivityService connectivityService,
        IDeviceService deviceService,
        IFacilitiesWebService facilitiesService,
        IFlightWebService flightWebService,
        IPageDialogService pageDialogService,
        IParkingService parkingService,
        IPopupService popupService,
        IPushService pushService,
        IQueueWebService queueWebService,
        ITipsWebService tipsService,
        IShareService shareService,
        ITravelService travelService,
        IOptimizelyService optimizelyService,
        INavigationService navigationService,
        IWeatherService weatherService) : base(
        deviceService,
        pageDialogService,
        pushService,
        shareService,
        travelService,
        navigationService,
        optimizelyService,
        weatherService)
    {
        // Keeps only the services this page uses directly; the rest go to the base class.
        _airportService = airportService;
        _appInformationService = appInformationService;
        _alrevelAirportsService = alrevelAirportsService;
        _baggageService = baggageService;
        _connectivityService = connectivityService;
        _facilitiesService = facilitiesService;
        _flightWebService = flightWebService;
        _parkingService = parkingService;
        _popupService = popupService;
        _queueWebService = queueWebService;
        _tipsService = tipsService;


        // Shows or clears the connection error whenever connectivity changes, for the whole
        // lifetime of this page model.
        _connectivityService.OnConnectionChange += (sender, e) => ShowErrorMessage(e.IsConnected);
    }

    public override void Initialize(INavigationParameters parameters)
    {
        // The base class runs first, then the followed travel is read from the parameters.
        base.Initialize(parameters);

        if (parameters.ContainsKey(NavParamKey.FollowedTravel))
        {
            Travel travel = parameters.GetValue<Travel>(NavParamKey.FollowedTravel);
            // Only a travel with at least one flight end replaces Travel. Any other value is
            // ignored, and the lines below then work on whatever Travel already holds.
            if (travel is not null && (travel.Flight?.Departure is not null || travel.Flight?.Arrival is not null))
            {
                Travel = travel;
                // Records the opening against the airport on the side the travel is followed from.
                TrackEventFlightCard("Opened FlighPage", Travel.TravelContext.ToDirection() == Direction.Departure ? Travel.Flight.Departure?.AirportIata : Travel.Flight.Arrival?.AirportIata);
            }
        }

        // Travel must be set by this point, because the following lines dereference it.
        IsContextDeparture = Travel.TravelContext.ToDirection() == Direction.Departure;
        departureIata = Travel.Flight.Departure?.AirportIata;
        arrivalIata = Travel.Flight.Arrival?.AirportIata;

        // Clears the stored previous AI suggestions so that the popup does not show suggestions
        // left over from another flight.
        ResetAllCaches();
        SetUpAllData(Travel);
        // The forecast loads in the background without blocking the tile setup. A failure shows
        // the fetch error text and is reported.
        GetTravelForecast().RunForget(ex =>
        {
            DefaultErrorData(ex);
        });
        // Resets the scroll flag so the first scroll of this visit is tracked.
        userScrolled = false;
    }

    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        // Pages opened from here hand their results back through these parameters; the page then
        // rebuilds its tiles and forecast below.
        base.OnNavigatedTo(parameters);

        if (parameters.ContainsKey(NavParamKey.FacilitiesAddedToFlight))
        {
            // The facility list returned from the facility pages becomes the flight's list of
            // saved facilities.
            List<FacilityViewModel> facilities = parameters.GetValue<List<FacilityViewModel>>(NavParamKey.FacilitiesAddedToFlight);
            if (facilities is not null)
            {
                Travel.Facilities = facilities;

                // Refreshes an existing favourites tile straight away; if there is none, the
                // rebuild below adds it when the list is not empty.
                if (FlightTileList.FirstOrDefault(tf => tf.FlightTileType == FlightTileType.AddedFavsTile) is AddedFavouriteTileModel addedFavouriteTile)
                {
                    addedFavouriteTile.Offers = SetUpFacilitiesForFlightList();
                }

                // Persists the changed travel so that the saved facilities survive the page.
                _travelService.Update(Travel);
            }
        }

        // The trips saved to the flight in the trip planner replace the list, as the favourites do.
        if (parameters.ContainsKey(NavParamKey.TransportAddedToFlight))
        {
            Travel.Transports = parameters.GetValue<List<PublicTransportTripViewModel>>(NavParamKey.TransportAddedToFlight);
            _travelService.Update(Travel);
        }

        // Rebuilds everything from the possibly changed Travel. This runs on every navigation back
        // to the page, including ones that carried no parameters.
        SetUpAllData(Travel);
        GetTravelForecast().RunForget(ex =>
        {
            DefaultErrorData(ex);
        });
    }

    /// <summary>
    /// Error handler for the forecast load: shows the generic fetch error and reports the exception
    /// under the search setup key.
    /// </summary>
    private void DefaultErrorData(Exception exception)
    {
        ErrorMessage = Strings.SearchPage_ErrorFetchingFlights;
        this.AppCenterCrashReport("SearchTravel_SetUp", exception);
    }

    public override void PageAppearing(string pageName)
    {
        base.PageAppearing(pageName);
        // Shows the offline message when the page appears, because the connectivity event only
        // fires on later changes.
        ShowErrorMessage(_connectivityService.IsConnectedToInternet());

        // Disposes any earlier timer before creating a new one, so that a page appearing twice
        // does not leave two timers refreshing in parallel.
        refrestFlightTimer?.Dispose();
        refrestFlightTimer = new Timer(UPDATE_INTERVAL_FLIGHTS_SEC * 1000);
        // System.Timers.Timer raises Elapsed on a thread-pool thread and repeats by default. The
        // refresh path moves the tile work onto the main thread itself.
        refrestFlightTimer.Elapsed += UpdateAllData;
        refrestFlightTimer.Start();
    }

    public override void Destroy()
    {
        // Marks the page as closed before disposing the timer, so that a pending tile rebuild
        // command returns early.
        pageClosed = true;
        refrestFlightTimer?.Dispose();
        base.Destroy();
    }

    /// <summary>
    /// Rebuilds the card, the status texts and the context airport, then starts the tile builder
    /// for the context direction.
    /// </summary>
    private void SetUpAllData(Travel travel)
    {
        // Stops when the Not() check on the travel holds, leaving IsBusy and the tiles untouched.
        if (travel.Not()) { return; }

        // IsBusy stays true until the builder finishes. A builder that throws leaves it set, and
        // only the error handler runs.
        IsBusy = true;

        Card = new FlightTravelCardViewModel(Travel);

        SetTextStatuses();

        IsContextDeparture = Travel.TravelContext.ToDirection() == Direction.Departure;
        // The context airport code comes from the flight metadata, not from the departure or
        // arrival records that Initialize reads.
        contextIata = IsContextDeparture ? Card.Travel.Flight.DepartureMetadata.Iata : Card.Travel.Flight.ArrivalMetadata.Iata;

        PopulateFlightCard();
    }

    /// <summary>
    /// Each tile builder is started on the main thread because it changes the bound collection and
    /// properties, and this method is also reached from the timer thread. Failures are shown as the
    /// update error and reported.
    /// </summary>
    private void PopulateFlightCard()
    {
        if (IsContextDeparture)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                PopulateFlightCardDeparture().RunForget(ex =>
                {
                    PopulateFlightCardError(ex);
                });
            });
        }
        else
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                PopulateFlightCardArrival().RunForget(ex =>
                {
                    PopulateFlightCardError(ex);
                });
            });
        }
    }

    /// <summary>
    /// Failure handler for both tile builders: shows the could-not-update text and reports the
    /// exception.
    /// </summary>
    private void PopulateFlightCardError(Exception exception)
    {
        ErrorMessage = Strings.Error_CouldNotUpdateFlight;
        this.AppCenterCrashReport("FlightCard_Update", exception);
    }

    /// <summary>
    /// Builds the departure tiles. It first waits for all six fetches at once, and each fetch
    /// writes only its own field. After that, every tile is reconciled in turn: an existing tile of
    /// that type is updated or removed, and otherwise one is added when its condition holds.
    /// </summary>
    private async Task PopulateFlightCardDeparture()
    {
        await Task.WhenAll(UpdateTimeInSecurity(), GetOffers(), SetTipsArrivalDeparture(), GetParkingBookingsForFlight(), CheckParkingStatus(), GetBaggageHandlersIataAsync(contextIata));

        FlightCardAccessibility = SetUpCardAccesabilityText(Strings.SearchPage_DeparturesFrom);

        // Minutes until departure. After departure it uses the departure time itself, otherwise
        // the status time with the departure time as fallback. Example: departure at 14:00 and now
        // 13:20 gives 40 minutes. With RemoveTilesOnTime on, the transport (30), check-in (15) and
        // security (10) tiles stay, while find-parking (300) is left out.
        var timeUntilDep = (Travel.Flight.Departure.IsDepartured ? Travel.Flight.Departure.FlightDepartureDateLocal : Travel.Flight.FlightStatusTimeLocal ?? Travel.Flight.Departure.FlightDepartureDateLocal) - DateTime.Now;
        var timeUntilDepMinutes = timeUntilDep.Value.TotalMinutes;

        // Starts a fresh collection when there is none or it is empty, so the lookups below always
        // have a list to add to.
        if (!FlightTileList.AnyWithNullCheck()) FlightTileList = new();
        var timeUntilTile = FlightTileList?.FirstOrDefault(t => t.FlightTileType == FlightTileType.TimeUntilTile) as FlightInfoTileModel;
        if (timeUntilTile is not null)
        {
            // The card shows "-" when no countdown applies; the tile is then dropped rather than
            // displaying a dash.
            if (!Card.Status.TimeUntilDeparture.Equals("-"))
                timeUntilTile.Info = Card.Status.TimeUntilDeparture;
            else
                FlightTileList.Remove(timeUntilTile);
        }
        else if (!Card.Status.TimeUntilDeparture.Equals("-"))
        {
            // The countdown tile is inserted first so that it always heads the list, even when
            // other tiles already exist.
            FlightTileList.Insert(0, new FlightInfoTileModel
            {
                FlightTileType = FlightTileType.TimeUntilTile,
                Title = Strings.FlightPage_Status_UntilDeparture,
                Icon = "departure.png",
                Info = Card.Status.TimeUntilDeparture
            });
        }

        // A parking lead time from the status overrides the current limit; otherwise the last
        // known limit stays.
        parkingLimit = parkingStatus?.LeadTimeMinutes ?? parkingLimit;
        var publicTransportList = new List<FlightOffer>();
        // The airport transport button and the saved trips stay unless RemoveTilesOnTime is on and
        // less than 30 minutes remain.
        if (!RemoveTilesOnTime || timeUntilDepMinutes >= publicTransportLimit)
        {
            publicTransportList.Add(new FlightOffer
            {
                Title = Strings.FlightPage_ToFromAirport,
                Icon = "bustrain.png",
                FlightOfferCommand = GoToTransportPageCommand
            });
            publicTransportList.AddRange(SetUpTransportsForFlightList());
        }

        // Existing bookings for this flight take priority: the user is sent to their parkings and
        // no search offer is added.
        if (parkingsForFlight.Any())
        {
            publicTransportList.Add(new FlightOffer
            {
                Title = Strings.ProfilePage_MyParking,
                Icon = "parking.png",
                FlightOfferCommand = GoToMyParkingsCommand
            });
        }
        else if (parkingStatus == null || parkingStatus.Valid)
        {
            // Parking search is offered only for airports the airport service knows and only when
            // at least the parking limit in minutes remains.
            if (_alrevelAirportsService.Airport(contextIata) is not null && timeUntilDepMinutes >= parkingLimit)
            {
                publicTransportList.Add(new FlightOffer
                {
                    Title = Strings.FlightPage_Parking,
                    Icon = "parking.png",
                    FlightOfferCommand = GoToParkingCommand
                });
            }
        }

        // The transport and parking tile exists only while it has at least one offer.
        var parkingTile = FlightTileList?.FirstOrDefault(t => t.FlightTileType == FlightTileType.ParkingTransportTile) as FlightInfoTileModel;
        if (parkingTile is not null)
        {
            if (!publicTransportList.Any())
                FlightTileList.Remove(parkingTile);
            else
                parkingTile.Offers = publicTransportList;
        }
        else if (publicTransportList.Any())
        {
            // The title joins the arrival status text with the departure airport name.
            FlightTileList.Add(new FlightInfoTileModel
            {
                FlightTileType = FlightTileType.ParkingTransportTile,
                Title = Strings.FlightPage_Status_Arrival + " " + Travel.Flight.DepartureMetadata.Name,
                Desc = Strings.FlightPage_Transport_Desc,
                Icon = "positioning.png",
                Offers = publicTransportList
            });
        }

        // The check-in tile shows the check-in text when the card has one; when it has a check-in
        // flag but no text it shows an empty string, and without check-in it shows "-".
        var checkInTile = FlightTileList?.FirstOrDefault(t => t.FlightTileType == FlightTileType.CheckInTile) as FlightInfoTileModel;
        if (checkInTile is not null)
        {
            if (!RemoveTilesOnTime || timeUntilDepMinutes >= checkInLimit)
            {
                checkInTile.Info = Strings.FlightPage_CheckInShort + " " + (Card.Status.HasCheckIn ? Card.Status.CheckIn ?? "" : "-");
            }
            else
            {
                FlightTileList.Remove(checkInTile);
            }
        }
        else if (!RemoveTilesOnTime || timeUntilDepMinutes >= checkInLimit)
        {
            FlightTileList.Add(new FlightInfoTileModel
            {
                FlightTileType = FlightTileType.CheckInTile,
                Icon = "ticket.png",
                Title = Strings.FlightPage_CheckIn,
                Info = Strings.FlightPage_CheckInShort + " " + (Card.Status.HasCheckIn ? Card.Status.CheckIn ?? "" : "-")
            });
        }

        // The security tile needs both the time limit and an airport that has queue data and a
        // webcam. TimeInSecurity was filled by UpdateTimeInSecurity during the fetch step.
        var securityTile = FlightTileList?.FirstOrDefault(t => t.FlightTileType == FlightTileType.TimeInSecurityTile) as FlightInfoTileModel;
        if (securityTile != null)
        {
            if ((!RemoveTilesOnTime || timeUntilDepMinutes >= securityLimit) && AirportHelper.AirportHasSecurityQeueDataAndWebcam(contextIata))
            {
                securityTile.Info = TimeInSecurity;
            }
            else
            {
                FlightTileList.Remove(securityTile);
            }
        }
        else if ((!RemoveTilesOnTime || timeUntilDepMinutes >= securityLimit) && AirportHelper.AirportHasSecurityQeueDataAndWebcam(contextIata))
        {
            FlightTileList.Add(new FlightInfoTileModel
            {
                FlightTileType = FlightTileType.TimeInSecurityTile,
                Title = Strings.FlightPage_Security,
                Icon = SecurityIcon(),
                Info = TimeInSecurity
            });
        }

        // A single button that opens the webcam popup, shared by the update and the add branches.
        var webcamOffer = new List<FlightOffer>{ new(){
                Title = Strings.FlightPage_WebcamButton,
                FlightOfferCommand = GoToWebCamCommand
            } };
        var webcamTile = FlightTileList?.FirstOrDefault(t => t.FlightTileType == FlightTileType.WebcamTile) as FlightInfoTileModel;
        if (webcamTile is not null)
        {
            // The existing webcam tile keeps its button when the airport has queue data and a
            // webcam, or when it has only a webcam and the time limit is met; otherwise the tile
            // is removed.
            if ((!RemoveTilesOnTime || timeUntilDepMinutes >= securityLimit) && AirportHelper.AirportHasWebcamOnly(contextIata) || AirportHelper.AirportHasSecurityQeueDataAndWebcam(contextIata))
                webcamTile.Offers = webcamOffer;
            else
                FlightTileList.Remove(webcamTile);
        }
        else if (!RemoveTilesOnTime || timeUntilDepMinutes >= securityLimit)
        {
            // A new webcam tile is added only while the time limit is met and the airport has some
            // webcam.
            if (AirportHelper.AirportHasWebcamOnly(contextIata) || AirportHelper.AirportHasSecurityQeueDataAndWebcam(contextIata))
            {
                FlightTileList.Add(new FlightInfoTileModel
                {
                    FlightTileType = FlightTileType.WebcamTile,
                    Title = Strings.FlightPage_WebcamTitle,
                    Icon = "security.png",
                    Offers = webcamOffer
                });
            }
        }

        // Null when there are no tips, eateries or shopping, which removes or skips the tips tile.
        var tipsAndOffersOffersList = SetUpTipsAndFacilitiesLists();

        var tipsAndOffersTile = FlightTileList?.FirstOrDefault(t => t.FlightTileType == FlightTileType.TipsOffersTile) as FlightInfoTileModel;
        if (tipsAndOffersTile is not null)
        {
            if ((!RemoveTilesOnTime || timeUntilDepMinutes >= flightTakenOff) && tipsAndOffersOffersList is not null)
                tipsAndOffersTile.Offers = tipsAndOffersOffersList;
            else
                FlightTileList.Remove(tipsAndOffersTile);
        }
        else if ((!RemoveTilesOnTime || timeUntilDepMinutes >= flightTakenOff) && tipsAndOffersOffersList is not null)
        {
            FlightTileList.Add(new FlightInfoTileModel
            {
                FlightTileType = FlightTileType.TipsOffersTile,
                Title = Strings.FlightPage_TipsOffers,
                Icon = "info.png",
                Offers = tipsAndOffersOffersList
            });
        }

        // The favourites tile needs at least one saved facility. The pattern match always succeeds
        // once that check passes, because the list is never null.
        var favouriteOffersTile = FlightTileList?.FirstOrDefault(t => t.FlightTileType == FlightTileType.AddedFavsTile) as AddedFavouriteTileModel;
        if (favouriteOffersTile is not null)
        {
            if (Travel.Facilities.OrEmptyIfNull().Any() && SetUpFacilitiesForFlightList() is List<FlightOffer> offers)
                favouriteOffersTile.Offers = offers;
            else
                FlightTileList.Remove(favouriteOffersTile);
        }
        else if (Travel.Facilities.OrEmptyIfNull().Any() && SetUpFacilitiesForFlightList() is List<FlightOffer> offers)
        {
            // A new favourites tile goes directly after the tips tile when there is one, otherwise
            // at the end.
            var tipsTile = FlightTileList.FirstOrDefault(tile => tile.FlightTileType == FlightTileType.TipsOffersTile);
            if (tipsTile is not null)
            {
                FlightTileList.Insert(FlightTileList.IndexOf(tipsTile) + 1, new AddedFavouriteTileModel
                {
                    FlightTileType = FlightTileType.AddedFavsTile,
                    Icon = "heart.png",
                    Title = Strings.FlightPage_FavouriteOffers,
                    Offers = offers
                });
            }
            else
            {
                FlightTileList.Add(new AddedFavouriteTileModel
                {
                    FlightTileType = FlightTileType.AddedFavsTile,
                    Icon = "heart.png",
                    Title = Strings.FlightPage_FavouriteOffers,
                    Offers = offers
                });
            }
        }

        // The belt tile shows the short belt text after the description when the card has a belt,
        // otherwise "-". For departures it is added only when the arrival airport is known to the
        // airport service.
        var baggageLostAndFoundTile = FlightTileList?.FirstOrDefault(t => t.FlightTileType == FlightTileType.BaggageBeltTile) as FlightInfoTileModel;
        if (baggageLostAndFoundTile is not null)
        {
            baggageLostAndFoundTile.Desc = Card.Status.HasBelt ? Strings.FlightPage_BaggageBeltDesc + " " + Card.Status.BeltShort : "-";
        }
        else if (_alrevelAirportsService.Airport(Travel.Flight.Arrival.AirportIata) is not null)
        {
            FlightTileList.Add(new FlightInfoTileModel
            {
                FlightTileType = FlightTileType.BaggageBeltTile,
                Title = Strings.FlightPage_BaggageBeltLong,
                Icon = "luggage.png",
                Desc = Card.Status.HasBelt ? Strings.FlightPage_BaggageBeltDesc + " " + Card.Status.BeltShort : "-"
            });
        }

        // One offer for the flight's airline handler, or null when no handler matches.
        List<FlightOffer> lostLuggage = PopulateBaggageHandlerOffer();

        if (lostLuggage is not null)
        {
            var baggageTile = FlightTileList?.FirstOrDefault(t => t.FlightTileType == FlightTileType.LostLuggage) as FlightInfoTileModel;
            if (baggageTile is not null)
            {
                // An existing lost-luggage tile keeps its offer only while handlers are loaded.
                if (baggageHandlers.AnyWithNullCheck())
                    baggageTile.Offers = lostLuggage;
                else
                    FlightTileList.Remove(baggageTile);
            }
            else
            {
                FlightTileList.Add(new FlightInfoTileModel
                {
                    FlightTileType = FlightTileType.LostLuggage,
                    Title = Strings.LostLuggagePage_Title,
                    Icon = "luggage.png",
                    Offers = lostLuggage
                });
            }
        }
        else if (lostLuggage.AnyWithNullCheck())
        {
            FlightTileList.Add(new FlightInfoTileModel
            {
                FlightTileType = FlightTileType.LostLuggage,
                Title = Strings.LostLuggagePage_Title,
                Icon = "luggage.png",
                Offers = lostLuggage
            });
        }

        // Adds or removes the AI suggestions tile according to the feature flag.
        SetUpWelnovelTile();

        // Shows the refresh time in 24-hour invariant form, for example the label followed by
        // 14:05.
        LastUpdatedFlightsFormatted = Strings.FlightPage_LastUpdated + " " + DateTime.Now.ToString("HH:mm", CultureInfo.InvariantCulture);
        IsBusy = false;
    }

    /// <summary>
    /// Arrival version of the tile builder. Its fetches are the same minus the security queue, and
    /// it has no time-based removal: every tile depends only on data and, for parking, on the
    /// limit.
    /// </summary>
    private async Task PopulateFlightCardArrival()
    {
        await Task.WhenAll(GetOffers(), SetTipsArrivalDeparture(), GetParkingBookingsForFlight(), CheckParkingStatus(), GetBaggageHandlersIataAsync(contextIata));

        FlightCardAccessibility = SetUpCardAccesabilityText(Strings.SearchPage_ArrivalsTo);

        if (!FlightTileList.AnyWithNullCheck()) FlightTileList = new();

        // Minutes until arrival. After arrival it uses the arrival time, otherwise the status time
        // with the arrival time as fallback.
        var timeUntilArr = (Travel.Flight.Arrival.IsArrived ? Travel.Flight.Arrival.FlightArrivalDateLocal : Travel.Flight.FlightStatusTimeLocal ?? Travel.Flight.Arrival.FlightArrivalDateLocal) - DateTime.Now;
        var timeUntilArrMinutes = timeUntilArr.Value.TotalMinutes;
        var timeUntilTile = FlightTileList?.FirstOrDefault(t => t.FlightTileType == FlightTileType.TimeUntilTile) as FlightInfoTileModel;
        if (timeUntilTile is not null)
        {
            if (!Card.Status.TimeUntilArrival.Equals("-"))
                timeUntilTile.Info = Card.Status.TimeUntilArrival;
            else
                FlightTileList.Remove(timeUntilTile);
        }
        else if (!Card.Status.TimeUntilArrival.Equals("-"))
        {
            // For arrivals the countdown is appended, so it is first only when the list was empty.
            FlightTileList.Add(new FlightInfoTileModel
            {
                FlightTileType = FlightTileType.TimeUntilTile,
                Title = Strings.FlightPage_Status_UntilArrival,
                Icon = "departure.png",
                Info = Card.Status.TimeUntilArrival
            });
        }

        var tipsAndOffersTile = FlightTileList?.FirstOrDefault(t => t.FlightTileType == FlightTileType.TipsOffersTile) as FlightInfoTileModel;
        if (tipsAndOffersTile is not null)
        {
            // Calls the list builder again; a null result removes the tile.
            if (SetUpTipsAndFacilitiesLists() is List<FlightOffer> offers)
                tipsAndOffersTile.Offers = offers;
            else
                FlightTileList.Remove(tipsAndOffersTile);
        }
        else if (SetUpTipsAndFacilitiesLists() is List<FlightOffer> offers)
        {
            FlightTileList.Add(new FlightInfoTileModel
            {
                FlightTileType = FlightTileType.TipsOffersTile,
                Title = Strings.FlightPage_TipsOffers,
                Icon = "info.png",
                Offers = offers
            });
        }

        var favouriteOffersTile = FlightTileList?.FirstOrDefault(t => t.FlightTileType == FlightTileType.AddedFavsTile) as AddedFavouriteTileModel;
        if (favouriteOffersTile is not null)
        {
            if (Travel.Facilities.OrEmptyIfNull().Any() && SetUpFacilitiesForFlightList() is List<FlightOffer> offers)
                favouriteOffersTile.Offers = offers;
            else
                FlightTileList.Remove(favouriteOffersTile);
        }
        else if (Travel.Facilities.OrEmptyIfNull().Any() && SetUpFacilitiesForFlightList() is List<FlightOffer> offers)
        {
            var tipsTile = FlightTileList.FirstOrDefault(tile => tile.FlightTileType == FlightTileType.TipsOffersTile);
            if (tipsTile is not null)
            {
                FlightTileList.Insert(FlightTileList.IndexOf(tipsTile) + 1, new AddedFavouriteTileModel
                {
                    FlightTileType = FlightTileType.AddedFavsTile,
                    Icon = "heart.png",
                    Title = Strings.FlightPage_FavouriteOffers,
                    Offers = offers
                });
            }
            else
            {
                FlightTileList.Add(new AddedFavouriteTileModel
                {
                    FlightTileType = FlightTileType.AddedFavsTile,
                    Icon = "heart.png",
                    Title = Strings.FlightPage_FavouriteOffers,
                    Offers = offers
                });
            }
        }

        // For arrivals the airport transport button is always present, so the list is never empty
        // and the tile is always kept or added.
        var publicTransportList = new List<FlightOffer>{new()
        {
            Title = Strings.FlightPage_ToFromAirport,
            Icon = "bustrain.png",
            FlightOfferCommand = GoToTransportPageCommand
        }};
        publicTransportList.AddRange(SetUpTransportsForFlightList());

        // Existing bookings again win over a parking search, with the same airport and time-limit
        // rule as for departures.
        if (parkingsForFlight.Any())
        {
            publicTransportList.Add(new FlightOffer
            {
                Title = Strings.FlightPage_Parking,
                Icon = "parking.png",
                FlightOfferCommand = GoToMyParkingsCommand
            });
        }
        else if (parkingStatus == null || parkingStatus.Valid)
        {
            if (_alrevelAirportsService.Airport(contextIata) is not null && timeUntilArrMinutes >= parkingLimit)
            {
                publicTransportList.Add(new FlightOffer
                {
                    Title = Strings.FlightPage_Parking,
                    Icon = "parking.png",
                    FlightOfferCommand = GoToParkingCommand
                });
            }
        }

        var parkingTile = FlightTileList?.FirstOrDefault(t => t.FlightTileType == FlightTileType.ParkingTransportTile) as FlightInfoTileModel;
        if (parkingTile is not null)
        {
            if (!publicTransportList.Any())
                FlightTileList.Remove(parkingTile);
            else
                parkingTile.Offers = publicTransportList;
        }
        else if (publicTransportList.Count != 0)
        {
            FlightTileList.Add(new FlightInfoTileModel
            {
                FlightTileType = FlightTileType.ParkingTransportTile,
                Title = Strings.FlightPage_ArrivalAt,
                Icon = "bustrain.png",
                Offers = publicTransportList
            });
        }

        // For arrivals the belt tile is always present, with "-" when the card has no belt.
        var baggageLostAndFoundTile = FlightTileList?.FirstOrDefault(t => t.FlightTileType == FlightTileType.BaggageBeltTile) as FlightInfoTileModel;
        if (baggageLostAndFoundTile is not null)
        {
            baggageLostAndFoundTile.Desc = Card.Status.HasBelt ? Strings.FlightPage_BaggageBeltDesc + " " + Card.Status.BeltShort : "-";
        }
        else
        {
            FlightTileList.Add(new FlightInfoTileModel
            {
                FlightTileType = FlightTileType.BaggageBeltTile,
                Title = Strings.FlightPage_BaggageBeltLong,
                Icon = "luggage.png",
                Desc = Card.Status.HasBelt ? Strings.FlightPage_BaggageBeltDesc + " " + Card.Status.BeltShort : "-"
            });
        }

        List<FlightOffer> lostLuggage = PopulateBaggageHandlerOffer();

        if (lostLuggage is not null)
        {
            var baggageTile = FlightTileList?.FirstOrDefault(t => t.FlightTileType == FlightTileType.LostLuggage) as FlightInfoTileModel;
            if (baggageTile is not null)
            {
                if (baggageHandlers.AnyWithNullCheck())
                    baggageTile.Offers = lostLuggage;
                else
                    FlightTileList.Remove(baggageTile);
            }
            else
            {
                FlightTileList.Add(new FlightInfoTileModel
                {
                    FlightTileType = FlightTileType.LostLuggage,
                    Title = Strings.LostLuggagePage_Title,
                    Icon = "luggage.png",
                    Offers = lostLuggage
                });
            }
        }
        else if (lostLuggage.AnyWithNullCheck())
        {
            FlightTileList.Add(new FlightInfoTileModel
            {
                FlightTileType = FlightTileType.LostLuggage,
                Title = Strings.LostLuggagePage_Title,
                Icon = "luggage.png",
                Offers = lostLuggage
            });
        }

        // AI suggestions tile, same as for departures.
        SetUpWelnovelTile();

        LastUpdatedFlightsFormatted = Strings.FlightPage_LastUpdated + " " + DateTime.Now.ToString("HH:mm", CultureInfo.InvariantCulture);

        // Clears the busy state only when the whole arrival build succeeded.
        IsBusy = false;
    }

    /// <summary>
    /// Whether the context airport has any webcam, with or without queue data.
    /// </summary>
    private bool LoadAndShowQueueTime()
    {
        return AirportHelper.AirportHasSecurityQeueDataAndWebcam(contextIata) || AirportHelper.AirportHasWebcamOnly(contextIata);
    }

    /// <summary>
    /// The security tile icon: a camera-style icon for webcam-only airports and a clock otherwise.
    /// </summary>
    private string SecurityIcon()
    {
        if (AirportHelper.AirportHasWebcamOnly(contextIata))
        {
            return "security.png";
        }

        return "clock.png";
    }

    private List<FlightOffer> PopulateBaggageHandlerOffer()
    {
        // Matches on the first flight id's airline code. The first handler with an airline whose
        // Iata contains that code is used, and the resulting pair becomes the command parameter
        // for GoToLostLuggage.
        string airlineIata = Travel.Flight.FlightIds.First().AirlineIata;
        var baggageHandlerItem = baggageHandlers
                                        .OrEmptyIfNull()
                                        .SelectMany(bh => bh.Airlines
                                                            .Where(a => a.Iata.Contains(airlineIata))
                                                            .Select(a => new { BaggageHandler = bh, Airline = a }))
                                        .FirstOrDefault();
        if (baggageHandlerItem != null)
        {
            var offers = new List<FlightOffer>
            {
                new FlightOffer
                {
                    Title = baggageHandlerItem.Airline.Name + " - " + baggageHandlerItem.BaggageHandler.Name,
                    ImageSource = ImageSource.FromUri(baggageHandlerItem.Airline.ImageUrl),
                    FlightOfferCommand = GoToLostLuggageCommand,
                    FlightOfferCommandParameter = (baggageHandlerItem.BaggageHandler, baggageHandlerItem.Airline)
                }
            };
            return offers;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Builds up to three buttons in a fixed order (tips, food and drinks, shopping), one for each
    /// non-empty list.
    /// </summary>
    private List<FlightOffer> SetUpTipsAndFacilitiesLists()
    {
        var offers = new List<FlightOffer>();
        if (tips.Count > 0) offers.Add(new FlightOffer
        {
            Title = Strings.OnAirportPage_TipsBrick,
            Icon = "information.png",
            FlightOfferCommand = GoToTipsCommand
        });
        if (eateries.Count > 0) offers.Add(new FlightOffer
        {
            Title = Strings.OnAirportPage_FoodDrinksBrick,
            Icon = "resturant.png",
            FlightOfferCommand = GoToFoodDrinksCommand
        });
        if (shopping.Count > 0) offers.Add(new FlightOffer
        {
            Title = Strings.OnAirportPage_ShoppingBrick,
            Icon = "shopping.png",
            FlightOfferCommand = GoToShoppingCommand
        });

        // Returns null instead of an empty list so that callers can drop the tile with a single
        // type pattern.
        if (!offers.Any())
        {
            return null;
        }

        return offers;
    }

    /// <summary>
    /// One button per saved facility, passing the facility to the details command.
    /// Travel.Facilities is read without a null guard, so callers check it first.
    /// </summary>
    private List<FlightOffer> SetUpFacilitiesForFlightList() => Travel.Facilities.Select(facility => new FlightOffer
    {
        Title = facility.Name,
        FlightOfferCommand = GoToFacilityCommand,
        FlightOfferCommandParameter = facility
    }).ToList();

    /// <summary>
    /// One button per saved public transport trip. Each passes the trip to TripClickedCommand, and
    /// a null trip list gives no buttons.
    /// </summary>
    private List<FlightOffer> SetUpTransportsForFlightList() => Travel.Transports.OrEmptyIfNull().Select(trip => new FlightOffer
    {
        Title = trip.ToFromPlaces,
        Icon = "TilFra_flyplassen",
        FlightOfferCommand = TripClickedCommand,
        FlightOfferCommandParameter = trip
    }).ToList();

    /// <summary>
    /// Tells the details page which facilities are already saved to this flight and that it was
    /// opened from the saved list.
    /// </summary>
    private FacilityDetailsPageModel.FacilityDetailsDTO FacilityDetailsPageModelNavParam(FacilityViewModel facilityViewModel)
    {
        return new FacilityDetailsPageModel.FacilityDetailsDTO
        {
            Facility = facilityViewModel,
            FacilitiesForFlight = Travel.Facilities,
            FromSavedFaclities = true,
        };
    }

    /// <summary>
    /// Timer handler. Both parameters have defaults so it can also be called without them. The
    /// update runs unobserved, and its own catch reports any failure.
    /// </summary>
    private void UpdateAllData(object sender = null, ElapsedEventArgs args = null)
    {
        UpdateFlightData().RunForget();
    }

    [RelayCommand]
    private async Task OnPullToUpdate()
    {
        // The refresh indicator stays on until the flight data has been refetched. The forecast
        // reloads alongside and is not awaited.
        IsRefreshing = true;
        GetTravelForecast().RunForget();
        await UpdateFlightData();
        IsRefreshing = false;
    }

    private async Task UpdateFlightData()
    {
        try
        {
            // Refetches the flight leg by its id. A null result keeps the previous data and only
            // marks it as not updated.
            FormattedLegFlightItem flight = await _flightWebService.FlightLeg(Travel.Flight.Id);
            if (flight == null)
            {
                LastUpdatedFlightsFormatted = Strings.FlightPage_NotUpdated;
                return;
            }

            // Replaces the flight, then rebuilds the card and statuses before the tile builder,
            // because the builder reads both.
            Travel.Flight = flight;
            Card = new FlightTravelCardViewModel(Travel);
            SetTextStatuses();

            PopulateFlightCard();
        }
        catch (Exception exception)
        {
            // Failures are only reported. The page keeps its earlier data and the last-updated
            // text stays as it was.
            this.AppCenterCrashReport(nameof(UpdateFlightData), exception);
        }
    }

    private async Task CheckParkingStatus()
    {
        // Fetched for the context airport on every build. The result gates the find-parking offer
        // and is passed on to the parking page.
        parkingStatus = await _appInformationService.GetParkingStatus(contextIata);
        if (parkingStatus == null)
        {
            // No status clears the error text. An invalid status shows its own message when it has
            // one, and a valid status leaves the text as it is.
            ErrorMessage = string.Empty;
        }
        else if (!parkingStatus.Valid && parkingStatus.ErrorMessage.IsPresent())
        {
            ErrorMessage = parkingStatus.ErrorMessage;
        }
    }

    private async Task UpdateTimeInSecurity()
    {
        // Queue time is read only for airports with queue data and a webcam, always from the
        // departure airport. A missing answer shows "-", and an airport without data gets an empty
        // string.
        if (AirportHelper.AirportHasSecurityQeueDataAndWebcam(contextIata))
        {
            var queueTime = await _queueWebService.GetQueueTime(Travel.Flight.Departure?.AirportIata);
            TimeInSecurity = queueTime?.QueueTime ?? "-";
        }
        else
        {
            TimeInSecurity = string.Empty;
        }
    }

    private async Task SetTipsArrivalDeparture()
    {
        // Tips are chosen by the service from the whole travel.
        tips = await _tipsService.GetTipsForTravel(Travel);
    }

    private async Task GetOffers()
    {
        // Without a flight the eatery and shopping lists keep their earlier contents.
        if (Travel?.Flight == null)
        {
            return;
        }

        (eateries, shopping) = await _facilitiesService.GetFacilitiesTravel(contextIata, Travel.Flight.IsDomestic, Travel.TravelContext.ToDirection());
    }
    private async Task GetBaggageHandlersIataAsync(string iata)
    {
        // Uses the service's cached handlers for the given airport, here the context airport.
        baggageHandlers = await _baggageService.GetCachedBaggageHandlersIata(iata);
    }

    private async Task GetParkingBookingsForFlight()
    {
        try
        {
            // Asks for bookings that started before the local departure time of the flight. Only
            // those at either of the flight's airports (case-insensitive) whose start time is
            // still in the future are kept.
            var parkings = await _parkingService.GetBookingsStartedBeforeFlight(Travel.Flight.Departure.FlightDepartureDateLocal.Value);
            if (parkings != null)
            {
                parkingsForFlight = parkings.Where(p => (p.AirportCode!.Equals(Travel.Flight.Departure.AirportIata, StringComparison.OrdinalIgnoreCase)
                        || p.AirportCode!.Equals(Travel.Flight.Arrival.AirportIata, StringComparison.OrdinalIgnoreCase))
                        && p.From > DateTime.Now).ToList();
            }
        }
        catch (Exception)
        {
            // Any failure, including a missing departure date, leaves an empty list, so the
            // builders fall back to offering a parking search.
            parkingsForFlight = new();
        }
    }

    /// <summary>
    /// Loads the forecast for each end of the flight at its departure or arrival time. Airports
    /// known to the airport service are looked up by airport; any other airport is resolved as an
    /// international airport and looked up by its coordinates. A missing forecast leaves the
    /// earlier values in the bound properties.
    /// </summary>
    private async Task GetTravelForecast()
    {
        ForecastedWeather arrForecast = null;
        ForecastedWeather depForecast = null;

        var depAlrevelAirport = _alrevelAirportsService.Airport(departureIata);
        if (depAlrevelAirport is not null)
        {
            depForecast = await _weatherService.GetCachedForecastedForAlrevelAirport(Travel.Flight.Departure.FlightDepartureDate.Value, depAlrevelAirport);
        }
        else
        {
            var depInternationalAirport = await _airportService.GetInternationalAirport(Travel.Flight.Departure?.AirportIata);
            if (depInternationalAirport is not null)
            {
                // Passes the last coordinate first and the first coordinate second, together with
                // the airport code.
                depForecast = await _weatherService.GetCachedForecastedForInternationalAirport(Travel.Flight.Departure.FlightDepartureDate.Value, depInternationalAirport.Location.Coordinates.Last(), depInternationalAirport.Location.Coordinates.First(), Travel.Flight.Departure?.AirportIata);
            }
        }

        if (depForecast is not null)
        {
            DepartureForecastDegree = depForecast.Degree;
            // A negative reading gets the localized negative-degrees word prepended for screen
            // readers, so "-3" is read as that word followed by "-3"; other readings are used as
            // they are.
            DepartureForecastDegreesAutomationText = DepartureForecastDegree.StartsWith("-", StringComparison.Ordinal) ? Strings.OnAirportPage_NegativeDegrees + DepartureForecastDegree : DepartureForecastDegree;
            DepartureForecastWeather = depForecast.Symbol;
            DepartureForecastWeatherName = depForecast.SymbolName;
        }

        var arrAlrevelAirport = _alrevelAirportsService.Airport(arrivalIata);
        if (arrAlrevelAirport is not null)
        {
            // Arrival end, resolved the same way as the departure end.
            arrForecast = await _weatherService.GetCachedForecastedForAlrevelAirport(Travel.Flight.Arrival.FlightArrivalDate.Value, arrAlrevelAirport);
        }
        else
        {
            var arrInteranatinalAirport = await _airportService.GetInternationalAirport(Travel.Flight.Arrival?.AirportIata);
            if (arrInteranatinalAirport is not null)
            {
                arrForecast = await _weatherService.GetCachedForecastedForInternationalAirport(Travel.Flight.Arrival.FlightArrivalDate.Value, arrInteranatinalAirport.Location.Coordinates.Last(), arrInteranatinalAirport.Location.Coordinates.First(), Travel.Flight.Arrival?.AirportIata);
            }
        }

        if (arrForecast is not null)
        {
            ArrivalForecastDegree = arrForecast.Degree;
            ArrivalForecastDegreesAutomationText = ArrivalForecastDegree.StartsWith('-') ? Strings.OnAirportPage_NegativeDegrees + ArrivalForecastDegree : ArrivalForecastDegree;
            ArrivalForecastWeather = arrForecast.Symbol;
            ArrivalForecastWeatherName = arrForecast.SymbolName;
        }
    }

    /// <summary>
    /// Joins the card fields with commas into one string for screen readers. The departure and
    /// arrival airport texts are joined with no separator, and the status date is included only
    /// when the card shows a new time.
    /// </summary>
    private string SetUpCardAccesabilityText(string directionText)
    {
        string accessibilityString = $"{directionText}," +
            $"{Card.Status.FormattedDepartureAirport}" +
            $"{Card.Status.ArrivalAirport}," +
            $"{Card.FlightName}," +
            $"{Card.SecondFlightName}," +
            $"{Card.Date}, {Strings.TripPlanner_At} {Card.Time}," +
            $"{Card.DepartureArrivalStatus}," +
            $"";

        if (Card.IsNewTime) accessibilityString += $"{Card.StatusDate},";

        accessibilityString += $"{Card.GateBelt},{Card.GateBeltStatus}";

        return accessibilityString;
    }

    [RelayCommand]
    private async Task OnMoveBack() => await _navigationService.GoBackAsync(
        new NavigationParameters() { { NavParamKey.FlightAdded, true } });

    [RelayCommand]
    private async Task OnFollowReturnFlight()
    {
        // The return flight has the opposite direction: an arrival context searches for a
        // departure, and a departure context searches for an arrival.
        TravelContext travelContext = Travel.TravelContext.ToDirection() == Direction.Arrival ? TravelContext.DepartureFlight : TravelContext.ArrivalFlight;

        AlrevelAirport fromAlrevelAirport = _alrevelAirportsService.Airport(Travel.Flight.DepartureMetadata.Iata);
        AlrevelAirport toAlrevelAirport = _alrevelAirportsService.Airport(Travel.Flight.ArrivalMetadata.Iata);
        // The foreign name is the arrival airport's compact name when that airport is not known to
        // the airport service, else the departure airport's when that one is unknown, else empty.
        // Example: a known departure airport and an unknown arrival airport give the arrival's
        // compact name.
        var foreignAirportName = toAlrevelAirport is null ? Travel.Flight.ArrivalMetadata.NameCompact : fromAlrevelAirport is null ? Travel.Flight.DepartureMetadata.NameCompact : string.Empty;

        // The search date is the date at the followed end of the flight.
        var flightDate = Travel.TravelContext.ToDirection() == Direction.Arrival ? Travel.Flight.Arrival.FlightArrivalDate : Travel.Flight.Departure.FlightDepartureDate;
        await NavigateToAsync(PageName.SearchTravelPage, new NavigationParameters
        {
            {
                NavParamKey.FindReturn,
                new SearchTravelPageModel.FindReturnNavigationParams
                {
                    ArrivalAirport = toAlrevelAirport,
                    DepartureAirport = fromAlrevelAirport,
                    ForeignAirportName = foreignAirportName,
                    FlightDate = flightDate,
                    TravelContext = travelContext
                }
            }
        });
    }

    [RelayCommand]
    private void OnGetRecommendations(SuggestionType suggestionType)
    {
        // Increments the counter of the tapped kind on every tap; only requests within the cap are
        // sent to analytics. Example: the sixth book tap makes the counter 6, which is above 5, so
        // nothing is tracked and the popup shows earlier suggestions.
        switch (suggestionType)
        {
            case SuggestionType.Book:
                if (++bookQueries <= MAX_BOOK_QUERIES_FLIGHT)
                {
                    TrackEventAIGeneral(AIGeneralBookRecommendations);
                    TrackEventAISpecific(AIBookCategory, AIGeneralBookRecommendations);
                }
                break;
            case SuggestionType.Movie:
                if (++movieQueries <= MAX_MOVIE_QUERIES_FLIGHT)
                {
                    TrackEventAIGeneral(AIGeneralMovieRecommendations);
                    TrackEventAISpecific(AIMovieCategory, AIGeneralMovieRecommendations);
                }
                break;
            case SuggestionType.Restaurant:
                if (++restaurantQueries <= MAX_RESTAURANT_QUERIES_FLIGHT)
                {
                    TrackEventAIGeneral(AIGeneralRestaurantRecommendations);
                    TrackEventAISpecific(AIRestaurantCategory, AIGeneralRestaurantRecommendations);
                }
                break;
            case SuggestionType.Activities:
                if (++experiencesQueries <= MAX_EXPERIENCES_QUERIES_FLIGHT)
                {
                    TrackEventAIGeneral(AIGeneralActivityRecommendations);
                    TrackEventAISpecific(AIActivityCategory, AIGeneralActivityRecommendations);
                }
                break;
            case SuggestionType.FunFact:
                if (++factQueries <= MAX_FACT_QUERIES_FLIGHT)
                {
                    TrackEventAIGeneral(AIGeneralFactRecommendations);
                    TrackEventAISpecific(AIFactCategory, AIGeneralFactRecommendations);
                }
                break;
        }

        // Within its cap a kind of suggestion is asked anew; past it the popup shows the previous
        // suggestions of that kind.
        var withinCap = suggestionType switch
        {
            SuggestionType.Book => bookQueries <= MAX_BOOK_QUERIES_FLIGHT,
            SuggestionType.Movie => movieQueries <= MAX_MOVIE_QUERIES_FLIGHT,
            SuggestionType.Restaurant => restaurantQueries <= MAX_RESTAURANT_QUERIES_FLIGHT,
            SuggestionType.Activities => experiencesQueries <= MAX_EXPERIENCES_QUERIES_FLIGHT,
            _ => factQueries <= MAX_FACT_QUERIES_FLIGHT
        };
        // A new popup model per tap, initialized with the key that selects a fresh request or
        // previous suggestions, together with the flight's city and country metadata.
        var popupModel = new WelnovelAnswersPopupPageModel();
        popupModel.Initialize(withinCap ? NavParamKey.FlightCityCountry : NavParamKey.PreviousSuggestions, GetWelnovelMetadata(suggestionType));
        _popupService.ShowPopup(new WelnovelAnswersPopupPage { BindingContext = popupModel });
    }

    /// <summary>
    /// The AI suggestions tile, behind the welnovel feature flag: one button per kind of
    /// suggestion.
    /// </summary>
    private void SetUpWelnovelTile()
    {
        // Kept in line with the feature flag on every build. An existing tile is left as it is, so
        // its buttons are created only once.
        var welnovelTile = FlightTileList.FirstOrDefault(t => t.FlightTileType == FlightTileType.WelnovelTile);
        if (!_optimizelyService.IsWelnovelFeatureOn())
        {
            if (welnovelTile is not null) FlightTileList.Remove(welnovelTile);
            return;
        }

        if (welnovelTile is null)
        {
            // A grid of buttons in two columns: book and movie, then restaurant and activity, with
            // the fact button spanning both columns on the third row. All of them run
            // GetRecommendationsCommand with their kind.
            FlightTileList.Add(new WelnovelFlightInfoTileModel
            {
                FlightTileType = FlightTileType.WelnovelTile,
                Title = Strings.Welnovel_Suggestion_Tile_Title,
                Info = Strings.Welnovel_Suggestion_Tile_Desc,
                Offers = new List<FlightOffer>
                {
                    new WelnovelOffer { Title = Strings.Welnovel_Suggestion_Book, Row = 0, Column = 0, FlightOfferCommand = GetRecommendationsCommand, FlightOfferCommandParameter = SuggestionType.Book },
                    new WelnovelOffer { Title = Strings.Welnovel_Suggestion_Movie, Row = 0, Column = 1, FlightOfferCommand = GetRecommendationsCommand, FlightOfferCommandParameter = SuggestionType.Movie },
                    new WelnovelOffer { Title = Strings.Welnovel_Suggestion_Restaurant, Row = 1, Column = 0, FlightOfferCommand = GetRecommendationsCommand, FlightOfferCommandParameter = SuggestionType.Restaurant },
                    new WelnovelOffer { Title = Strings.Welnovel_Suggestion_Activity, Row = 1, Column = 1, FlightOfferCommand = GetRecommendationsCommand, FlightOfferCommandParameter = SuggestionType.Activities },
                    new WelnovelOffer { Title = Strings.Welnovel_Suggestion_Fact, Row = 2, Column = 0, ColumnSpan = 2, FlightOfferCommand = GetRecommendationsCommand, FlightOfferCommandParameter = SuggestionType.FunFact }
                }
            });
        }
    }

    private void TrackEventAISpecific(string category, string eventName)
    {
        AppCenterAnalytics.TrackSpecificUseofAI(
            category,
            eventName);
    }

    private void TrackEventAIGeneral(string eventName)
    {
        AppCenterAnalytics.TrackGenerelUseofAI(
            eventName
        );
    }

    /// <summary>
    /// Builds the popup metadata from the city and country names at both ends of the flight.
    /// </summary>
    private WelnovelMetadata GetWelnovelMetadata(SuggestionType type, string previouSuggestions = null)
    {
        return new WelnovelMetadata
        {
            Travel = new TravelMetaData
            {
                FromCity = Travel.Flight.DepartureMetadata.City.Name,
                FromCountry = Travel.Flight.DepartureMetadata.Country.Name,
                ToCity = Travel.Flight.ArrivalMetadata.City.Name,
                ToCountry = Travel.Flight.ArrivalMetadata.Country.Name
            },
            SuggestionType = type
        };
    }

    [RelayCommand]
    private async Task GoToTransportPage()
    {
        // The analytics event always uses the departure airport, whatever the context.
        TrackFlightCardSerivces("EnTur(TransportServiceSearchPage)", Travel.Flight.Departure?.AirportIata);

        // The planner receives both airports, the direction, a copy of the saved trips and the
        // local departure date.
        await NavigateToAsync(PageName.TripPlannerSearchPage, new NavigationParameters
        {
            {
                NavParamKey.TripPlannerSearchPageDTO, new TripPlannerSearchPageModel.TripPlannerSearchPageDTO
                {
                    ArrivalIata = Travel.Flight.Arrival?.AirportIata,
                    DepartureIata = Travel.Flight.Departure?.AirportIata,
                    Direction = Travel.TravelContext.ToDirection(),
                    TransportsForFlight = Travel.Transports.OrEmptyIfNull().ToList(),
                    TravelDate = Travel.Flight.Departure?.FlightDepartureDateLocal
                }
            }
        });
    }

    [RelayCommand]
    private async Task GoToParking()
    {
        // Parking search uses the context airport, with its departure or arrival time as the date.
        // The current parking status is passed along.
        TrackFlightCardSerivces("Parking(TipsOfferPage)", IsContextDeparture ? Travel.Flight.Departure?.AirportIata : Travel.Flight.Arrival?.AirportIata);

        await NavigateToAsync(PageName.FindParkingPage, new NavigationParameters
        {
            {
                NavParamKey.FindParkingFromFlight, new FindParkingPageModel.FindParkingPageModelDTO
                {
                    Iata = IsContextDeparture ? Travel.Flight.Departure?.AirportIata : Travel.Flight.Arrival?.AirportIata,
                    DepDate = IsContextDeparture ? Travel.Flight.Departure.FlightDepartureDateLocal :Travel.Flight.Arrival.FlightArrivalDateLocal
                }
            },
            { NavParamKey.ParkingStatus, parkingStatus }
        });
    }

    [RelayCommand]
    private async Task GoToMyParkings()
    {
        TrackFlightCardSerivces("MyParkings(MyParkingsPage)", Travel.Flight.Departure?.AirportIata);

        // Opens the bookings matched to this flight by GetParkingBookingsForFlight.
        await NavigateToAsync(PageName.MyParkingsPage, new NavigationParameters
        {
            { NavParamKey.MyParkings, parkingsForFlight },
        });
    }

    [RelayCommand]
    private async Task GoToShopping()
    {
        TrackFlightCardSerivces("Shopping(FacilitiesPage)", Travel.Flight.Departure?.AirportIata);

        TrackEventSerivces("Shopping(FacilitiesPage)");

        // The second argument is true for shopping here and false in the food and drinks command.
        AppCenterAnalytics.TrackEventFacilities(null, true, null, PageName.FlightPage);
        // Passes the fetched shopping list and a copy of the flight's saved facilities, scoped to
        // the context airport.
        await NavigateToAsync(PageName.FacilitiesPage, new NavigationParameters
        {
            { NavParamKey.FacilityDTO, new FacilityDTO
                {
                    Title = Strings.OnAirportPage_ShoppingBrick,
                    Facilities = shopping,
                    FacilitiesForFlight = Travel.Facilities.OrEmptyIfNull().ToList(),
                    Iata = contextIata,
                    Type = BrickType.Shopping
                }
            }
        });
    }

    [RelayCommand]
    private async Task GoToFoodDrinks()
    {
        TrackFlightCardSerivces("FoodDrinks(FacilitiesPage)", Travel.Flight.Departure?.AirportIata);

        TrackEventSerivces("FoodDrinks(FacilitiesPage)");

        AppCenterAnalytics.TrackEventFacilities(null, false, null, PageName.FlightPage);
        // Same as shopping, using the eateries list and the food and drinks brick type.
        await NavigateToAsync(PageName.FacilitiesPage, new NavigationParameters
        {
            { NavParamKey.FacilityDTO, new FacilityDTO
                {
                    Title = Strings.OnAirportPage_FoodDrinksBrick,
                    Facilities = eateries,
                    FacilitiesForFlight = Travel.Facilities.OrEmptyIfNull().ToList(),
                    Iata = contextIata,
                        Type = BrickType.FoodDrinks
                }
            }
        });
    }

    [RelayCommand]
    private async Task GoToTips()
    {
        TrackFlightCardSerivces("Tips(TipsOfferPage)", Travel.Flight.Departure?.AirportIata);

        TrackEventSerivces("Tips(TipsOfferPage)");

        // Logs the opening, then hands over the fetched tips tagged as travel tips.
        AppCenterAnalytics.TrackEventTipsOffer(BaggageEventCategory, null, PageName.FlightPage, Travel.Flight.Departure?.AirportIata);
        await NavigateToAsync(PageName.TipsOfferPage, new NavigationParameters
        {
            {NavParamKey.TipsOfferPageDTO, new TipsAndOfferViewModelDTO
                {
                    OffersOrTips = tips,
                    TagType = TagType.TRAVEL_TIPS
                }
            }
        });
    }

    [RelayCommand]
    private void GoToWebCam()
    {
        TrackFlightCardSerivces("WebCamera(WebCameraPage)", Travel.Flight.Departure?.AirportIata);

        // The webcam popup always shows the departure airport.
        _popupService.ShowPopup(new WebcamPopupPage(new WebcamPopupPageModel(Travel.Flight.Departure?.AirportIata)));
    }

    private void TrackEventSerivces(string eventName)
    {
        AppCenterAnalytics.TrackEventServices(eventName, "FlightCard", null);
    }

    [RelayCommand]
    private async Task OnGoToFacility(FacilityViewModel facilityViewModel)
    {
        // Records which saved facility was opened, then opens its details with the flight's saved
        // list.
        AppCenterAnalytics.TrackEventFavouriteFacilities(FavouriteOpenedFacilityEvent, facilityViewModel.Name, contextIata);

        await NavigateToAsync(PageName.FacilityDetailsPage, new NavigationParameters
        {
            { NavParamKey.FacilityViewModel, FacilityDetailsPageModelNavParam(facilityViewModel) }
        });
    }

    [RelayCommand]
    private async Task GoToLostLuggage((BaggageHandler baggageHandler, Airline airline) result)
    {
        // A matched handler and airline from the lost-luggage offer open that handler's page;
        // otherwise the page listing all handlers at the context airport opens.
        if (result.baggageHandler != null && result.airline is not null)
        {
            TrackFlightCardSerivces("HandlerPage(HandlerPage)", Travel.Flight.Departure?.AirportIata);

            AppCenterAnalytics.TrackEventLostLuggage("HandlerPage(HandlerPage)", contextIata, "FlightCard - " + result.airline.Name, null, "FromFlightCard");
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { NavParamKey.LostLuggageBaggageHandler, new HandlerPageModel.HandlerNavParameters
                    {
                        Airline = result.airline,
                        BaggageHandler = result.baggageHandler,
                        Iata = contextIata
                    }
                }
            };
            await _navigationService.NavigateAsync(PageName.HandlerPage, navigationParameters);
        }
        else
        {
            TrackFlightCardSerivces("LostLuggagePage(LostLuggagePage)", Travel.Flight.Departure?.AirportIata);

            // Without a match the event records the first flight id's airline name as missing.
            AppCenterAnalytics.TrackEventLostLuggage("LostLuggagePage(LostLuggagePage)", contextIata, "Missing - " + Travel.Flight.FlightIds.First().AirlineName, null, "FromFlightCard");
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { NavParamKey.LostLuggageBaggageHandlers, new LostLuggagePageModel.LostLuggageNavParameters { BaggageHandlers = baggageHandlers, Iata = contextIata } }
            };
            await _navigationService.NavigateAsync(PageName.LostLuggagePage, navigationParameters);
        }
    }

    [RelayCommand]
    private async Task OnTripClicked(PublicTransportTripViewModel trip)
    {
        // The screen is locked for the 500 ms delay and the navigation, and unlocked afterwards.
        if (trip is null) return;

        IsLockingScreen = true;

        await Task.Delay(500);

        // Opens the saved trip with the flight's trip list and marks it as coming from the saved
        // transports.
        NavigationParameters navParams = new NavigationParameters
        {
            {
                NavParamKey.TripPlannerDetailDTO,
                new TripPlannerDetailPageModel.TripPlannerDetailDTO
                {
                    FromPlaceName = trip.FromPlaces,
                    ToPlaceName = trip.ToPlaces,
                    Trip = trip,
                    Query = trip.Query,
                    TransportsForFlight = Travel.Transports,
                    FromSavedTransport = true,
                }
            }
        };
        await NavigateToAsync(PageName.TripPlannerDetailPage, navParams);

        IsLockingScreen = false;
    }

    [RelayCommand]
    private void OnUserScrolledPage()
    {
        // Only the first scroll after Initialize is tracked.
        if (!userScrolled) TrackEventFlightCard("UserScrolled", contextIata);

        userScrolled = true;
    }

    [RelayCommand]
    private void OnRemoveTilesOnTime()
    {
        // Rebuilds the tiles so a changed RemoveTilesOnTime takes effect, unless the page has
        // already been destroyed.
        if (pageClosed)
            return;

        IsBusy = true;
        PopulateFlightCard();
    }

    [RelayCommand]
    private async Task OnDeleteFlight()
    {
        // The screen stays locked while the flight is deleted and is released on every path,
        // because every exception is caught.
        IsLockingScreen = true;
        try
        {
            var deleted = await DeleteFlightAsync(Travel);
            if (deleted)
            {
                // Navigates back before tracking; the KPI event carries the number of travels left
                // after the deletion.
                await _navigationService.GoBackAsync();
                TrackEventMyTravels("Delete followed flight");
                AppCenterAnalytics.TrackMyTravelsKPIEvent(AppCenterEventCategory.FlightCardRemove, _travelService.Get()?.Count ?? 0, Travel, contextIata);
            }
            else
            {
                // A delete that reports false and one that throws show the same alert.
                await _pageDialogService.DisplayAlertAsync(Strings.Error_Obs, Strings.Error_CouldNotDeleteFlights, Strings.Dialogs_OkLower);
            }
        }
        catch (Exception)
        {
            await _pageDialogService.DisplayAlertAsync(Strings.Error_Obs, Strings.Error_CouldNotDeleteFlights, Strings.Dialogs_OkLower);
        }
        IsLockingScreen = false;
    }

    /// <summary>
    /// Picks the gate, belt or check-in text by card type and availability. A travel card falls
    /// back from gate status to check-in, with "-" when neither exists; any other card shows the
    /// belt status or "-".
    /// </summary>
    private void SetTextStatuses()
    {
        if (Card.IsTravel && Card.Status.HasGateStatus)
        {
            BeltCheckinGateStatus = Card.Status.GateStatus;
        }
        else if (!Card.IsTravel && Card.Status.HasBeltStatus)
        {
            BeltCheckinGateStatus = Card.Status.BeltStatus;
        }
        else if (Card.IsTravel)
        {
            BeltCheckinGateStatus = Card.Status.HasCheckIn ? Strings.FlightPage_CheckInStatus + " " + Card.Status.CheckIn : "-";
        }
        else
        {
            BeltCheckinGateStatus = "-";
        }

        // The status banner is shown only when a time was replaced or the schedule changed, with
        // the status text in upper case. Otherwise the banner is hidden and FlightStatus keeps its
        // earlier text.
        HasFlightStatus = true;
        if (Card.Status.IsArrivalTimeReplaced || Card.Status.IsDepartureTimeReplaced)
        {
            FlightStatus = Card.Status.FlightStatus.ToUpper();
        }
        else if (Card.Status.IsArrivalScheduleChanged || Card.Status.IsDepartureScheduleChanged)
        {
            FlightStatus = Card.Status.FlightStatus.ToUpper();
        }
        else
        {
            HasFlightStatus = false;
        }
    }

    /// <summary>
    /// Clears every stored list of previous AI suggestions held in Settings, both the short lists
    /// and the full-text lists.
    /// </summary>
    private void ResetAllCaches()
    {
        Helpers.Settings.PrevAskedBooks.Clear();
        Helpers.Settings.PrevAskedBooksFullText.Clear();
        Helpers.Settings.PrevAskedMovies.Clear();
        Helpers.Settings.PrevAskedMoviesFullText.Clear();
        Helpers.Settings.PrevAskedActivities.Clear();
        Helpers.Settings.PrevAskedRestaurants.Clear();
        Helpers.Settings.PrevAskedRestaurantsFullText.Clear();
        Helpers.Settings.PrevAskedFacts.Clear();
    }

    public void TrackEventFlightCard(string eventName, string iata)
    {
        // Flight metadata is set right before each event so that the event carries it.
        SetupAnalyticsMetaData(iata);
        AppCenterAnalytics.TrackEventFlightCard(eventName);
    }

    private void TrackEventMyTravels(string eventName)
    {
        // Sends the event with -1 as its numeric value.
        AppCenterAnalytics.TrackEventMyTravels(eventName, -1);
    }

    private void SetupAnalyticsMetaData(string iata)
    {
        // Without a flight no metadata is set. Otherwise the date comes from the context end, and
        // the direction is sent as the enum name.
        if (Travel?.Flight is null) return;

        var flightDate = Travel.TravelContext.ToDirection() == Direction.Arrival ? Travel.Flight.Arrival?.FlightArrivalDateLocal : Travel.Flight.Departure?.FlightDepartureDateLocal;
        string direction = Travel.TravelContext.ToDirection().ToString();
        AppCenterAnalytics.SetupFlightMetaData(flightDate, direction, iata);
    }

    private void TrackFlightCardSerivces(string eventName, string iata)
    {
        SetupAnalyticsMetaData(iata);

        // Each service tap is recorded three times: as its own event, as traffic away from the
        // flight card, and as a service event. Each send clears the metadata, so it is set again.
        AppCenterAnalytics.TrackUserEvent(eventName, eventName);
        SetupAnalyticsMetaData(iata);
        AppCenterAnalytics.TrackUserEvent(FlightCardTraficToOther, eventName);
        SetupAnalyticsMetaData(iata);
        AppCenterAnalytics.TrackEventServices(eventName, PageName.FlightPage);
    }
}
