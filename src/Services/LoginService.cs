/*
 * Manages the signed-in account's tokens. It exchanges an authorization code for access and
 * refresh tokens, fetches user-info claims, and renews the access token with the refresh token
 * once the stored expiry has passed. Every path takes the first account stored under
 * AccountStoreService, changes it and saves it back under the same key, so all methods share that
 * record and the expiry times kept in Settings. RequestRefreshToken puts tokens on the account.
 * UpdateTokensIfExpired runs renewal through TaskService so that overlapping callers share one
 * refresh. Every renewal failure except being offline ends in a log-out.
 */
using IdentityModel.Client;
using System.Runtime.CompilerServices;
using System.Security.Claims;
using Prism.Ioc;
using IxdaLix.Constants;
using IxdaLix.Exceptions;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Mapper;
using IxdaLix.Services.Models;

namespace IxdaLix.Services;

public class LoginService : ILoginService
{
    private readonly IAccountStore _accountStore;
    private readonly IConnectivityService _connectivityService;

    /// <summary>
    /// Subtracted from the server's expires_in so the access token counts as expired a minute
    /// early: expires_in 3600 gives a stored expiry 3540 seconds from now.
    /// </summary>
    private const int AccessTokenExpirationSeconds = 60;
    /// <summary>
    /// 160 days in seconds (160 × 86400 = 13,824,000). The refresh-token expiry is always set this
    /// far from now after each successful exchange, not taken from the server response.
    /// </summary>
    private readonly int _refreshTokenExpirationSeconds = int.Parse(TimeSpan.FromDays(160).TotalSeconds.ToString());

    /// <summary>
    /// Account-store key under which the account is saved and looked up; each method reads only the
    /// first account found for it.
    /// </summary>
    private const string AccountStoreService = "alrevel_reise_id";
    private const string UserInfoUrl = "https://id.login.example/YOUR_TENANT_ID/b2c_1a_unify_login/openid/v2.0/userinfo";
    private const string TokenUrl = "https://id.login.example/YOUR_TENANT_ID/b2c_1a_unify_login/oauth2/v2.0/token";
    private const string ClientId = "YOUR_CLIENT_ID";
    private const string RedirectUri = "https://localhost/avinorauth-client-flightapp";

    public LoginService(IAccountStore accountStore, IConnectivityService connectivityService)
    {
        _accountStore = accountStore;
        _connectivityService = connectivityService;
    }

    /// <summary>
    /// Returns null when no account is stored. It does not look at Settings.AccessTokenExpires, so
    /// the token returned may already be past its recorded expiry.
    /// </summary>
    public string? GetAccessToken()
    {
        var account = _accountStore.FindAccountsForService(AccountStoreService).FirstOrDefault();
        return account?.AccessToken;
    }

