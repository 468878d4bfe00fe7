using System;
using System.Collections.Generic;
using System.Security.Claims;
using Newtonsoft.Json;

namespace IxdaLix.Services.Models
{
    /// <summary>
    /// A signed-in account as the account store keeps it: a user name and its properties (the
    /// values of the authorize response, the tokens and the user's claims).
    /// </summary>
    public class Account
    {
        public const string AccessTokenKey = "access_token";
        public const string RefreshTokenKey = "refresh_token";

        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; set; }

        public Account()
        {
            Properties = new Dictionary<string, string>();
        }

        public Account(string username, IDictionary<string, string> properties)
        {
            Username = username;
            Properties = new Dictionary<string, string>(properties ?? new Dictionary<string, string>());
        }

        [JsonIgnore]
        public string AccessToken
        {
            get => Properties.TryGetValue(AccessTokenKey, out var token) ? token : null;
            set => Properties[AccessTokenKey] = value;
        }

        [JsonIgnore]
        public string RefreshToken
        {
            get => Properties.TryGetValue(RefreshTokenKey, out var token) ? token : null;
            set => Properties[RefreshTokenKey] = value;
        }

        public void AddClaims(IEnumerable<Claim> claims)
        {
            foreach (var claim in claims ?? Array.Empty<Claim>())
            {
                Properties[claim.Type] = claim.Value;
            }
        }
    }
}
