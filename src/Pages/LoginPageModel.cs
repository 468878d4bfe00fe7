/*
 * Runs an authorization-code login inside a web view. Initialize reads the parking-login flag and,
 * when online, StartFlow builds an authorize URL with a fresh state and nonce and sets it as
 * Source. A connectivity handler reruns the flow whenever the connection comes back. Each web view
 * navigation goes through Navigating, which opens foreign links in the device browser and passes
 * login-domain and redirect URLs to WvLogin_Navigating. On the redirect, that method checks the
 * state, saves the account, requests tokens and claims, fetches the profile, then navigates back
 * after a short delay.
 */
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Exceptions;
using IxdaLix.Extensions;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IdentityModel.Client;
using Prism.Navigation;
using Prism.Services;
using IConnectivityService = IxdaLix.Services.IConnectivityService;

namespace IxdaLix.Pages;

public partial class LoginPageModel(
    IAccountStore accountStore,
    IConnectivityService connectivityService,
    IDeviceService deviceService,
    ILoginService loginService,
    IPageDialogService pageDialogService,
    IProfileCore profileCore,
    IWebViewUtils webViewUtils,
    INavigationService navigationService,
    IOptimizelyService optimizelyService)
    : Base.BaseContentPageModel(navigationService, optimizelyService)
{
    private readonly IAccountStore _accountStore = accountStore;
    private readonly IConnectivityService _connectivityService = connectivityService;
    private readonly IDeviceService _deviceService = deviceService;
    private readonly ILoginService _loginService = loginService;
    private readonly IPageDialogService _pageDialogService = pageDialogService;
    private readonly IProfileCore _profileCore = profileCore;
    private readonly IWebViewUtils _webViewUtils = webViewUtils;
    /// <summary>
    /// Sent as the state parameter; a redirect is acted on only if its state equals this value, and
    /// each StartFlow call replaces it, so only the newest request's redirect counts.
    /// </summary>
    private string? _currentCsrfToken;
    [ObservableProperty]
    private bool _hasInternet = true;
    /// <summary>
    /// Set only when a redirect carries a code, to true only if both the token and claims requests
    /// return true; nothing in this class resets it to false afterwards.
    /// </summary>
    private bool _isSuccess;
    [ObservableProperty]
    private string _source;

    [ObservableProperty]
    private bool _isVisible;

    /// <summary>
    /// Chooses whether GoBackAsync hands the parking flag back to the previous page.
    /// </summary>
    private bool _fromParking;


    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        
        // Any connection change reruns TryAgainLogic, which starts a new flow, with a new state,
        // whenever the device is online.
        _connectivityService.OnConnectionChange += (_, _) => { TryAgainLogic(); };
        HasInternet = _connectivityService.IsConnectedToInternet();

        // Both the key and a true value are required; a missing key leaves the flag false.
        if (parameters.ContainsKey(NavParamKey.ParkingLogin) && parameters.GetValue<bool>(NavParamKey.ParkingLogin))
        {
            _fromParking = true;
        }

        if (HasInternet)
        {
            StartFlow();
            IsLockingScreen = true;
        }
        else
        {
            HasInternet = false;
        }
    }

    public override void PageDisappearing()
    {
        _webViewUtils.ClearCache();
        base.PageDisappearing();
    }

    private void TryAgainLogic()
    {
        HasInternet = _connectivityService.IsConnectedToInternet();

        if (HasInternet)
        {
            StartFlow();
        }
        else
        {
            // Offline hides the web view; StartFlow makes it visible again once the connection
            // returns.
            IsVisible = false;
        }
    }

    private void StartFlow()
    {
        var authorizeUrl = LoginConstants.AuthorizeUrl + "?prompt=login";
        var strAcrValue = LoginConstants.DefaultAcrValues;

        // Example: language "no" appends " user_language:nb-NO" to the default acr values; any
        // other language appends " user_language:en-US".
        var userLanguageValue = Helpers.LanguageHelper.CurrentLanguage().Equals("no")
            ? "user_language:nb-NO"
            : "user_language:en-US";

        strAcrValue = $"{strAcrValue} {userLanguageValue}";

        var request = new IdentityModel.Client.RequestUrl(authorizeUrl);

        // Nonce and state are new GUIDs in "N" format, 32 hex digits with no dashes.
        var nonce = Guid.NewGuid().ToString("N");
        _currentCsrfToken = Guid.NewGuid().ToString("N");

        // Adds these as query parameters after the existing prompt=login; the PKCE challenge is a
        // fixed constant with method S256.
        var startUrl = request.CreateAuthorizeUrl(
            clientId: LoginConstants.ClientId,
            responseType: LoginConstants.ResponseType,
            scope: LoginConstants.Scope,
            redirectUri: LoginConstants.RedirectUri,
            state: _currentCsrfToken,
            nonce: nonce,
            loginHint: null,
            acrValues: strAcrValue,
            responseMode: null,
            extra: null,
            codeChallenge: LoginConstants.CodeChallange,
            codeChallengeMethod: "S256");

        Source = startUrl;
        IsVisible = true;
    }

    [RelayCommand]
    private async Task Navigating(WebNavigatingEventArgs arg)
    {
        // Every navigation locks the screen; Navigated releases it, or the external-link branch
        // below does.
        IsLockingScreen = true;
        var url = arg?.Url;
        if (url == null) return;

        // Only the login domain and the redirect address stay in the web view; any other URL is
        // cancelled there and opened by the device.
        if (url.Contains(LoginConstants.Domain) ||
            url.Contains("https://localhost/avinorauth-client-flightapp"))
        {
            await WvLogin_Navigating(url);
        }
        else
        {
            arg!.Cancel = true;
            await _deviceService.OpenUrlAsync(url);
            IsLockingScreen = false;
        }
    }

    private async Task WvLogin_Navigating(string url)
    {
        if (url.Contains("https://localhost/avinorauth-client-flightapp"))
        {
            IsVisible = false;
            IsBusy = true;

            var authResponse = new IdentityModel.Client.AuthorizeResponse(url);

            // On a state mismatch the method returns with the web view hidden and IsBusy still
            // true.
            if (authResponse.Values[LoginConstants.State] != _currentCsrfToken)
            {
                return;
            }

            if (!string.IsNullOrEmpty(authResponse.Code))
            {
                // The account is saved with an empty name and every redirect value before the code
                // is exchanged.
                _accountStore.Save(new Account(string.Empty, authResponse.Values), LoginConstants.AccountProvider);

                var refreshTokenResult = await _loginService.RequestRefreshToken(authResponse.Code);
                var claimsResult = await _loginService.GetClaims();

                _isSuccess = refreshTokenResult && claimsResult;
            }

            // If both requests reported success but no access token exists, this reports, logs out
            // and shows an error; _isSuccess stays true, so the profile fetch below still runs.
            if (_loginService.GetAccessToken().NotPresent() && _isSuccess)
            {
                this.AppCenterCrashReport(nameof(WvLogin_Navigating), new Exception("Did not get AccessToken"));
                await _profileCore.LogOut();
                await _pageDialogService.DisplayAlertAsync(Resources.Strings.Strings.Error_Oops,
                    Resources.Strings.Strings.LoginPage_Error_LogInn, Resources.Strings.Strings.Dialogs_OK);
            }

            Source = null;

            if (_isSuccess)
            {
                try
                {
                    await _profileCore.FetchProfile();
                    // Stored as hour:minute, day/month, for example "14:05, 03/02".
                    Helpers.Settings.LastLoggedIn = DateTime.Now.ToString("HH:mm, dd/MM");
                }
                catch (Exception ex)
                {
                    this.AppCenterCrashReport(nameof(WvLogin_Navigating), ex, new Dictionary<string, string> { { "Message", $"Something wrong happened while getting profile {ex.Message}" } });
                    await _profileCore.LogOut();
                    await _pageDialogService.DisplayAlertAsync(Resources.Strings.Strings.Error_Oops,
                        Resources.Strings.Strings.LoginPage_Error_LogInn, Resources.Strings.Strings.Dialogs_OK);
                }
                finally
                {
                    // Placed in finally, so the login event is tracked whether the profile fetch
                    // succeeds or fails.
                    AppCenterAnalytics.TrackUserEvent("LoggedIn", "UserLoggedIn");
                }
            }

            try
            {
                await Task.Delay(750);
                if (_fromParking)
                {
                    // Passes the parking flag back so the previous page receives it after login.
                    await _navigationService.GoBackAsync(new NavigationParameters { { NavParamKey.ParkingLogin, true } });
                }
                else
                {
                    await _navigationService.GoBackAsync();
                }

                IsBusy = false;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // Only ArgumentOutOfRangeException is caught here; navigation then falls back to
                // the root page.
                this.AppCenterCrashReport(nameof(WvLogin_Navigating), ex, new Dictionary<string, string> { { nameof(ArgumentOutOfRangeException), $"Something wrong happened while logging in {ex.Message}" } });
                await _navigationService.GoBackToRootAsync();
            }
        }
    }

    [RelayCommand]
    private void Navigated() => IsLockingScreen = false;
}
