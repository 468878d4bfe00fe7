/*
 * Runs a phone-number change through an embedded web sign-in. When the device is online, it builds
 * an OAuth authorize URL and exposes it as Source for a web view to load. Web view navigation
 * events arrive through the Navigating command, and only a redirect to the app's callback address
 * is processed: its state must match the value generated for the latest request, then the code is
 * exchanged through the login service and the profile is fetched. Any failure logs out and shows
 * an error dialog. Every matched redirect ends by navigating back and passing whether it
 * succeeded.
 */
using IxdaLix.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using IxdaLix.Pages.Base;
using IxdaLix.Services.Models;
using Prism.Navigation;
using IxdaLix.Services.Web;
using IdentityModel.Client;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;
using CommunityToolkit.Mvvm.Input;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using CommunityToolkit.Maui.Core.Extensions;

namespace IxdaLix.Pages;

/// <summary>
/// Page used for handling phone number changes
/// </summary>
public partial class PhonePageModel : BaseContentPageModel
{
    #region Fields

    /// <summary>
    /// Regenerated by each StartFlow call. A redirect carrying any other state is ignored, so
    /// restarting the flow makes responses to earlier URLs unusable.
    /// </summary>
    private string? _currentCSRFToken;
    /// <summary>
    /// Set only for a matched redirect. It is true only when both the refresh-token request and the
    /// claims request succeeded, and it later decides the profile fetch and the value sent back.
    /// </summary>
    private bool _isSuccess;

    private readonly IAccountStore _accountStore;
    private readonly IConnectivityService _connectivityService;
    private readonly IDeviceService _deviceService;
    private readonly ILoginService _loginService;
    private readonly Prism.Services.IPageDialogService _pageDialogService;
    private readonly IProfileCore _profileCore;
    private readonly IProfileWebService _profileWebService;
    private UserProfile? profile;

    [ObservableProperty]
    private bool _hasInternet;

    [ObservableProperty]
    private bool _isVisible;

    /// <summary>
    /// Bound as the web view's address. StartFlow sets it to the authorize URL, and it is cleared
    /// to null once a callback redirect has been handled.
    /// </summary>
    [ObservableProperty]
    [NotNull]
    private string? _source;

    #endregion
    #region Constructor

    public PhonePageModel(
        IAccountStore accountStore,
        IConnectivityService connectivityService,
        IDeviceService deviceService,
        ILoginService loginService,
        Prism.Services.IPageDialogService pageDialogService,
        IProfileCore profileCore,
        INavigationService navigationService,
        IProfileWebService profileWebService,
        IOptimizelyService optimizelyService) : base(navigationService, optimizelyService)
    {
        _accountStore = accountStore;
        _connectivityService = connectivityService;
        _deviceService = deviceService;
        _loginService = loginService;
        _pageDialogService = pageDialogService;
        _profileCore = profileCore;
        _profileWebService = profileWebService;
    }

    #endregion

    #region Methods

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        // Any connection change reruns TryAgainLogic, which either rebuilds the URL with a fresh
        // state or hides the web view.
        _connectivityService.OnConnectionChange += (sender, e) => TryAgainLogic();

