using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using Prism.Services;
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Pages.Base;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using IxdaLix.ViewModels.Entur;

namespace IxdaLix.Pages
{
    /// <summary>
    /// One trip in full: the map, the legs with times, lines, stops and notices, and, when opened
    /// for a flight, saving the trip to the flight or removing it from it.
    /// </summary>
    public partial class TripPlannerDetailPageModel : BaseContentPageModel
    {
        private readonly IPageDialogService _pageDialogService;

        private PublicTransportTripViewModel trip;
        private List<PublicTransportTripViewModel> transportsForFlight;
        private bool isAddedToTravel;

        [ObservableProperty]
        private List<EnTurTripBasicLegInfo> _legs;

        [ObservableProperty]
        private bool _showSaveButton;

        [ObservableProperty]
        private string _saveButtonText;

        public TripPlannerDetailPageModel(IPageDialogService pageDialogService,
                                          INavigationService navigationService,
                                          IOptimizelyService optimizelyService)
            : base(navigationService, optimizelyService)
        {
            _pageDialogService = pageDialogService;
        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            var dto = parameters.GetValue<TripPlannerDetailDTO>(NavParamKey.TripPlannerDetailDTO);
            if (dto?.Trip is null)
            {
                return;
            }

            trip = dto.Trip;
            transportsForFlight = dto.TransportsForFlight;
            Title = dto.FromPlaceName + dto.ToPlaceName;
            Legs = trip.EnTurRouteBasicLegInfo;
            // Opened from the flight's saved trips it is saved; otherwise it is when the flight's
            // list holds the same trip (same query and start).
            isAddedToTravel = dto.FromSavedTransport || transportsForFlight?.Any(IsThisTrip) == true;
            ShowSaveButton = transportsForFlight is not null;
            SaveButtonText = isAddedToTravel ? Strings.TripPlanner_RemoveTravel : Strings.TripPlanner_SaveTravel;
        }

        /// <summary>
        /// Adds the trip to the flight's list or removes it, confirms, and goes back with the
        /// changed list, which the flight page stores.
        /// </summary>
        [RelayCommand]
        private async Task SaveOrRemoveTravel()
        {
            if (!isAddedToTravel)
            {
                transportsForFlight.Add(trip);
                AppCenterAnalytics.TrackEventTripPlanner("SavedTrip", trip.ToFromPlaces);
                await _pageDialogService.DisplayAlertAsync(Strings.TripPlanner_TripAddedDialogTitle, Strings.TripPlanner_TripAddedDialogDesc, Strings.TripPlanner_TripAddedDialogBtn);
            }
            else
            {
                transportsForFlight.RemoveAll(IsThisTrip);
                AppCenterAnalytics.TrackEventTripPlanner("RemovedTrip", trip.ToFromPlaces);
                await _pageDialogService.DisplayAlertAsync(Strings.TripPlanner_TripRemovedDialogTitle, Strings.TripPlanner_TripRemovedDialogDesc, Strings.TripPlanner_TripAddedDialogBtn);
            }

            isAddedToTravel = !isAddedToTravel;
            await GoBack(new NavigationParameters
            {
                { NavParamKey.TransportAddedToFlight, transportsForFlight }
            });
        }

        private bool IsThisTrip(PublicTransportTripViewModel saved) =>
            saved == trip || (saved.Query == trip.Query && saved.TravelDate == trip.TravelDate);

        /// <summary>
        /// Navigation payload for this page. TransportsForFlight is the flight's list of saved
        /// trips (changed in place), or null when no flight is involved.
        /// </summary>
        public class TripPlannerDetailDTO
        {
            public string FromPlaceName { get; set; }
            public string ToPlaceName { get; set; }
            public string Query { get; set; }
            public PublicTransportTripViewModel Trip { get; set; }
            public List<PublicTransportTripViewModel> TransportsForFlight { get; set; }
            public bool FromSavedTransport { get; set; }
        }
    }
}
