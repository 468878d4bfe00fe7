using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Pages.Base;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels.Profile;
using Prism.Navigation;
using Strings = IxdaLix.Resources.Strings.Strings;

namespace IxdaLix.Pages;

/// <summary>
/// The overview of the signed-in user's profile (about me, my airport, vehicles, payment cards,
/// e-mail, phone) with the ways to each edit page; read again whenever the page is navigated to,
/// so it shows what an edit page saved when that page returns.
/// </summary>
public partial class MyProfilePageModel : BaseContentPageModel
{
    private readonly IAlrevelAirportsService _airportsService;
    private readonly ICreditCardService _creditCardService;
    private readonly IProfileCore _profileCore;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(EmailNotConfirmed))]
    [NotifyPropertyChangedFor(nameof(PhoneNotConfirmed))]
    private UserProfile _userProfile;

    [ObservableProperty]
    private string _airport;

    [ObservableProperty]
    private string _registrationNumbers;

    [ObservableProperty]
    private string _paymentCards;

    public bool EmailNotConfirmed => UserProfile != null && !UserProfile.EmailVerified;

    public bool PhoneNotConfirmed => UserProfile != null && UserProfile.PhoneNumber.IsPresent() && !UserProfile.PhoneNumberVerified;

    public MyProfilePageModel(
        IAlrevelAirportsService airportsService,
        ICreditCardService creditCardService,
        IProfileCore profileCore,
        INavigationService navigationService,
        IOptimizelyService optimizelyService) : base(navigationService, optimizelyService)
    {
        _airportsService = airportsService;
        _creditCardService = creditCardService;
        _profileCore = profileCore;
    }

    public override async void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);

        // Back from the airport list: the chosen airport becomes the profile's home airport.
        if (parameters.ContainsKey(NavParamKey.SelectedAirport) && Settings.UserSelectedAirport != null)
        {
            await SaveHomeAirport(Settings.UserSelectedAirport.Iata);
        }

        await LoadProfile();
    }

    private async Task LoadProfile()
    {
        IsBusy = true;
        try
        {
            var profile = await _profileCore.FetchProfile();
            // The setter would keep the old profile: UserProfile.Equals leaves out the plates and
            // the home airport and ignores letter case.
            _userProfile = profile;
            OnPropertyChanged(string.Empty);
            RegistrationNumbers = string.Join(", ", (profile?.VehicleRegistrationPlates ?? string.Empty)
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
            Airport = AirportName(profile?.HomeIata);
            ErrorMessage = string.Empty;

            var cards = await _creditCardService.GetCards() ?? new List<CreditCard>();
            PaymentCards = string.Join(", ", cards.Select(card => new CreditCardViewModel(card).ToString()));
        }
        catch (Exception)
        {
            ErrorMessage = Strings.Error_CouldNotFetchProfileData;
        }
        finally
        {
            IsBusy = false;
        }
    }

    private async Task SaveHomeAirport(string iata)
    {
        var profile = _profileCore.DeepUserProfile();
        if (profile == null || profile.HomeIata == iata)
        {
            return;
        }

        try
        {
            profile.HomeIata = iata;
            await _profileCore.UpdateProfile(profile);
        }
        catch (Exception)
        {
            ErrorMessage = Strings.ProfilePage_SaveError;
        }
    }

    private string AirportName(string iata) =>
        iata.NotPresent() ? Strings.ProfilePage_NotSetMyAirport : _airportsService.Airport(iata)?.Name ?? iata;

    private NavigationParameters ProfileParameter() => new NavigationParameters
    {
        { NavParamKey.UserProfile, UserProfile?.DeepCopy() }
    };

    [RelayCommand]
    private async Task NavigateToAboutMe() => await NavigateToAsync(PageName.AboutMePage, ProfileParameter());

    [RelayCommand]
    private async Task NavigateToVehicle() => await NavigateToAsync(PageName.VehiclePage, ProfileParameter());

    [RelayCommand]
    private async Task NavigateToCreditCard() => await NavigateToAsync(PageName.CreditCardPage);

    [RelayCommand]
    private async Task NavigateToEmail() => await NavigateToAsync(PageName.EmailPage);

    [RelayCommand]
    private async Task NavigateToPhone() => await NavigateToAsync(PageName.PhonePage);

    [RelayCommand]
    private async Task NavigateToPassword() => await NavigateToAsync(PageName.PasswordPage);
}