        HasInternet = _connectivityService.IsConnectedToInternet();
        if (HasInternet)
        {
            StartFlow();
            // The screen stays locked until the Navigated command reports that the web view
            // finished loading.
            IsLockingScreen = true;
        }
        else
        {
            HasInternet = false;
        }
    }

    public override void PageAppearing(string pageName)
    {
        base.PageAppearing(pageName);
    }
    private void TryAgainLogic()
    {
        HasInternet = _connectivityService.IsConnectedToInternet();
        if (HasInternet)
        {
            // Reconnecting starts a new flow, so the state check accepts only the redirect for
            // this newest URL.
            StartFlow();
        }
        else
        {
            IsVisible = false;
        }
    }

    // The user Web flow
    public void StartFlow()
    {
        string loginURL = "https://id.example/" +
            "YOUR_TENANT_ID/" +
            "b2c_1a_unify_login/" +
            "oauth2/v2.0/authorize?p=B2C_1A_CHANGEPHONENUMBER&prompt=login";

        var acrValues = Constants.LoginConstants.DefaultAcrValues;
        // Only the language "no" maps to Norwegian; any other language gets en-US. For example,
        // "no" appends " user_language:nb-NO" to the default acr values.
        var locale =   LanguageHelper.CurrentLanguage().Equals("no")
                        ? "user_language:nb-NO" : "user_language:en-US";

        acrValues = acrValues + " " + locale;

        var request = new RequestUrl(loginURL);
        var nonce = Guid.NewGuid().ToString("N");
        _currentCSRFToken = Guid.NewGuid().ToString("N");
        // State carries _currentCSRFToken so the redirect can be matched. The code challenge is a
        // shared constant rather than a per-request value.
        var authorizeUrl = request.CreateAuthorizeUrl(
            clientId: "YOUR_CLIENT_ID",
            responseType: "code",
            scope: Constants.LoginConstants.Scope,
            redirectUri: "https://localhost/avinorauth-client-flightapp",
            state: _currentCSRFToken,
            nonce: nonce,
            loginHint: null,
            acrValues: acrValues,
            prompt: null,
            display: null,
            codeChallenge: Constants.LoginConstants.CodeChallange,
            codeChallengeMethod: "S256");

        Source = authorizeUrl;
        IsVisible = true;
    }

    [RelayCommand]
    private async Task Navigating(WebNavigatingEventArgs arg)
    {
        IsLockingScreen = true;

        // Contains matches the callback address anywhere in the URL, so callbacks with query
        // strings are caught. Every other URL only locks the screen.
        var url = (arg as WebNavigationEventArgs)?.Url;

        if (url != null && url.Contains("https://localhost/avinorauth-client-flightapp"))
        {
            await WvLogin_Navigating(url);
        }
    }

    private async Task WvLogin_Navigating(string url)
    {
        IsLockingScreen = true;
        IsVisible = false;

        var authResponse = new AuthorizeResponse(url);

        // A mismatched state stops here, before the account is saved, before any token exchange
        // and before navigating back.
        if (authResponse.Values["state"] != _currentCSRFToken)
        {
            return;
        }

        _isSuccess = false;
        if (!string.IsNullOrEmpty(authResponse.Code))
        {
            // The raw response values are stored under a fixed key before the code is exchanged,
            // so they are saved even if the exchange then fails.
            _accountStore.Save(new Account(String.Empty, authResponse.Values), "alrevel_reise_id");
            var refreshTokenResult = await _loginService.RequestRefreshToken(authResponse.Code);
            var claimsResult = await _loginService.GetClaims();
            _isSuccess = refreshTokenResult && claimsResult;
        }

        if (!_isSuccess)
        {
            this.AppCenterCrashReport("Navigating", new Exception("Did not get AccessToken"));
            await _profileCore.LogOut();
            await _pageDialogService.DisplayAlertAsync(Resources.Strings.Strings.Error_Oops,
                                                       Resources.Strings.Strings.LoginPage_Error_LogInn,
                                                       Resources.Strings.Strings.Dialogs_OK);
        }

        // Clearing the address keeps the web view from reloading the callback or the old authorize
        // URL.
        Source = null;

        if (_isSuccess)
        {
            try
            {
                await _profileCore.FetchProfile();
                // Stored as hour:minute and day/month text, for example "14:05, 03/07".
                Settings.LastLoggedIn = DateTime.Now.ToString("HH:mm, dd/MM");
            }
            catch (Exception e)
            {
                var properties = new Dictionary<string, string> { { "Message", $"Something wrong happened while getting profile {e.Message}" } };
                this.AppCenterCrashReport("Navigating", e, properties);
                await _profileCore.LogOut();
                await _pageDialogService.DisplayAlertAsync(Resources.Strings.Strings.Error_Oops, Resources.Strings.Strings.LoginPage_Error_LogInn, Resources.Strings.Strings.Dialogs_OK);
            }
        }
        // Navigation back is attempted on every handled redirect and asks the previous page to
        // refresh its profile after a successful sign-in.
        try
        {
            await _navigationService.GoBackAsync(new NavigationParameters
            {
                {Constants.NavParamKey.UpdateProfile, _isSuccess}
            });
        }
        catch (ArgumentOutOfRangeException)
        {
            // When going back throws ArgumentOutOfRangeException, navigation falls back to the
            // root page, and the success flag is not passed there.
            await _navigationService.GoBackToRootAsync();
        }
    }

    [RelayCommand]
    private void Navigated()
    {
        // Runs after each completed web view load and releases the lock set by Initialize and
        // Navigating.
        IsLockingScreen = false;
        IsBusy = false;
    }

    #endregion
}
