/*
 * Runs a password-change sign-in in an embedded web view. StartFlow builds an OAuth authorize URL
 * with a code challenge and a fresh state value, then puts it in Source for the page to load. The
 * Navigating command checks each navigation, and when the URL contains the redirect address it
 * passes it to WvLogin_Navigating. That method checks the state, saves the response, exchanges the
 * code, loads claims and the profile, and then navigates back. When connectivity changes, the flow
 * restarts if the device is online, or the view is hidden if it is offline.
 */
using IxdaLix.Constants;
using IxdaLix.Helpers;
using IxdaLix.Pages.Base;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using IxdaLix.Services.Web;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IdentityModel.Client;
using Microsoft.Maui.Controls;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;
using static IxdaLix.Extensions.ObjectExtensions;

namespace IxdaLix.Pages
{
    public partial class PasswordPageModel : BaseContentPageModel
    {
        private readonly IAccountStore _accountStore;
        private readonly IConnectivityService _connectivityService;
        private readonly IDeviceService _deviceService;
        private readonly ILoginService _loginService;
        private readonly IPageDialogService _pageDialogService;
        private readonly IProfileCore _profileCore;
        private readonly IProfileWebService _profileWebService;

        private UserProfile profile;
        /// <summary>
        /// Holds the state value sent in the latest authorize URL. A redirect carrying any other
        /// state is ignored, so each StartFlow call makes earlier redirects unusable.
        /// </summary>
        private string _currentCSRFToken;
        /// <summary>
        /// Set by WvLogin_Navigating. It is true only when both the token request and the claims
        /// request report success.
        /// </summary>
        private bool _isSuccess;

        [ObservableProperty]
        private bool _hasInternet;

        [ObservableProperty]
        private bool _isVisible;

        [ObservableProperty]
        private string _source;

        #region Command handling
        [RelayCommand]
        private async Task Navigating(WebNavigatingEventArgs arg)
        {
            IsLockingScreen = true;

            string url = arg?.Url;

            // Only URLs containing the redirect address are handled here. Other navigations just
            // lock the screen until Navigated releases it.
            if (url is not null && url.Contains("https://localhost/avinorauth-client-flightapp"))
            {
               await WvLogin_Navigating(url);
            }
        }

        [RelayCommand]
        private void Navigated()
        {
            // Clears the lock set in Navigating and also clears the busy flag.
            IsLockingScreen = false;
            IsBusy = false;
        }
        #endregion

        public PasswordPageModel(IAccountStore accountStore, IConnectivityService connectivityService, IDeviceService deviceService, ILoginService loginService, IPageDialogService pageDialogService, IProfileCore profileCore, INavigationService navigationService, IProfileWebService profileWebService, IOptimizelyService optimizelyService) : base(navigationService, optimizelyService)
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

            // Every connection change re-checks connectivity, so getting back online restarts the
            // flow with a new state value.
            _connectivityService.OnConnectionChange += (_, __) =>
            {
                TryAgainLogic();
            };

            HasInternet = _connectivityService.IsConnectedToInternet();

            // When offline, nothing is loaded here; TryAgainLogic starts the flow once a
            // connection change reports internet.
            if (HasInternet is true)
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
            HasInternet = _connectivityService.IsConnectedToInternet();

            if (HasInternet is true)
            {
                StartFlow();
            }
            else
            {
                // Only hides the view; Source keeps its previous value.
                IsVisible = false;
            }
        }

        public void StartFlow()
        {
            string authUriChange = "https://id.example/00000000-0000-0000-0000-000000000000/b2c_1a_unify_login/oauth2/v2.0/authorize?p=B2C_1A_CHANGEPASSWORD&prompt=login";

            string acrValues = LoginConstants.DefaultAcrValues;
            // Only the language "no" maps to nb-NO. Any other language, such as "sv", gets en-US,
            // which is appended after a space.
            string language = LanguageHelper.CurrentLanguage().Equals("no") ? "user_language:nb-NO" : "user_language:en-US";
            acrValues += $" {language}";
            var ru = new RequestUrl(authUriChange);
            // The nonce is new on each call and, unlike the state value, is not stored.
            string nonce = Guid.NewGuid().ToString("N");

           _currentCSRFToken = Guid.NewGuid().ToString("N");
           // Uses response type code, the same redirect address that Navigating matches, the
           // stored state and a fixed S256 code challenge from LoginConstants.
           var startUrl = ru.CreateAuthorizeUrl(
                      "YOUR_CLIENT_ID",
                      "code",
                      LoginConstants.Scope,
                      "https://localhost/avinorauth-client-flightapp",
                      _currentCSRFToken,
                      nonce,
                      acrValues: acrValues,
                      codeChallenge: LoginConstants.CodeChallange,
                      codeChallengeMethod: "S256");

            Source = startUrl;
            IsVisible = true;
        }

        private async Task WvLogin_Navigating(string url)
        {
            IsLockingScreen = true;
            // The view is hidden before any check. A state mismatch therefore leaves it hidden,
            // with no dialog and no navigation.
            IsVisible = false;

            _isSuccess = false;
            var authResponse = new AuthorizeResponse(url);

            // Returns early on a mismatched state, such as a redirect from a flow that a later
            // StartFlow call has replaced.
            if (authResponse.Values["state"] != _currentCSRFToken)
            {
                return;
            }
            else if (!string.IsNullOrEmpty(authResponse.Code))
            {
                // Saves all response values before the code exchange. An empty code skips this
                // block, leaves _isSuccess false and ends in the failure branch.
                _accountStore.Save(new Account(string.Empty, authResponse.Values), "alrevel_reise_id");
                var responseStatus = await _loginService.RequestRefreshToken(authResponse.Code);
                var claimsResult = await _loginService.GetClaims();
                // Both requests run even if the first one fails, and success needs both.
                _isSuccess = responseStatus && claimsResult;
            }

            if (!_isSuccess)
            {
                this.AppCenterCrashReport(nameof(this.Navigating), new Exception("Did not get AccessToken"));
                await _profileCore.LogOut();
                await _pageDialogService.DisplayAlertAsync(Strings.Error_Oops, Strings.LoginPage_Error_LogInn, Strings.Dialogs_OK);
            }

            // Clears the redirect page from the view on both the success and failure paths.
            Source = null;

            if (_isSuccess)
            {
                try
                {
                    await _profileCore.FetchProfile();
                    // Stored as hour:minute, day/month in local time, and only after the profile
                    // fetch succeeds.
                    Settings.LastLoggedIn = DateTime.Now.ToString("HH:mm, dd/MM");
                }
                catch (Exception e)
                {
                    #region Appcenter
                    this.AppCenterCrashReport(nameof(this.Navigating), e, new System.Collections.Generic.Dictionary<string, string>()
                    {
                        {"Message", $"Something wrong happened while getting profile {e.Message}" }
                    });
                    #endregion

                    // A failed profile fetch logs out and shows the same alert as a failed token
                    // exchange.
                    await _profileCore.LogOut();
                    await _pageDialogService.DisplayAlertAsync(Strings.Error_Oops, Strings.LoginPage_Error_LogInn, Strings.Dialogs_OK);
                }
            }

            try
            {
                // Runs after both success and failure. If going back throws
                // ArgumentOutOfRangeException, the app goes to the root page instead.
                await _navigationService.GoBackAsync();
            }
            catch (ArgumentOutOfRangeException)
            {
                await _navigationService.GoBackToRootAsync();
            }
        }

    }
}
