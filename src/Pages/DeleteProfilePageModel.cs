/*
 * Runs account deletion in an embedded web view, but only while the device is online. It builds a
 * sign-in authorize URL for a delete-user policy and exposes it through Source and IsVisible.
 * Connectivity changes re-check the connection, restarting the flow when online and hiding the web
 * view when not. The Navigating command watches each web navigation for the app's redirect
 * address; when it appears, it clears the web view, decides the outcome, logs out on success and
 * goes back with the result. Navigated releases the screen lock and busy flag after each page
 * load.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using IxdaLix.Constants;
using IxdaLix.Pages.Base;
using IxdaLix.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IdentityModel.Client;
using Microsoft.Maui.Controls;
using Prism.Navigation;
using static IxdaLix.Helpers.LanguageHelper;

namespace IxdaLix.Pages
{
    public partial class DeleteProfilePageModel : BaseContentPageModel
    {
        private readonly IConnectivityService _connectivityService;
        private readonly IProfileCore _profileCore;
        private string? _currentCSRFToken;
        private bool _isSuccess;

        public DeleteProfilePageModel(
			IConnectivityService connectivityService,
			IProfileCore profileCore, 
			INavigationService navigationService, 
			IOptimizelyService optimizelyService) 
				: base(navigationService, optimizelyService)
        {
            _connectivityService = connectivityService;
            _profileCore = profileCore;
        }

        [ObservableProperty]
        private bool _hasInternet;
        [ObservableProperty]
        private bool _isVisible;
        [ObservableProperty]
        private string? _source;

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);
            // Every connectivity change event re-runs TryAgainLogic, which rebuilds the URL with a
            // new state value whenever the device is online.
            _connectivityService.OnConnectionChange += (sender, e) => TryAgainLogic();
            HasInternet = _connectivityService.IsConnectedToInternet();
            if (HasInternet)
            {
                StartFlow();
                // The lock stays on until the Navigated command clears it after the web view
                // finishes loading.
                IsLockingScreen = true;
                return;
            }
            HasInternet = false;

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
                StartFlow();
                return;
            }
            IsVisible = false;
        }

        public void StartFlow()
        {
            var authority = "https://id.login-provider.example/YOUR_TENANT_ID/b2c_1a_unify_login/oauth2/v2.0/authorize?p=B2C_1A_DELETEUSER&prompt=login";
            var acrValues = LoginConstants.DefaultAcrValues;
            // The comparison is exact and case-sensitive, so only "no" selects the Norwegian hint;
            // every other language gets the English one.
            var lang = CurrentLanguage().Equals("no") ? "user_language:nb-NO" : "user_language:en-US";

            // The hint is appended after a space, giving for example "<default acr values>
            // user_language:nb-NO".
            acrValues += " " + lang;
            var ru = new RequestUrl(authority);
            var nonce = Guid.NewGuid().ToString("N");

            // A new 32-character hex value each run, sent as the request's state parameter.
            _currentCSRFToken = Guid.NewGuid().ToString("N");

            // Requests an authorization code with an S256 PKCE challenge taken from
            // LoginConstants; the options passed as null add nothing to the URL.
            var startUrl = ru.CreateAuthorizeUrl(
               clientId: "YOUR_CLIENT_ID",
               responseType: "code",
               scope: LoginConstants.Scope,
               redirectUri: "https://localhost/avinorauth-client-flightapp",
               state: _currentCSRFToken,
               nonce: nonce,
               acrValues: acrValues,
               loginHint: null,
               responseMode: null,
               prompt: null,
               codeChallenge: LoginConstants.CodeChallange,
               codeChallengeMethod: "S256",
               display: null,
               maxAge: null,
               uiLocales: null,
               idTokenHint: null,
               extra: null);

            Source = startUrl;
            IsVisible = true;
        }

        [RelayCommand]
        private async Task Navigating(WebNavigatingEventArgs arg)
        {
            IsLockingScreen = true;
            // A null Url, or one without the redirect address, leaves the navigation alone.
            var url = (arg as WebNavigationEventArgs)?.Url;
            if (url?.Contains("https://localhost/avinorauth-client-flightapp") == true)
            {
                await WvLogin_Navigating(url);
            }
        }

        private async Task WvLogin_Navigating(string url)
        {
            IsLockingScreen = true;
            IsVisible = false;
            // Clearing Source stops the web view from loading the redirect target.
            Source = null;

            // Success means the redirect reports access_denied without an error_description; an
            // error_description, or no access_denied, counts as failure.
            _isSuccess = url.Contains("access_denied") && !url.Contains("error_description");
            if (_isSuccess)
            {
                await _profileCore.LogOut();
            }
            try
            {
                await _navigationService.GoBackAsync(new NavigationParameters
                {
                    { NavParamKey.DeleteProfileResult, _isSuccess }
                });
            }
            catch (ArgumentOutOfRangeException)
            {
                // This fallback returns to the root page without the deletion result.
                await _navigationService.GoBackToRootAsync();
            }
        }

        [RelayCommand]
        private void Navigated()
        {
            IsLockingScreen = false;
            IsBusy = false;
        }
    }
}
