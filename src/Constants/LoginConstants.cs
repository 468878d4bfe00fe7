/*
 * Holds the OAuth 2.0 and OpenID Connect settings for sign-in: endpoint paths joined onto one
 * tenant base URL at compile time, policy query strings for account changes, redirect addresses
 * and the scope list. It also supplies the PKCE pieces: a code verifier that is created once and
 * stored in Settings, and an S256 challenge derived from it. Because the verifier is reused, the
 * challenge sent with the authorize request matches the verifier later sent to the token endpoint
 * as long as Settings keeps the stored value.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using IxdaLix.Extensions;
using IxdaLix.Helpers;

namespace IxdaLix.Constants
{
    public static class LoginConstants
    {
        public const string ServiceId = "alrevel_reise_id";
        public const string Scopes = "b2ctenant";
        public const string ClientId = "YOUR_CLIENT_ID";
        public const string Domain = "login.example";
        /// <summary>
        /// Constant interpolated strings let every URL below stay const; each endpoint is BaseUrl
        /// plus a relative path, e.g. AccessTokenUrl ends in
        /// "/b2c_1a_unify_login/oauth2/v2.0/token".
        /// </summary>
        public const string BaseUrl = $"https://{Domain}/YOUR_TENANT_ID/b2c_1a_unify_login/";
        public const string ResponseType = "code";
        public const string Authorize = "oauth2/v2.0/authorize";
        public const string Userinfo = "openid/v2.0/userinfo";
        public const string Token = "oauth2/v2.0/token";
        public const string Logout = "oauth2/v2.0/logout";
        public const string AccessTokenValidation = "connect/accesstokenvalidation";
        public const string DeleteProfile = "?p=B2C_1A_DELETEUSER&prompt=login";
        public const string ChangeEmail = "?p=B2C_1A_CHANGESIGNINNAME&prompt=login";
        public const string ChangePassword = "?p=B2C_1A_CHANGEPASSWORD&prompt=login";
        public const string ChangePhone = "?p=B2C_1A_CHANGEPHONENUMBER&prompt=login";
        public const string ContextParameter = "user_context:";
        public const string LanguageParameter = "user_language:";
        public const string NorwegianLanguage = "nb-NO";
        public const string EnglishLanguage = "en-US";
        /// <summary>
        /// A mutable static field, not const, whose value starts with a space; any code joining it
        /// onto other text keeps that separator.
        /// </summary>
        public static string Scope = " openid offline_access https://b2ctenant.example/scopes/commercialparkingapi:read https://b2ctenant.example/scopes/commercialparkingapi:write https://b2ctenant.example/scopes/paymentapi:write https://b2ctenant.example/scopes/paymentapi:read https://b2ctenant.example/scopes/profileapi https://b2ctenant.example/scopes/profile:write https://b2ctenant.example/scopes/profile https://b2ctenant.example/scopes/email https://b2ctenant.example/scopes/phone https://b2ctenant.example/scopes/alrevel_profile https://b2ctenant.example/scopes/followflightapi:read https://b2ctenant.example/scopes/followflightapi:write";
        public const string AuthorizeUrl = $"{BaseUrl}{Authorize}";
        public const string AccessTokenValidationUrl = $"{BaseUrl}{AccessTokenValidation}";
        /// <summary>
        /// Cannot be const because an int is interpolated; DefaultId is const, so its later
        /// declaration does not matter, and the value is "user_context:1".
        /// </summary>
        public static readonly string DefaultAcrValues = $"{ContextParameter}{DefaultId}";
        public const int DefaultId = 1;
        public const string NorwegianAcrValues = $"{LanguageParameter}{NorwegianLanguage}";
        public const string EnglishAcrValues = $"{LanguageParameter}{EnglishLanguage}";
        public const string AccessTokenUrl = $"{BaseUrl}{Token}";
        public const string UserInfoUrl = $"{BaseUrl}{Userinfo}";
        /// <summary>
        /// The doubled braces become {0} and {1}, placeholders for string.Format: first the ID
        /// token, then a post-logout address such as LogoutRedirectUrl, both inserted as given.
        /// </summary>
        public const string LogoutUrlTemplate = $"{BaseUrl}{Logout}?id_token_hint={{0}}&post_logout_redirect_uri={{1}}";
        public const string RedirectUrl = "https://localhost/avinorauth-client-flightapp";
        public const string RedirectUri = RedirectUrl;
        /// <summary>
        /// The name of the OAuth state parameter, taken from IdentityModel's OIDC constants.
        /// </summary>
        public const string State = IdentityModel.OidcConstants.AuthorizeResponse.State;
        public const string AccountProvider = ServiceId;
        public const string LogoutRedirectUrl = "https://localhost/avinorauth-client-flightapp/logout";
        /// <summary>
        /// Each account action is the authorize URL plus a query that selects another policy and
        /// forces a fresh login with prompt=login.
        /// </summary>
        public const string DeleteProfileUrl = $"{BaseUrl}{Authorize}{DeleteProfile}";
        public const string ChangeEmailUrl = $"{BaseUrl}{Authorize}{ChangeEmail}";
        public const string ChangePasswordUrl = $"{BaseUrl}{Authorize}{ChangePassword}";
        public const string ChangePhoneUrl = $"{BaseUrl}{Authorize}{ChangePhone}";

        /// <summary>
        /// Computed on every read; with a stored verifier present, repeated reads give the same
        /// challenge.
        /// </summary>
        public static string CodeChallange => GenerateCodeChallenge(GenerateCodeVerifier());

        public static string GenerateCodeVerifier()
        {
            if (Settings.CodeVerifier.IsPresent())
            {
                return Settings.CodeVerifier;
            }

            // 32 random bytes encode to 44 Base64 characters with one '=' pad, trimmed to 43, the
            // minimum PKCE verifier length.
            var random = new byte[32];
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(random);
            }

            Settings.CodeVerifier = Base64UrlEncode(random);
            return Settings.CodeVerifier;
        }

        private static string Base64UrlEncode(byte[] bytes)
        {
            // Base64url form: padding removed and '+' and '/' swapped for URL-safe '-' and '_'.
            return Convert.ToBase64String(bytes)
                .TrimEnd('=')
                .Replace('+', '-')
                .Replace('/', '_');
        }

        public static string GenerateCodeChallenge(string codeVerifier)
        {
            // ASCII is enough because the verifier holds only base64url characters; the 32-byte
            // SHA-256 hash encodes to 43 characters.
            var asciiBytes = Encoding.ASCII.GetBytes(codeVerifier);
            using var sha256 = SHA256.Create();
            return Base64UrlEncode(sha256.ComputeHash(asciiBytes));
        }
    }
}
