using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Devices.Sensors;
using Prism.Navigation;
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Enums;
using IxdaLix.Exceptions;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Pages.Base;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using IxdaLix.Services.Entur;
using IxdaLix.Services.Enums;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels.Entur;

namespace IxdaLix.Pages
{
    /// <summary>
    /// Public transport to or from an airport: the user's stop is searched (or picked from the
    /// recently used ones), its next departures are shown, and trips between it and the airport are
    /// searched for a date and time, departing then or arriving by then. With Direction.Arrival the
    /// trip goes from the airport, otherwise to it.
    /// </summary>
    public partial class TripPlannerSearchPageModel : BaseContentPageModel
    {
        private const int numTripPatterns = 10;
        private const int maxLastUsedStations = 5;
        private const double searchFontSize = 23;
        private const double resultFontSize = 17;

        private readonly IEnTurService _enTurService;
        private readonly IAlrevelAirportsService _alrevelAirportsService;

        private StopViewModel airportStop;
        private StopViewModel selectedStop;
        private bool airportIsFrom;
        private bool editingStop;
        private string lastStopSearch;
        private List<PublicTransportTripViewModel> transportsForFlight;

        [ObservableProperty]
        private bool _isNotInEditContext = true;

        [ObservableProperty]
        private bool _showCloseButton;

        [ObservableProperty]
        private bool _dateSelectMode;

        [ObservableProperty]
        private bool _fromIsInEditMode;

        [ObservableProperty]
        private bool _toIsInEditMode;

        [ObservableProperty]
        private bool _toPlaceIsVisible;

        [ObservableProperty]
        private bool _hasNextDepartures;

        [ObservableProperty]
        private bool _showSearchedStations;

        [ObservableProperty]
        private bool _stopSearchError;

        [ObservableProperty]
        private bool _showTrips;

        [ObservableProperty]
        private bool _hasError;

        [ObservableProperty]
        private bool _isContextDeparture = true;

        [ObservableProperty]
        private bool _showDatePicker;

        [ObservableProperty]
        private GridLength _suggestionLastUsedTitleRow;

        [ObservableProperty]
        private GridLength _suggestionLastUsedListRow;

        [ObservableProperty]
        private GridLength _lastUpdatedRow;

        [ObservableProperty]
        private double _selectedStopPlaceFontSize = searchFontSize;

        [ObservableProperty]
        private int _searchListRow = 1;

        [ObservableProperty]
        private int _searchListRowSpan = 7;

        [ObservableProperty]
        private int _timerRowSpan = 2;

        [ObservableProperty]
        private string _fromPlace;

        [ObservableProperty]
        private string _toPlace;

        [ObservableProperty]
        private string _nextDeparturesLabel;

        [ObservableProperty]
        private string _nextDeparturesLatUpdated;

        [ObservableProperty]
        private string _stopSearchErrorMessage;

        [ObservableProperty]
        private string _errorMessageHeader;

        [ObservableProperty]
        private Color _emptyMessageUnderline;

        [ObservableProperty]
        private DateTime _fullSelectedDate = DateTime.Now;

        [ObservableProperty]
        private DateTime _selectedDate = DateTime.Today;

        [ObservableProperty]
        private DateTime _minStartDate = DateTime.Today;

        [ObservableProperty]
        private DateTime _maxEndDate = DateTime.Today.AddMonths(3);

        [ObservableProperty]
        private List<StopViewModel> _suggestedLastUsedStations;

        [ObservableProperty]
        private List<StopViewModel> _searchedStations;

        [ObservableProperty]
        private List<DepartureViewModel> _nextDepartures;

        [ObservableProperty]
        private List<PublicTransportTripViewModel> _trips;