    /// <summary>
    /// Returns false only when there is no account or its access token is absent. Otherwise it
    /// calls the user-info endpoint with that token, merges the returned claims into the account,
    /// saves it and returns true once the call has returned.
    /// </summary>
    public async Task<bool> GetClaims()
    {
        var account = _accountStore.FindAccountsForService(AccountStoreService).ToList().FirstOrDefault();

        if (account != null && account.AccessToken.IsPresent())
        {
            using (var client = new HttpClient(ApiHost.Handler()))
            {
                var url = new Uri(UserInfoUrl).ToString();

                var response = await client.GetUserInfoAsync(new UserInfoRequest
                {
                    Address = url,
                    Token = account.AccessToken,
                });

                if (response != null)
                {
                    account.AddClaims(response.Claims);
                    _accountStore.Save(account, AccountStoreService);
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Exchanges an authorization code at the token endpoint and writes both tokens onto the
    /// existing account. With no stored account it makes no request and returns false; otherwise it
    /// returns true once the exchange call has returned.
    /// </summary>
    public async Task<bool> RequestRefreshToken(string code)
    {
        var account = _accountStore.FindAccountsForService(AccountStoreService)
            .FirstOrDefault();

        if (account != null)
        {
            using (var client = new HttpClient(ApiHost.Handler()))
            {
                var response = await client.RequestAuthorizationCodeTokenAsync(new AuthorizationCodeTokenRequest
                {
                    Address = TokenUrl,
                    ClientId = ClientId,
                    Code = code,
                    RedirectUri = RedirectUri,
                    CodeVerifier = LoginConstants.GenerateCodeVerifier()
                }, CancellationToken.None);
                // A verifier is used for one exchange; the next sign-in makes a new one.
                Settings.CodeVerifier = string.Empty;

                if (response != null)
                {
                    // With ExpiresIn 3600 at 12:00 UTC, the token is treated as expired from 12:59
                    // UTC, which is the value UpdateTokensIfExpired compares against.
                    Settings.AccessTokenExpires = DateTime.UtcNow.AddSeconds(response.ExpiresIn - AccessTokenExpirationSeconds);
                    Settings.RefreshTokenExpires = DateTime.UtcNow.AddSeconds(_refreshTokenExpirationSeconds);
                    account.RefreshToken = response.RefreshToken;
                    account.AccessToken = response.AccessToken;

                    _accountStore.Save(account, AccountStoreService);

                    // Recorded as local-time text; nothing in this class compares it with
                    // anything.
                    Settings.CookieRefreshed = DateTime.Now.ToString("HH:mm, dd-MM");
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Compares the stored UTC expiry with the current UTC time. Renewal runs under the
    /// UPDATE_ACCESS_TOKEN key, so a caller arriving while a renewal is still running awaits that
    /// same task instead of starting a second one.
    /// </summary>
    public async Task UpdateTokensIfExpired()
    {
        if (Settings.AccessTokenExpires < DateTime.UtcNow)
        {
            await TaskService.StartService(TaskService.TaskType.UPDATE_ACCESS_TOKEN, UpdateAccessToken);
        }
    }

    /// <summary>
    /// Renews the access token from the stored refresh token. IProfileCore is resolved from the
    /// Prism container at call time. It logs out when there is no account, the refresh token is
    /// judged invalid, the response has no access token, or any exception is thrown.
    /// </summary>
    private async Task UpdateAccessToken()
    {
        var profileCore = ContainerLocator.Container.Resolve<IProfileCore>();

        var account = _accountStore.FindAccountsForService(AccountStoreService)
            .FirstOrDefault();

        if (account != null)
        {
            // Being offline returns before anything that can lead to a log-out, leaving the stored
            // tokens in place for a later attempt.
            if (!_connectivityService.IsConnectedToInternet())
                return;
                
            try
            {
                if (!await profileCore.IsRefreshTokenValid(account))
                {
                    await profileCore.LogOut();
                    return;
                }

                using (var client = new HttpClient(ApiHost.Handler()))
                {
                    var response = await client.RequestRefreshTokenAsync(new RefreshTokenRequest
                    {
                        Address = TokenUrl,
                        ClientId = ClientId,
                        RefreshToken = account.RefreshToken
                    }, CancellationToken.None);

                    // Requires both a response and a non-null AccessToken; an error reply from the
                    // token endpoint carries no access token and goes to the log-out branch.
                    if (response is { AccessToken: not null })
                    {
                        Settings.AccessTokenExpires = DateTime.UtcNow.AddSeconds(response.ExpiresIn - AccessTokenExpirationSeconds);
                        Settings.RefreshTokenExpires = DateTime.UtcNow.AddSeconds(_refreshTokenExpirationSeconds);
                        // Both tokens are overwritten with the response values and then saved in a
                        // single call.
                        account.RefreshToken = response.RefreshToken;
                        account.AccessToken = response.AccessToken;

                        _accountStore.Save(account, AccountStoreService);

                        Settings.CookieRefreshed = DateTime.Now.ToString("kl HH:mm, dd/MM");
                    }
                    else
                    {
                        await profileCore.LogOut();
                    }
                }
            }
            catch (Exception exception)
            {
                await profileCore.LogOut();
                // The log-out happens first and then the exception is reported with a message
                // naming the failure.
                this.AppCenterCrashReport(nameof(UpdateAccessToken), exception, new()
                {
                    {"Message", $"Could not get access token: {exception.Message}, logging out"}
                });
            }
        }
        else
        {
            await profileCore.LogOut();
            // No stored account while a renewal is due is treated as a broken session: the user is
            // logged out and a synthetic exception is reported.
            this.AppCenterCrashReport(nameof(UpdateAccessToken), new Exception("Could not find accounts for service, account is null. Access token failed, logging out."), null);
        }
    }
}
