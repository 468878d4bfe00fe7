/*
 * Keeps the travels page's list of followed flights, rebuilt from the travel service's stored
 * travels as month sections of flight cards. The list is rebuilt by GetFlights, which runs when
 * data is loaded on appearance or on a connectivity change, and again whenever the service raises
 * Synced. A 60-second timer only starts a sync and does not touch the list itself. A flight id
 * saved in Settings.FlightFromLink is followed after the first load and on resume, with
 * _waitingForResult turning away a second call while one is running. Commands delete a card, open
 * a flight's details or open the search page to add a trip.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Devices;
using Prism.Navigation;
using Prism.Services;
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Enums;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Models;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using IxdaLix.Services.ShareService;
using IxdaLix.ViewModels;
using TaskExtension = IxdaLix.Extensions.TaskExtension;

namespace IxdaLix.Pages;

public partial class TravelsPageModel : TripsBasePageModel
{
    /// <summary>
    /// Stops repeated taps from opening the details page twice; it is set by GoToFlightDetails and
    /// cleared only when the page appears again.
    /// </summary>
    private bool _navigatingToFlightCard;
    private System.Timers.Timer _refreshTravelsTimer;

    private const int TIMER_TRAVELS_SEC = 60;

    private readonly IConnectivityService _connectivityService;
    private readonly IFlightWebService _flightWebService;
    private readonly IProfileCore _profileCore;
    /// <summary>
    /// True while a linked flight is being followed, because OnResume and PageAppearing can both
    /// start TryFollowFromLink.
    /// </summary>
    private bool _waitingForResult;

    [ObservableProperty]
    private List<FollowedFlightsModel> _futureTravelsWithEmptyElements;

    [ObservableProperty]
    private string _noTravelsTitle;

    [ObservableProperty]
    private int _futureTravelsListCount;

    [ObservableProperty]
    private bool _noFutureTravels;

    public TravelsPageModel(
        IConnectivityService connectivityService,
        IDeviceService deviceService,
        IFlightWebService flightWebService,
        IOptimizelyService optimizelyService,
        IProfileCore profileCore,
        IPageDialogService pageDialogService,
        IPushService pushService,
        IShareService shareService,
        ITravelService travelService,
        INavigationService navigationService,
        IWeatherService weatherService)
        : base(
            deviceService,
            pageDialogService,
            pushService,
            shareService,
            travelService,
            navigationService,
            optimizelyService,
            weatherService)
    {
        _connectivityService = connectivityService;
        _flightWebService = flightWebService;
        _profileCore = profileCore;
        // Each connectivity change reloads with the new state, so the error text and the list
        // follow the connection.
        _connectivityService.OnConnectionChange += async (_, e) =>
        {
            await InitData(e.IsConnected);
        };
        // A non-empty ErrorMessage in the sync result replaces the error text and leaves the list
        // as it was; otherwise the list is rebuilt from the stored travels.
        _travelService.Synced += (_, s) =>
        {
            GetFlights((s as TravelsSyncedEventArgs)!.ErrorMessage);
        };
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        if (DeviceInfo.Platform.Equals(DevicePlatform.Android))
        {
            _deviceService.SetTopBarColor(AlrevelColors.ColorToHex(AlrevelColors.alrevel_black));
        }

        // Starts true and is only recomputed when GetFlights builds the list.
        NoFutureTravels = true;
    }

    public override void OnResume()
    {
        base.OnResume();
        TryFollowFromLink().RunForget();
    }

    public override void PageAppearing(string pageName)
    {
        base.PageAppearing(pageName);
        _navigatingToFlightCard = false;
        // A new timer replaces the previous one on every appearance and fires every 60 seconds (60 * 1000 ms).
        // Elapsed runs on a thread pool thread, not the UI thread.
        _refreshTravelsTimer?.Dispose();
        _refreshTravelsTimer = new System.Timers.Timer(TIMER_TRAVELS_SEC * 1000);
        _refreshTravelsTimer.Elapsed += SyncFutureTravels;
        _refreshTravelsTimer.Start();

        InitDataThenFollowFromLink().RunForget();
    }

    /// <summary>
    /// The link is followed once the sync has stored the list: a sync still running would store its
    /// earlier copy of the list over the followed flight.
    /// </summary>
    private async Task InitDataThenFollowFromLink()
    {
        await InitData(_connectivityService.IsConnectedToInternet());
        await TryFollowFromLink();
    }

    public override void Destroy()
    {
        // Earlier timers were disposed when replaced, so only the current one is left.
        _refreshTravelsTimer?.Dispose();
        base.Destroy();
    }

    private async Task InitData(bool hasInternetParam)
    {
        // GetFlights runs before the network sync, so stored travels appear without waiting for
        // the server.
        ShowErrorMessage(hasInternetParam);
        GetFlights();
        await _travelService.Sync();
    }

    private async Task TryFollowFromLink()
    {
        // Nothing to do when no link id is stored or a follow is already running.
        if (Settings.FlightFromLink.NotPresent() || _waitingForResult)
        {
            return;
        }

        IsLockingScreen = _waitingForResult = true;
        await FollowFlightFromLink(Settings.FlightFromLink);
        // The id is cleared after every outcome that returns normally, including the error
        // dialogs, so a failed link is not tried again on the next resume.
        Settings.FlightFromLink = null;
        IsLockingScreen = _waitingForResult = false;
        // Starts a fresh sync so the newly followed flight reaches the list.
        SyncTravels().RunForget();
    }

    /// <summary>
    /// Matches the timer's Elapsed handler signature; the default arguments also allow calling it
    /// with no arguments.
    /// </summary>
    private void SyncFutureTravels(object sender = null, System.Timers.ElapsedEventArgs args = null)
    {
        _travelService.Sync().RunForget();
    }

    private void GetFlights(string message = null)
    {
        if (message.IsPresent())
        {
            ErrorMessage = message;
        }
        else
        {
            // With a connection the old error is cleared; without one, the existing message stays
            // above the stored list.
            if (hasInternet && message.NotPresent())
            {
                ErrorMessage = string.Empty;
            }

            FutureTravelsWithEmptyElements = ConvertAllTravelsToTravelCards();
            NoFutureTravels = !FutureTravelsWithEmptyElements.Any();
        }

        // Reset on both branches, so a refresh started by SyncTravels always ends here.
        IsRefreshing = false;
    }

    private List<FollowedFlightsModel> ConvertAllTravelsToTravelCards()
    {
        // Travels are sorted by UTC date before grouping, so groups come out in date order. A
        // travel whose card cannot be built is deleted from the service and dropped. Grouping uses
        // the month number alone: cards for Jan 5, Jan 20 and Feb 2 give a January group of two
        // and a February group of one.
        var ret = _travelService.Get()
            .OrderBy(travel => travel.GetUtcScopedDateTime())
            .Select(travel =>
            {
                try
                {
                    return new FlightTravelCardViewModel(travel);
                }
                catch (System.Exception)
                {
                    _travelService.Delete(travel);
                    return null;
                }
            })
            .Where(flightCard => flightCard != null)
            .ToList()
            .GroupBy(f => f.TravelDate.Month)
            .Select(gr => new FollowedFlightsModel(gr.FirstOrDefault()?.TravelDate.HumanIfThisMonthOrFuture("MMMM"),
                gr.ToList())).ToList();
        // A single section gets no header, since one month title would add nothing; an empty list
        // is left as it is.
        if (ret.Count == 1)
        {
            ret.FirstOrDefault().Name = string.Empty;
        }

        return ret;
    }

    [RelayCommand]
    private async Task SyncTravels()
    {
        // Cleared again by GetFlights when the sync result arrives through Synced.
        IsRefreshing = true;
        await _travelService.Sync();
    }

    private void TrackEventMyTravels(string eventName)
    {
        AppCenterAnalytics.TrackEventMyTravels(eventName, -1);
    }

    [RelayCommand]
    private async Task DeleteFlightAsync(FlightTravelCardViewModel travelCardView)
    {
        // A null card cannot be deleted, so the user sees the same failure dialog.
        if (travelCardView == null)
        {
            await ShowCouldNotDeleteFlightDialog();
            return;
        }

        try
        {
            // Marks the card busy while deleting; the finally block clears it whether the deletion
            // succeeds, fails or throws.
            travelCardView.IsDeletingCard = true;
            if (!await base.DeleteFlightAsync(travelCardView.Travel))
            {
                await ShowCouldNotDeleteFlightDialog();
            }
            else
            {
                TrackEventMyTravels("Delete followed flight");
                // The reported airport is the departure airport for departure travels and the
                // arrival airport otherwise; the count sent is the number of stored travels after
                // the deletion.
                var airportIata = travelCardView.Travel.TravelContext.ToDirection() == Direction.Departure
                    ? travelCardView.Travel.Flight.DepartureMetadata.Iata
                    : travelCardView.Travel.Flight.ArrivalMetadata.Iata;
                AppCenterAnalytics.TrackMyTravelsKPIEvent(AppCenterEventCategory.FlightCardRemove,
                    _travelService.Get()?.Count ?? 0, travelCardView.Travel, airportIata);
            }

            // Logged-in users sync with the server; otherwise the list is rebuilt from local
            // storage. This runs even after a failed deletion.
            if (_profileCore.IsUserLoggedIn())
            {
                await _travelService.Sync();
            }
            else
            {
                GetFlights();
            }
        }
        catch (System.Exception)
        {
            await ShowCouldNotDeleteFlightDialog();
        }
        finally
        {
            travelCardView.IsDeletingCard = false;
        }
    }

    private async Task ShowCouldNotDeleteFlightDialog()
    {
        await _pageDialogService.DisplayAlertAsync(Strings.Error_Obs, Strings.Error_CouldNotDeleteFlights,
            Strings.Dialogs_OkLower);
    }

    [RelayCommand]
    private async Task GoToFlightDetails(FlightTravelCardViewModel travelCard)
    {
        if (travelCard?.Travel == null || _navigatingToFlightCard)
        {
            return;
        }

        // Stays set until the page appears again, so taps made while the navigation is in progress
        // are ignored.
        _navigatingToFlightCard = true;
        NavigationParameters parameters = new NavigationParameters();
        parameters.Add(NavParamKey.FollowedTravel, travelCard.Travel);

        await NavigateToAsync(PageName.FlightPage, parameters);
    }

    [RelayCommand]
    private async Task AddTrip()
    {
        NavigationParameters parameters = new NavigationParameters();
        parameters.Add(NavParamKey.TravelContext, TravelContext.travel);
        await NavigateToAsync(PageName.SearchTravelPage, parameters);
    }

    private async Task FollowFlightFromLink(string flightId)
    {
        // followFlight is true here, so the new travel always gets TravelContext.travel.
        var followFlight = true;
        var formattedLegFlightItem = (await _flightWebService.FlightLeg(flightId));

        // A missing leg or a leg without an arrival date cannot be followed, so the general error
        // dialog is shown.
        if (formattedLegFlightItem == null)
        {
            await ShowUnableToFolloeGeneralErrorDialog();
            return;
        }

        if (formattedLegFlightItem?.Arrival?.FlightArrivalDate == null)
        {
            await ShowUnableToFolloeGeneralErrorDialog();
            return;
        }

        var travel = new Travel
        {
            Flight = formattedLegFlightItem,
            TravelContext = followFlight ? TravelContext.travel : TravelContext.travelinternational
        };

        var isFlightInFollowTimeRange = IsflightInFollowTimerange(formattedLegFlightItem);

        // The push subscription happens only when there is no early-bird flight, the travel is not
        // already followed, and the flight is in the follow window. Otherwise the out-of-range
        // message takes precedence, then the duplicate message. The general error is left for an
        // early-bird flight that is unique and in range.
        if (travel?.EarlyBirdFlight == null && IsTravelUnique(travel) && isFlightInFollowTimeRange)
        {
            await SubscribeToFlightPush(formattedLegFlightItem, travel, false);
        }
        else if (isFlightInFollowTimeRange == false)
        {
            await _pageDialogService.DisplayAlertAsync(Strings.SearchPage_FollowFlight_UnableToFollow, Strings.SearchPage_FollowFlight_OldFlight, Strings.Dialogs_OkLower);
        }
        else if (IsTravelUnique(travel) == false)
        {
            await _pageDialogService.DisplayAlertAsync(Strings.SearchPage_FollowFlight_AlreadyFollowing, string.Empty, Strings.Dialogs_OkLower);
        }
        else
        {
            await ShowUnableToFolloeGeneralErrorDialog();
        }
    }

    /// <summary>
    /// Shared by every follow-from-link failure that has no more specific message.
    /// </summary>
    private async Task ShowUnableToFolloeGeneralErrorDialog()
    {
        await _pageDialogService.DisplayAlertAsync(
            Strings.SearchPage_FollowFlight_UnableToFollow,
            Strings.SearchPage_FollowFlight_GeneralError,
            Strings.Dialogs_OkLower);
    }
}
