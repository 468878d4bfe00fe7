using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Pages.Base;
using IxdaLix.Services;
using Microsoft.Maui.ApplicationModel;
using Prism.Navigation;
using Prism.Services;
using Strings = IxdaLix.Resources.Strings.Strings;

namespace IxdaLix.Pages;

/// <summary>
/// The profile tab: logged out, the way to log in; logged in, the user's name, phone and e-mail,
/// the links to the profile pages, log out and delete profile.
/// </summary>
public partial class ProfileTabPageModel : BaseContentPageModel
{
    private readonly IDeviceService _deviceService;
    private readonly IPageDialogService _pageDialogService;
    private readonly IProfileCore _profileCore;

    [ObservableProperty]
    private bool _isLoggedIn;

    [ObservableProperty]
    private bool _updatingUserData;

    [ObservableProperty]
    private string _fullName;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasPhoneNumber))]
    private string _phoneNumber;

    [ObservableProperty]
    private string _email;

    [ObservableProperty]
    private bool _nofifyParkingStatusChanged;

    [ObservableProperty]
    private string _lastLoggedInAndCookieRefreshed;

    [ObservableProperty]
    private GridLength _appSettingsRow = GridLength.Auto;

    public bool HasPhoneNumber => PhoneNumber.IsPresent();

    public ProfileTabPageModel(
        IDeviceService deviceService,
        IPageDialogService pageDialogService,
        IProfileCore profileCore,
        INavigationService navigationService,
        IOptimizelyService optimizelyService) : base(navigationService, optimizelyService)
    {
        _deviceService = deviceService;
        _pageDialogService = pageDialogService;
        _profileCore = profileCore;
        // A log out from anywhere (a failed token refresh too) shows the logged-out layout.
        _profileCore.OnLoggedOut += (_, _) => IsLoggedIn = false;
    }

    public override void PageAppearing(string pageName)
    {
        base.PageAppearing(pageName);
        ShowProfile().RunForget();
    }

    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);

        if (parameters.ContainsKey(NavParamKey.DeleteProfileResult) && !parameters.GetValue<bool>(NavParamKey.DeleteProfileResult))
        {
            _pageDialogService.DisplayAlertAsync(Strings.Error_Oops, Strings.Error_General, Strings.Dialogs_OK).RunForget();
        }
    }

    private async Task ShowProfile()
    {
        IsLoggedIn = _profileCore.IsUserLoggedIn();
        NofifyParkingStatusChanged = Settings.NewParkingStatusProfile;
        if (!IsLoggedIn)
        {
            return;
        }

        LastLoggedInAndCookieRefreshed = $"{Settings.LastLoggedIn} · {Settings.CookieRefreshed}";
        UpdatingUserData = true;
        try
        {
            var profile = await _profileCore.FetchProfile();
            FullName = profile?.FullName;
            PhoneNumber = profile?.PhoneNumber;
            Email = profile?.Email;
            ErrorMessage = string.Empty;
        }
        catch (Exception)
        {
            ErrorMessage = Strings.Error_CouldNotFetchProfileData;
        }
        finally
        {
            UpdatingUserData = false;
            // The token refresh of the call above may have logged the user out.
            IsLoggedIn = _profileCore.IsUserLoggedIn();
        }
    }

    [RelayCommand]
    private async Task Login() => await NavigateToAsync(PageName.LoginPage);

    [RelayCommand]
    private async Task NavigateToMyProfile() => await NavigateToAsync(PageName.MyProfilePage);

    [RelayCommand]
    private async Task NavigateToParking()
    {
        Settings.NewParkingStatusProfile = NofifyParkingStatusChanged = false;
        await NavigateToAsync(PageName.MyParkingsPage);
    }

    [RelayCommand]
    private async Task NavigateToMyConsent() => await NavigateToAsync(PageName.MyConsentPage);

    [RelayCommand]
    private async Task NavigateToAboutTheApp() => await NavigateToAsync(PageName.AboutTheAppPage);

    [RelayCommand]
    private void GoToAppSettings() => AppInfo.Current.ShowSettingsUI();

    [RelayCommand]
    private async Task GiveFeedback() => await _deviceService.OpenUrlAsync(Strings.ProfilePage_Feedback_Url);

    [RelayCommand]
    private async Task Logout()
    {
        await _profileCore.LogOut();
        IsLoggedIn = false;
    }

    [RelayCommand]
    private async Task DeleteProfile() => await NavigateToAsync(PageName.DeleteProfilePage);
}
