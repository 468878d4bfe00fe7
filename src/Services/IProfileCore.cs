using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
    public interface IProfileCore
    {
		/// <summary>
		/// Deletes the user profile form the server and local storage.
		/// </summary>
		Task DeleteProfile();
		

        /// <summary>
        /// Updates the user profile with the provided information and returns the updated profile.
        /// </summary>
        /// <param name="userProfile">The user profile to be updated.</param>
        /// <returns>The updated user profile.</returns>
        Task<UserProfile> UpdateProfile(UserProfile userProfile);
        

        /// <summary>
        /// Retrieves the deep user profile.
        /// </summary>
        /// <returns>The deep user profile.</returns>
        UserProfile DeepUserProfile();
        

        /// <summary>
        /// Fetches the user profile.
        /// </summary>
        /// <returns>The user profile if the user is logged in, null otherwise.</returns>
        Task<UserProfile> FetchProfile();
        

        /// <summary>
        /// Returns the account of the currently logged-in user.
        /// </summary>
        /// <returns>The account of the logged-in user.</returns>
        Account LoggedInAccount();


        /// <summary>
        /// Logs out the user.
        /// </summary>
        Task LogOut();


        /// <summary>
        /// Checks if the refresh token is valid for the specified account.
        /// </summary>
        /// <param name="account">The account for which to check the refresh token validity.</param>
        /// <returns>True if the refresh token is valid, false otherwise.</returns>
        Task<bool> IsRefreshTokenValid(Account account);
        

        /// <summary>
        /// Checks if the user is logged in by checking if at least one account exists and the refresh token is not expired.
        /// </summary>
        /// <returns>True if the user is logged in, false otherwise.</returns>
        bool IsUserLoggedIn();
        

        /// <summary>
        /// Event triggered when the user is logged out.
        /// </summary>
        event EventHandler OnLoggedOut;
    }
}
