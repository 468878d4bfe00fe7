/*
 * Runs a sign-in inside an embedded web view using the OAuth authorization-code flow with a PKCE
 * challenge, built with IdentityModel. Initialize checks connectivity and calls StartFlow, which
 * creates a fresh state token and authorize URL and exposes the URL through Source and IsVisible.
 * The Navigating command sees every web-view navigation and passes redirect-URI hits to
 * WvLogin_Navigating. That method checks the state token, exchanges the code, loads the profile
 * and navigates back with a success flag. Because _currentCSRFToken is written by StartFlow and
 * read by the redirect handler, StartFlow must run before any redirect can be accepted.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IdentityModel;
using IdentityModel.Client;
using Prism.Navigation;
using Prism.Services;
using Microsoft.Maui.Controls;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Pages.Base;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using IxdaLix.Services.Web;
using Strings = IxdaLix.Resources.Strings.Strings;

namespace IxdaLix.Pages
{
    public partial class EmailPageModel : BaseContentPageModel
    {
        /// <summary>
        /// State value sent in the authorize URL; it is replaced on each StartFlow call, so only
        /// the most recently built URL's redirect passes the check.
        /// </summary>
        private string _currentCSRFToken;
        /// <summary>
        /// Result of the last handled redirect; it is also sent back as the UpdateProfile
        /// navigation parameter.
        /// </summary>
        private bool _isSuccess;
        private readonly IAccountStore _accountStore;
        private readonly IConnectivityService _connectivityService;
        private readonly IDeviceService _deviceService;
        private readonly ILoginService _loginService;
        private readonly IPageDialogService _pageDialogService;
        private readonly IProfileCore _profileCore;
        private readonly IProfileWebService _profileWebService;

        /// <summary>
        /// The toolkit generates public HasInternet, IsVisible and Source properties with change
        /// notification from these fields.
        /// </summary>
        [ObservableProperty] private bool _hasInternet;
        [ObservableProperty] private bool _isVisible;
        [ObservableProperty] private string _source;

        public EmailPageModel(
            IAccountStore accountStore,
            IConnectivityService connectivityService,
            IDeviceService deviceService,
            ILoginService loginService,
            IPageDialogService pageDialogService,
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

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            // The event arguments are ignored; each connectivity change re-checks the connection
            // and, if online, restarts the flow.
            _connectivityService.OnConnectionChange +=
                (sender, e) => TryAgainLogic();

            HasInternet = _connectivityService.IsConnectedToInternet();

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

        public override void PageAppearing(string pageName)
        {
            base.PageAppearing(pageName);
        }

        private void TryAgainLogic()
        {
            // A restart creates a new state token, so a redirect from a URL built before the
            // reconnect fails the state comparison.
            HasInternet = _connectivityService.IsConnectedToInternet();
            if (HasInternet)
                StartFlow();
            else
                IsVisible = false;
        }

        public void StartFlow()
        {
            const string CLIENT_ID = "YOUR_CLIENT_ID";

            var authorizeUrl = "https://id.login.example/YOUR_TENANT_ID/b2c_1a_unify_login/oauth2/v2.0/authorize?p=B2C_1A_CHANGESIGNINNAME&prompt=login";
            var alrevelAcrValues = LoginConstants.DefaultAcrValues;
            // Only the "no" language maps to nb-NO and any other language maps to en-US; for "no",
            // the result is the default ACR values followed by a space and "user_language:nb-NO".
            var languageParameter = LanguageHelper.CurrentLanguage().Equals("no")
                ? "user_language:nb-NO"
                : "user_language:en-US";

            alrevelAcrValues = $"{alrevelAcrValues} {languageParameter}";

            var authUrl = new RequestUrl(authorizeUrl);

            // The "N" format gives 32 hex digits with no hyphens, which is safe to put in a query
            // string.
            var nonce = Guid.NewGuid().ToString("N");
            _currentCSRFToken = Guid.NewGuid().ToString("N");

            // The code challenge is a fixed value from LoginConstants and is declared as SHA-256;
            // the redirect URI here must match the one checked in Navigating.
            var url = authUrl.CreateAuthorizeUrl(
                clientId: CLIENT_ID,
                responseType: OidcConstants.ResponseTypes.Code,
                scope: LoginConstants.Scope,
                redirectUri: "https://localhost/avinorauth-client-flightapp",
                state: _currentCSRFToken,
                nonce: nonce,
                loginHint: null,
                acrValues: alrevelAcrValues,
                prompt: null,
                responseMode: null,
                codeChallenge: LoginConstants.CodeChallange,
                codeChallengeMethod: OidcConstants.CodeChallengeMethods.Sha256,
                display: null,
                maxAge: null,
                uiLocales: null,
                idTokenHint: null,
                requestUri: null,
                extra: null
            );

            // The URL is only exposed through Source, and IsVisible is set so the web view is
            // shown.
            Source = url;
            IsVisible = true;
        }

        [RelayCommand]
        private async Task Navigating(WebNavigatingEventArgs arg)
        {
            // The screen is locked on every navigation, and Navigated releases the lock when the
            // page finishes loading.
            IsLockingScreen = true;
            var url = arg?.Url;
            // The match uses a substring check, so any URL containing the redirect URI is handled
            // here, and all other navigations continue in the web view.
            if (url != null && url.Contains("https://localhost/avinorauth-client-flightapp"))
                await WvLogin_Navigating(url);
        }

        private async Task WvLogin_Navigating(string url)
        {
            IsLockingScreen = true;
            IsVisible = false;
            // Parses the redirect URL into the code, state and other response values.
            var authResponse = new AuthorizeResponse(url);

            // A state mismatch returns early without saving anything or navigating back.
            if (authResponse.Values[OidcConstants.AuthorizeResponse.State] != _currentCSRFToken)
            {
                return;
            }

            _isSuccess = false;
            if (!string.IsNullOrEmpty(authResponse.Code))
            {
                // All response values are stored under this key before the code is exchanged.
                _accountStore.Save(
                    new Account(string.Empty, authResponse.Values),
                    "alrevel_reise_id");

                // The calls run one after the other, and GetClaims runs even when the token
                // request fails.
                var refreshTokenResult = await _loginService.RequestRefreshToken(authResponse.Code);
                var getClaimsResult = await _loginService.GetClaims();
                // Both the exchange and the claims call must succeed. The flag is cleared on
                // every redirect and only set here when a code is returned.
                _isSuccess = refreshTokenResult && getClaimsResult;
            }

            if (!_isSuccess)
            {
                // On failure the error is reported, the session is cleared through LogOut, and the
                // user is shown a generic login error.
                this.AppCenterCrashReport(nameof(Navigating),
                    new Exception($"Did not get AccessToken"));

                await _profileCore.LogOut();

                await _pageDialogService.DisplayAlertAsync(
                    Strings.Error_Oops,
                    Strings.LoginPage_Error_LogInn,
                    Strings.Dialogs_OK);
            }

            // Clearing Source means the web view has no URL to show after a redirect has been
            // handled.
            Source = null;

            if (_isSuccess)
            {
                try
                {
                    await _profileCore.FetchProfile();
                    Settings.LastLoggedIn = $"{DateTime.Now.ToString("HH:mm, dd/MM")}";
                }
                catch (Exception e)
                {
                    // A profile failure logs out but leaves _isSuccess true, so the flag passed
                    // back below is still true.
                    this.AppCenterCrashReport(
                        nameof(Navigating),
                        e,
                        new Dictionary<string, string>
                        {
                            { "Message", $"Something wrong happened while getting profile {e.Message}" }
                        });

                    await _profileCore.LogOut();

                    await _pageDialogService.DisplayAlertAsync(
                        Strings.Error_Oops,
                        Strings.LoginPage_Error_LogInn,
                        Strings.Dialogs_OK);
                }
            }

            // Reached after every matching redirect, whether or not sign-in succeeded.
            // UpdateProfile asks the previous page to reload after a successful sign-in.
            try
            {
                await _navigationService.GoBackAsync(
                    new NavigationParameters
                    {
                        { NavParamKey.UpdateProfile, _isSuccess }
                    });
            }
            catch (ArgumentOutOfRangeException)
            {
                // If going back throws this exception, the app returns to the root page instead,
                // and no UpdateProfile parameter is passed.
                await _navigationService.GoBackToRootAsync();
            }
        }

        [RelayCommand]
        private void Navigated()
        {
            // Ends the busy state that Navigating set once the web view finishes loading a page.
            IsLockingScreen = false;
            IsBusy = false;
        }
    }
}