        public TripPlannerSearchPageModel(IEnTurService enTurService,
                                          IAlrevelAirportsService alrevelAirportsService,
                                          INavigationService navigationService,
                                          IOptimizelyService optimizelyService)
            : base(navigationService, optimizelyService)
        {
            _enTurService = enTurService;
            _alrevelAirportsService = alrevelAirportsService;
        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            var dto = parameters.GetValue<TripPlannerSearchPageDTO>(NavParamKey.TripPlannerSearchPageDTO);
            if (dto is null)
            {
                return;
            }

            transportsForFlight = dto.TransportsForFlight;
            airportIsFrom = dto.Direction == Direction.Arrival;
            // Going to a departure, the trip should arrive by the chosen time.
            IsContextDeparture = dto.Direction != Direction.Departure;
            if (dto.TravelDate > DateTime.Now)
            {
                FullSelectedDate = dto.TravelDate.Value;
                SelectedDate = FullSelectedDate.Date;
            }

            var iata = dto.Direction == Direction.Departure ? dto.DepartureIata : dto.ArrivalIata;
            var airport = _alrevelAirportsService.Airport(iata);
            if (airport is not null)
            {
                airportStop = new StopViewModel
                {
                    EnTurId = _alrevelAirportsService.GetEnTurAirportNonFlightsStationID(iata),
                    Label = airport.Name,
                    Location = new Location(airport.Latitude, airport.Longitude),
                    Categories = new List<Category> { Category.Airport }
                };
            }

            SetLastUsedStations(Settings.LastUsedStationsEnTur);
            ResetToStopSearch();
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // A trip saved to the flight on the detail page goes on to the flight page.
            if (parameters.ContainsKey(NavParamKey.TransportAddedToFlight))
            {
                GoBack(parameters).RunForget();
            }
        }

        [RelayCommand]
        private async Task GoBackOrReset()
        {
            if (DateSelectMode)
            {
                DateSelectMode = false;
                return;
            }

            if (!IsNotInEditContext || selectedStop is not null || ShowTrips)
            {
                ResetToStopSearch();
                return;
            }

            await GoBack();
        }

        [RelayCommand]
        private void ClearSearchText()
        {
            if (!editingStop)
            {
                return;
            }

            SetUserPlace(string.Empty);
        }

        /// <summary>
        /// Runs on every change of either entry's text; only the user's own entry, while it is
        /// being edited, searches. The answer to an older text than the last one is dropped.
        /// </summary>
        [RelayCommand(AllowConcurrentExecutions = true)]
        private async Task SearchForStops(string text)
        {
            if (!editingStop)
            {
                return;
            }

            lastStopSearch = text;
            if (text.NotPresent())
            {
                SearchedStations = new List<StopViewModel>();
                ShowSearchedStations = false;
                StopSearchError = false;
                IsNotInEditContext = true;
                ShowCloseButton = false;
                return;
            }

            IsNotInEditContext = false;
            ShowCloseButton = true;
            List<StopViewModel> stops;
            string error = null;
            try
            {
                var stations = await _enTurService.GetStations(text);
                stops = stations?.Features.OrEmptyIfNull().Select(ToStop).ToList() ?? new List<StopViewModel>();
                if (!stops.Any())
                {
                    error = Strings.TripPlanner_NoStationsResultDescription;
                }
            }
            catch (Exception ex)
            {
                stops = new List<StopViewModel>();
                error = ex is NoInternetException ? Strings.Error_NoInternet_TextShort : Strings.TripPlanner_CouldNotFetchStation;
                this.AppCenterCrashReport(nameof(SearchForStops), ex);
            }

            if (text != lastStopSearch || !editingStop)
            {
                return;
            }

            SearchedStations = stops;
            StopSearchErrorMessage = error;
            StopSearchError = error is not null;
            ShowSearchedStations = true;
        }

        /// <summary>
        /// From the search list or the recently used stops: the stop becomes the user's end of the
        /// trip and the first of the recently used stops, its next departures load, and the date
        /// and time choice opens.
        /// </summary>
        [RelayCommand]
        private async Task StationSelected(StopViewModel stop)
        {
            if (stop is null)
            {
                return;
            }

            AppCenterAnalytics.TrackEventTripPlanner("StationSelected", stop.Label);
            selectedStop = stop;
            editingStop = false;
            // Set before the edit modes end, so the page opens the date panel instead of closing the To entry.
            DateSelectMode = true;
            FromIsInEditMode = false;
            ToIsInEditMode = false;
            SetUserPlace(stop.Label);
            SetAirportPlace();
            ToPlaceIsVisible = true;
            SelectedStopPlaceFontSize = resultFontSize;
            ShowSearchedStations = false;
            StopSearchError = false;
            ShowTrips = false;
            HasError = false;
            IsNotInEditContext = false;
            ShowCloseButton = true;

            var lastUsed = Settings.LastUsedStationsEnTur ?? new List<StopViewModel>();
            lastUsed.RemoveAll(s => s.EnTurId == stop.EnTurId);
            stop.LastUsed = true;
            lastUsed.Insert(0, stop);
            lastUsed = lastUsed.Take(maxLastUsedStations).ToList();
            Settings.LastUsedStationsEnTur = lastUsed;
            SetLastUsedStations(lastUsed);

            IsBusy = true;
            await LoadNextDepartures();
            IsBusy = false;
        }

