using System;
using System.Linq;
using System.Threading.Tasks;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Mapper;
using IxdaLix.Services.Models;
using IxdaLix.Services.Web;

namespace IxdaLix.Services
{
    /// <summary>
    /// The signed-in user: the account kept in the account store under LoginConstants.ServiceId and
    /// the profile last read from the profile service.
    /// </summary>
    public class ProfileCore : IProfileCore
    {
        /// <summary>
        /// The last answer of IsUserLoggedIn (or false after LogOut), for code that has no
        /// ProfileCore at hand, such as the analytics.
        /// </summary>
        public static bool UserLoggedIn { get; private set; }

        private readonly IAccountStore _accountStore;
        private readonly IProfileWebService _profileWebService;
        private UserProfile _userProfile;

        public event EventHandler OnLoggedOut;

        public ProfileCore(IAccountStore accountStore, IProfileWebService profileWebService)
        {
            _accountStore = accountStore;
            _profileWebService = profileWebService;
            IsUserLoggedIn();
        }

        public async Task DeleteProfile()
        {
            await _profileWebService.DeleteProfile();
            await LogOut();
        }

        public async Task<UserProfile> UpdateProfile(UserProfile userProfile)
        {
            var apiProfile = await _profileWebService.UpdateProfile(userProfile.ToApiProfile());
            _userProfile = apiProfile.ToUserProfile();
            return DeepUserProfile();
        }

        public UserProfile DeepUserProfile()
        {
            return _userProfile?.DeepCopy();
        }

        public async Task<UserProfile> FetchProfile()
        {
            if (!IsUserLoggedIn())
                return null;

            var apiProfile = await _profileWebService.GetProfile();
            _userProfile = apiProfile.ToUserProfile();
            return DeepUserProfile();
        }

        public Account LoggedInAccount()
        {
            return _accountStore.FindAccountsForService(LoginConstants.ServiceId).FirstOrDefault();
        }

        public Task LogOut()
        {
            foreach (var account in _accountStore.FindAccountsForService(LoginConstants.ServiceId).ToList())
            {
                _accountStore.Delete(account, LoginConstants.ServiceId);
            }

            _userProfile = null;
            Settings.AccessTokenExpires = DateTime.UtcNow;
            Settings.RefreshTokenExpires = DateTime.UtcNow;
            UserLoggedIn = false;
            OnLoggedOut?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task<bool> IsRefreshTokenValid(Account account)
        {
            return Task.FromResult(account != null && account.RefreshToken.IsPresent() && Settings.RefreshTokenExpires > DateTime.UtcNow);
        }

        public bool IsUserLoggedIn()
        {
            UserLoggedIn = LoggedInAccount() != null && Settings.RefreshTokenExpires > DateTime.UtcNow;
            return UserLoggedIn;
        }
    }
}
