using IxdaLix.Services.Models;

namespace IxdaLix.Mapper
{
    /// <summary>
    /// The profile as the profile service gives it, mapped to the profile the app holds.
    /// </summary>
    public static class ProfileMapper
    {
        /// <summary>
        /// Plates are joined with a comma, as the user info claim holds them.
        /// </summary>
        public static UserProfile ToUserProfile(this ApiProfile apiProfile)
        {
            if (apiProfile == null)
                return null;

            return new UserProfile
            {
                FirstName = apiProfile.FirstName,
                LastName = apiProfile.LastName,
                Email = apiProfile.Email,
                EmailVerified = apiProfile.EmailVerified,
                PostalCode = apiProfile.PostalCode,
                PhoneNumber = apiProfile.PhoneNumber,
                PhoneNumberVerified = apiProfile.PhoneNumberVerified,
                AllowCommercialContentOnSMS = apiProfile.AllowCommercialContentOnSMS,
                VehicleRegistrationPlates = apiProfile.VehicleRegistrationPlates == null ? null : string.Join(",", apiProfile.VehicleRegistrationPlates),
                HomeIata = apiProfile.HomeAirport,
            };
        }
    }
}
