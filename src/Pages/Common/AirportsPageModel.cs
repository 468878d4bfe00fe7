/*
 * Backs an airport picker page. Initialize loads the favourite and full airport lists from the
 * airports service and builds the grouped Airports list, with a favourites group only when there
 * are favourites, followed by the all-airports group. FilterAirport narrows a copy of AllAirports
 * word by word into SearchResultAirports, and puts in one placeholder entry when nothing matches.
 * Each select command sets the IATA attribute on the optimizely service, stores the airport in
 * Settings.UserSelectedAirport and navigates back with the SelectedAirport flag. Toggling a
 * favourite writes Settings, syncs the matching AllAirports entry and rebuilds the groups.
 */
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Pages.Base;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;

namespace IxdaLix.Pages.Common
{
    public partial class AirportsPageModel : BaseContentPageModel
    {
        #region Fields
        /// <summary>
        /// Search terms are split on spaces only. RemoveEmptyEntries drops the empty pieces that
        /// runs of spaces would produce.
        /// </summary>
        private static readonly char[] separator = { ' ' };
        private readonly IAlrevelAirportsService _alrevelAirportService;
        #endregion

        #region Properties

        [ObservableProperty]
        private List<AlrevelAirport> _favouriteAirports;

        [ObservableProperty]
        private List<AlrevelAirport> _allAirports;

        [ObservableProperty]
        private List<AlrevelAirport> _searchResultAirports;

        [ObservableProperty]
        private List<Airports> _airports;

        #endregion

        /// <summary>
        /// The base class keeps the navigation and optimizely services, which the selection
        /// commands use as _navigationService and _optimizelyService.
        /// </summary>
        public AirportsPageModel(
            IAlrevelAirportsService alrevelAirportService,
            INavigationService navigationService,
            IOptimizelyService optimizelyService) : base(navigationService, optimizelyService)
        {
            _alrevelAirportService = alrevelAirportService;
        }

        /// <summary>
        /// Both lists must be loaded before the groups are built. FilterAirport and
        /// AddOrRemoveToFavourites read AllAirports, so they rely on Initialize having run first.
        /// </summary>
        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            FavouriteAirports = _alrevelAirportService.GetFavouriteAirports();
            AllAirports = _alrevelAirportService.GetAllAirports();

            Airports = new List<Airports>();
            // With no favourites the grouped list holds only the all-airports group.
            if (FavouriteAirports.Count > 0)
            {
                Airports.Add(new Airports(
                    Resources.Strings.Strings.AirportsPage_FavouriteAirports,
                    FavouriteAirports));
            }
            Airports.Add(new Airports(
                    Resources.Strings.Strings.AirportsPage_AllAirports,
                    AllAirports
                ));

            // Starts the search results empty so no results show before the first filter.
            SearchResultAirports = new List<AlrevelAirport>();
        }

        public override void PageAppearing(string pageName)
        {
            base.PageAppearing(pageName);
        }

        #region RelayCommands

        [RelayCommand]
        private void FilterAirport(string searchTerm)
        {
            // Results are cleared first, so a term that is not present leaves an empty list rather
            // than the previous results.
            SearchResultAirports = new List<AlrevelAirport>();
            if (searchTerm.NotPresent())
            {
                return;
            }

            List<string> searchWordsList = searchTerm.ToNormalizedString()
                .Split(separator, StringSplitOptions.RemoveEmptyEntries)
                .ToList();

            // If the split yields no words, result starts empty and the placeholder below is
            // shown.
            List<AlrevelAirport> result = searchWordsList.Count > 0 ? AllAirports.ToList() : new();

            // Each word narrows the previous result, so an airport is kept only if its combined
            // text contains every word. For "New York", the airports containing "New" are filtered
            // again to those also containing "York". Each word is also tracked as a search event.
            foreach (var word in searchWordsList)
            {
                AppAnalytics.AppCenterAnalytics.TrackSearchEventAirports(word);
                result = result.Where(airport => $"{airport.Name} {airport.ListName} {airport.ShortName} {airport.Iata} {airport.CommonName}"
                    .ContainsStrNorm(word, true)).ToList();
            }

            // The placeholder uses the no-result header as its Name, with nulls and -1 values.
            // SelectAirportFromSearch recognises it by that Name and ignores taps on it.
            if (result.Count == 0)
            {
                result.Add(new AlrevelAirport(
                    Resources.Strings.Strings.Error_NoResult_Header,
                    null,
                    null,
                    -1,
                    -1,
                    -1,
                    false,
                    null,
                    null,
                    null,
                    false,
                    AirportType.Airport,
                    false,
                    null));
            }

            SearchResultAirports = result;
        }

