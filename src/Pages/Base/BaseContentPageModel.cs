using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using Microsoft.Maui.Graphics;
using Prism.AppModel;
using Prism.Navigation;

namespace IxdaLix.Pages.Base
{
    /// <summary>
    /// Base of the page models: navigation, the busy and error state every page shows, the current
    /// weather for an airport, and the navigation and page lifecycle calls the page models override.
    /// </summary>
    public partial class BaseContentPageModel : ObservableObject, IInitialize, IInitializeAsync, INavigationAware, IDestructible, IApplicationLifecycleAware, IPageLifecycleAware
    {
        protected readonly INavigationService _navigationService;
        protected readonly IOptimizelyService _optimizelyService;
        protected readonly IWeatherService _weatherService;

        protected bool hasInternet = true;

        [ObservableProperty]
        bool _isBusy;

        [ObservableProperty]
        bool _isLockingScreen;

        [ObservableProperty]
        bool _isRefreshing;

        [ObservableProperty]
        string _errorMessage;

        [ObservableProperty]
        string _errorHeader;

        [ObservableProperty]
        string _title;

        [ObservableProperty]
        Color _headerUnderlineColor;

        [ObservableProperty]
        string _degrees;

        [ObservableProperty]
        string _degreesAutomationText;

        [ObservableProperty]
        string _weatherIcon;

        [ObservableProperty]
        string _weatherName;

        public BaseContentPageModel(INavigationService navigationService, IOptimizelyService optimizelyService)
        {
            _navigationService = navigationService;
            _optimizelyService = optimizelyService;
        }

        public BaseContentPageModel(INavigationService navigationService, IOptimizelyService optimizelyService, IWeatherService weatherService)
            : this(navigationService, optimizelyService)
        {
            _weatherService = weatherService;
        }

        public virtual void Initialize(INavigationParameters parameters)
        {
        }

        public virtual Task InitializeAsync(INavigationParameters parameters) => Task.CompletedTask;

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public virtual void Destroy()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnSleep()
        {
        }

        public virtual void PageAppearing(string pageName) => AppCenterAnalytics.TrackPage(pageName);

        public virtual void PageDisappearing()
        {
        }

        [RelayCommand]
        public async Task GoBack(INavigationParameters parameters = null) => await _navigationService.GoBackAsync(parameters);

        public async Task GoBackToRoot() => await _navigationService.GoBackToRootAsync();

        public async Task NavigateToAsync(string uri, INavigationParameters parameters = null) => await _navigationService.NavigateAsync(uri, parameters);

        public void ShowErrorMessage(bool hasInternet)
        {
            this.hasInternet = hasInternet;
            ErrorMessage = hasInternet ? string.Empty : Strings.Error_NoInternet_TextShort;
        }

        /// <summary>
        /// Shows the airport's current weather; with no weather to be had the fields are emptied.
        /// </summary>
        public async Task GetWeatherForAirport(AlrevelAirport airport)
        {
            var weather = airport is null ? null : (await _weatherService.GetCachedWeatherForAirport(airport))?.Weather;

            Degrees = weather?.Degree;
            DegreesAutomationText = Degrees?.StartsWith('-') == true ? Strings.OnAirportPage_NegativeDegrees + Degrees : Degrees;
            WeatherIcon = weather?.Symbol;
            WeatherName = weather?.SymbolName;
        }

        [RelayCommand]
        async Task AirportSelect() => await NavigateToAsync(PageName.AirportsPage);
    }
}