        [RelayCommand]
        private async Task RefreshNextRoutesFromStation()
        {
            IsRefreshing = true;
            if (selectedStop is not null && !ShowTrips)
            {
                await LoadNextDepartures();
            }
            IsRefreshing = false;
        }

        [RelayCommand]
        private void SetContextDeparture() => IsContextDeparture = true;

        [RelayCommand]
        private void SetContextArrival() => IsContextDeparture = false;

        /// <summary>
        /// Trips between the chosen stop and the airport, leaving at the chosen time or (arrival
        /// context) arriving by it.
        /// </summary>
        [RelayCommand]
        private async Task SearchTrip()
        {
            if (selectedStop is null || airportStop is null)
            {
                return;
            }

            DateSelectMode = false;
            HasNextDepartures = false;
            LastUpdatedRow = 0;
            NextDeparturesLatUpdated = string.Empty;
            HasError = false;
            IsBusy = true;

            var from = airportIsFrom ? airportStop : selectedStop;
            var to = airportIsFrom ? selectedStop : airportStop;
            var query = EnTurHelper.GetRouteQuery(from, to, numTripPatterns, FullSelectedDate.ToString("yyyy-MM-ddTHH:mm:sszzz"), !IsContextDeparture);
            AppCenterAnalytics.TrackEventTripPlanner("SearchTrip", $"{from.Label} - {to.Label}");
            try
            {
                var response = await _enTurService.Query<TripResponse>(query);
                Trips = response?.Trip?.TripPatterns.OrEmptyIfNull()
                    .Where(p => p.Legs.AnyWithNullCheck())
                    .Select(p => new PublicTransportTripViewModel(p) { Query = query })
                    .ToList();
                ShowTrips = Trips.Any();
                if (!ShowTrips)
                {
                    ShowEmptyMessage(Strings.TripPlanner_NoSearchResult, Strings.TripPlanner_NoSearchResultDescription, AlrevelColors.alrevel_mellomGra);
                }
            }
            catch (Exception ex)
            {
                Trips = new List<PublicTransportTripViewModel>();
                ShowTrips = false;
                ShowEmptyMessage(Strings.TripPlanner_NoSearchResult,
                    ex is NoInternetException ? Strings.Error_NoInternet_TextShort : Strings.TripPlanner_CouldNotFetchRoute,
                    AlrevelColors.alrevel_varselRod);
                this.AppCenterCrashReport(nameof(SearchTrip), ex);
            }
            IsBusy = false;
        }

        [RelayCommand]
        private async Task TripClicked(object item)
        {
            if (item is not PublicTransportTripViewModel trip)
            {
                return;
            }

            await NavigateToAsync(PageName.TripPlannerDetailPage, new NavigationParameters
            {
                {
                    NavParamKey.TripPlannerDetailDTO, new TripPlannerDetailPageModel.TripPlannerDetailDTO
                    {
                        FromPlaceName = trip.FromPlaces,
                        ToPlaceName = trip.ToPlaces,
                        Trip = trip,
                        Query = trip.Query,
                        TransportsForFlight = transportsForFlight,
                        FromSavedTransport = false
                    }
                }
            });
        }

        private async Task LoadNextDepartures()
        {
            var stop = selectedStop;
            try
            {
                var board = await _enTurService.Query<StationBoardResponse>(EnTurHelper.GetStationBoardQuery(stop.EnTurId, DateTime.Now));
                if (stop != selectedStop || ShowTrips)
                {
                    return;
                }

                NextDepartures = board?.StopPlace?.EstimatedCalls.OrEmptyIfNull().Select(ToDeparture).ToList();
                HasNextDepartures = NextDepartures.Any();
                HasError = false;
            }
            catch (Exception ex)
            {
                if (stop != selectedStop || ShowTrips)
                {
                    return;
                }

                NextDepartures = new List<DepartureViewModel>();
                HasNextDepartures = false;
                ShowEmptyMessage(Strings.TripPlanner_NextDepartures,
                    ex is NoInternetException ? Strings.Error_NoInternet_TextShort : Strings.TripPlanner_CouldNotFetchStation,
                    AlrevelColors.alrevel_varselRod);
                this.AppCenterCrashReport(nameof(LoadNextDepartures), ex);
            }

            NextDeparturesLabel = $"{Strings.TripPlanner_NextDeparturesFrom} {stop.Label}";
            NextDeparturesLatUpdated = HasNextDepartures ? $"{Strings.TripPlanner_LastUpdated} {DateTime.Now:HH\\:mm}" : string.Empty;
            LastUpdatedRow = HasNextDepartures ? 20 : 0;
        }