        [RelayCommand]
        private void ClearSearchList()
        {
            SearchResultAirports = new List<AlrevelAirport>();
            AppAnalytics.AppCenterAnalytics.TrackEventAirports("ClearSearchList");
        }

        [RelayCommand]
        private async Task SelectAirport(AlrevelAirport airport)
        {
            _optimizelyService.SetIataAttribute(airport.Iata);
            AppAnalytics.AppCenterAnalytics.TrackEventAirports("SelectAirportFromFullList");
            AppAnalytics.AppCenterAnalytics.TrackEventAirports("SelectAirportFromFullList: " + airport.Name);
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add(NavParamKey.SelectedAirport, true);
            // The selection is stored in Settings before navigating back, so the previous page can
            // read it when it receives the SelectedAirport flag.
            Settings.UserSelectedAirport = airport;
            await _navigationService.GoBackAsync(parameters);
        }

        [RelayCommand]
        private async Task SelectFromFavAirport(AlrevelAirport airport)
        {
            _optimizelyService.SetIataAttribute(airport.Iata);
            AppAnalytics.AppCenterAnalytics.TrackEventAirports("SelectAirportFromFavouriteList");
            AppAnalytics.AppCenterAnalytics.TrackEventAirports("SelectAirportFromFavouriteList: " + airport.Name);
            Settings.UserSelectedAirport = airport;
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add(NavParamKey.SelectedAirport, true);
            await _navigationService.GoBackAsync(parameters);
        }

        [RelayCommand]
        private async Task SelectAirportFromSearch(AlrevelAirport airport)
        {
            // Any entry whose Name equals the no-result header is ignored, and no navigation
            // happens.
            if (string.Compare(airport.Name, Resources.Strings.Strings.Error_NoResult_Header) != 0)
            {
                _optimizelyService.SetIataAttribute(airport.Iata);
                AppAnalytics.AppCenterAnalytics.TrackEventAirports("SelectAirportFromSearch: " + airport.Name);

                Settings.UserSelectedAirport = airport;
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add(NavParamKey.SelectedAirport, true);
                await _navigationService.GoBackAsync(parameters);
            }
        }

        [RelayCommand]
        private void AddOrRemoveToFavourites(AlrevelAirport airport)
        {
            // A null favourites setting is treated as an empty list.
            List<AlrevelAirport> favs = Settings.FavouriteAirports ?? new List<AlrevelAirport>();
            // Favourites are matched by Name, so every saved entry with the same Name is removed
            // together.
            if (favs.Exists(a => a.Name == airport.Name))
            {
                favs.RemoveAll(a => a.Name == airport.Name);
                AppAnalytics.AppCenterAnalytics.TrackEventAirports("RemoveFromFavourites: " + airport.Name);
            }
            else
            {
                favs.Add(airport);
                AppAnalytics.AppCenterAnalytics.TrackEventAirports("AddToFavourites: " + airport.Name);
            }

            // The passed airport's flag is flipped in both branches. The entry in AllAirports is
            // found by Iata and may be a different instance, so its flag is set to match.
            airport.Favourite = !airport.Favourite;
            AlrevelAirport? allAirport = AllAirports.FirstOrDefault(a => a.Iata.Equals(airport.Iata));
            if (allAirport != null)
            {
                allAirport.Favourite = airport.Favourite;
            }

            // The unsorted list is persisted, which keeps insertion order in Settings.
            Settings.FavouriteAirports = favs;

            // The displayed favourites are a copy sorted by Name.
            FavouriteAirports = favs.OrderBy(a => a.Name).ToList();

            // Rebuilds the groups the same way Initialize does: the favourites group comes first
            // when there is at least one favourite.
            Airports = FavouriteAirports.Count switch
            {
                > 0 => new List<Airports> {
                    new(Resources.Strings.Strings.AirportsPage_FavouriteAirports, FavouriteAirports),
                    new(Resources.Strings.Strings.AirportsPage_AllAirports, AllAirports)
                },
                0 => new List<Airports>
                {
                    new(Resources.Strings.Strings.AirportsPage_AllAirports, AllAirports)
                },
                _ => Airports
            };
        }
        #endregion
    }
}
