/*
 * Lists the airlines served by the baggage handlers passed in on navigation, filters them by typed
 * text, and opens the handler page for the chosen airline. Initialize stores the full airline list
 * and the IATA code, which filtering, selection and analytics then use. The bound Airlines
 * property is always reassigned to the full list or a filtered copy rather than changed in place.
 */
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Pages.Base;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;

namespace IxdaLix.Pages
{
    public partial class LostLuggagePageModel : BaseContentPageModel
    {
        /// <summary>
        /// Full airline list behind the filter; Airlines is set to this list or to a filtered copy
        /// of it.
        /// </summary>
        List<Airline> airlines = [];
        List<BaggageHandler> handlers = [];
        private string iata;

        [ObservableProperty] List<Airline> _airlines;
        [ObservableProperty] string _flightFilterText;

        public LostLuggagePageModel(INavigationService navigationService, IOptimizelyService optimizelyService) : base(navigationService, optimizelyService)
        {
        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            var navParameters = parameters.GetValue<LostLuggageNavParameters>(NavParamKey.LostLuggageBaggageHandlers);

            if (navParameters != null) {
                handlers = navParameters.BaggageHandlers;
                // Distinct uses Airline's default equality, so an airline listed by several
                // handlers collapses to one entry only if that type defines equality.
                airlines = handlers.SelectMany(bh => bh.Airlines).Distinct().ToList();
                Airlines = airlines;
                iata = navParameters.Iata;
            }

            TrackLostLuggageEvent(AppCenterEventCategory.LostLuggageOpened);
        }

        [RelayCommand]
        async Task AirlineSelected(Airline airline)
        {
            if (airline is null) return;

            // Matched by name, so the first handler that lists an airline with that name wins;
            // handler is null when none does.
            var handler = handlers.FirstOrDefault(h => h.Airlines.Any(a => a.Name == airline.Name));
            var navigationParameters = new NavigationParameters {
                {
                    NavParamKey.LostLuggageBaggageHandler, new HandlerPageModel.HandlerNavParameters()
                    {
                        Airline = airline,
                        BaggageHandler = handler,
                        Iata = iata
                    }
                }
            };

            TrackLostLuggageEvent(AppCenterEventCategory.LostLuggageSelectedAirline, airline.Name);

            await _navigationService.NavigateAsync(PageName.HandlerPage, navigationParameters);
        }

        internal class LostLuggageNavParameters
        {
            public List<BaggageHandler> BaggageHandlers { get; set; }
            public string Iata { get; set; }
        }

        [RelayCommand]
        void FilterTextChanged(string fullSearchTerm)
        {
            // When NotPresent reports no text, the full list is restored.
            if (fullSearchTerm.NotPresent()) 
            {
                Airlines = airlines;
                return;
            }

            fullSearchTerm = fullSearchTerm.ToLower();
            foreach (var searchstring in fullSearchTerm.ToNormalizedString().Split([' '], StringSplitOptions.RemoveEmptyEntries).ToList())
            {
                var searchTerm = searchstring;
                // A word such as sk123 matches and is cut to sk, so it filters by airline code
                // instead of flight number.
                if (searchstring.Length >= 3 && System.Text.RegularExpressions.Regex.IsMatch(searchstring, @"sk\s?\d+"))
                    searchTerm = searchstring.Substring(0, 2);// remove numbers

                // Searches the name and the IATA code joined by a space, with leading zeros
                // stripped from the term.
                Airlines = [.. airlines.Where(a => (a.Name + " " + a.Iata).ContainsStrNorm(searchTerm.TrimStart('0')))];
            }
        }

        [RelayCommand]
        void ClearFilter()
        {
            FlightFilterText = string.Empty;

            if (airlines is not null)
                Airlines = airlines;
        }

        void TrackLostLuggageEvent(string eventName, string airlinename = null)
        {
            // Each event carries the IATA code, which stays null if Initialize received no
            // parameters.
            AppCenterAnalytics.TrackEventLostLuggage(eventName, iata, airlinename);
        }
    }
}