        /// <summary>
        /// Back to typing the user's stop: nothing chosen, no departures or trips; the airport's
        /// end is shown in the other entry.
        /// </summary>
        private void ResetToStopSearch()
        {
            selectedStop = null;
            DateSelectMode = false;
            ShowTrips = false;
            Trips = new List<PublicTransportTripViewModel>();
            HasNextDepartures = false;
            NextDepartures = new List<DepartureViewModel>();
            NextDeparturesLatUpdated = string.Empty;
            LastUpdatedRow = 0;
            HasError = false;
            ShowSearchedStations = false;
            StopSearchError = false;
            SelectedStopPlaceFontSize = searchFontSize;
            IsNotInEditContext = true;
            ShowCloseButton = false;

            SetAirportPlace();
            editingStop = true;
            FromIsInEditMode = !airportIsFrom;
            ToIsInEditMode = airportIsFrom;
            ToPlaceIsVisible = airportIsFrom;
            SearchListRow = airportIsFrom ? 2 : 1;
            SearchListRowSpan = airportIsFrom ? 6 : 7;
            SetUserPlace(string.Empty);
        }

        private void SetAirportPlace()
        {
            if (airportIsFrom)
            {
                FromPlace = airportStop?.Label;
            }
            else
            {
                ToPlace = airportStop?.Label;
            }
        }

        private void SetUserPlace(string text)
        {
            if (airportIsFrom)
            {
                ToPlace = text;
            }
            else
            {
                FromPlace = text;
            }
        }

        private void SetLastUsedStations(List<StopViewModel> stations)
        {
            SuggestedLastUsedStations = stations.OrEmptyIfNull().ToList();
            SuggestionLastUsedTitleRow = SuggestedLastUsedStations.Count > 0 ? 35 : 0;
            SuggestionLastUsedListRow = SuggestedLastUsedStations.Count > 0 ? 45 : 0;
        }

        private void ShowEmptyMessage(string header, string message, Color underline)
        {
            ErrorMessageHeader = header;
            ErrorMessage = message;
            EmptyMessageUnderline = underline;
            HasError = true;
        }

        private static StopViewModel ToStop(StationFeature feature)
        {
            var coordinates = feature.Geometry?.Coordinates;
            return new StopViewModel
            {
                EnTurId = feature.Properties?.Id,
                Label = feature.Properties?.Label,
                Location = coordinates?.Count > 1 ? new Location(coordinates[1], coordinates[0]) : null,
                Categories = feature.Properties?.Category ?? new List<Category>()
            };
        }

        private static DepartureViewModel ToDeparture(EstimatedCall call)
        {
            var line = call.ServiceJourney?.JourneyPattern?.Line;
            return new DepartureViewModel
            {
                IconName = line?.TransportMode.GetTransportIcon(),
                DepartureTime = call.ExpectedDepartureTime.ToString("HH\\:mm"),
                PublicCode = $"{line?.PublicCode} ",
                PublicCodeBackColour = line?.Presentation?.Colour,
                PublicCodeTextColour = line?.Presentation?.TextColour,
                FrontText = $"{call.DestinationDisplay?.FrontText} ",
                ContractorName = line?.Authority?.Name
            };
        }

        /// <summary>
        /// Navigation payload for this page. The airport is DepartureIata for Direction.Departure,
        /// otherwise ArrivalIata. TransportsForFlight is the flight's saved trips, or null when the
        /// page is not opened for a flight.
        /// </summary>
        public class TripPlannerSearchPageDTO
        {
            public string ArrivalIata { get; set; }
            public string DepartureIata { get; set; }
            public Direction Direction { get; set; }
            public List<PublicTransportTripViewModel> TransportsForFlight { get; set; }
            public DateTime? TravelDate { get; set; }
        }
    }
}
