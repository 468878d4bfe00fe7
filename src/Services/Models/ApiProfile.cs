/*
 * An API-facing copy of a user profile that converts to and from UserInfoProfile in both
 * directions. The constructor copies each field from a UserInfoProfile, trimming most strings and
 * splitting the comma-separated plate string into a trimmed array. ToUserInfoProfile reverses
 * this: it trims again and joins the plates with bare commas. Round trips therefore keep the
 * values but can change the plate text's spacing.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace IxdaLix.Services.Models
{
    public class ApiProfile
    {
        /// <summary>
        /// Only the name and phone properties carry explicit JSON keys; the rest are matched by
        /// their property names.
        /// </summary>
        [JsonProperty("given_name")]
        public string FirstName { get; set; }

        [JsonProperty("family_name")]
        public string LastName { get; set; }

        public string Email { get; set; }

        [JsonProperty("phone_number")]
        public string PhoneNumber { get; set; }

        public string PostalCode { get; set; }

        public string PostalCity { get; set; }

        public bool? AllowCommercialContentOnSMS { get; set; }

        public string Address { get; set; }

        public string Gender { get; set; }

        public DateTime? Birthdate { get; set; }

        public string[] VehicleRegistrationPlates { get; set; }

        public string HomeAirport { get; set; }

        public bool EmailVerified { get; set; }

        public bool PhoneNumberVerified { get; set; }

        /// <summary>
        /// Gender and HomeAirport are copied untrimmed. Plates "AB1, CD2" become ["AB1", "CD2"];
        /// empty items between commas are kept, so "AB1,,CD2" yields three entries. A null argument
        /// throws here.
        /// </summary>
        public ApiProfile(UserInfoProfile userinfoProfile)
        {
            FirstName = userinfoProfile.FirstName?.Trim();
            LastName = userinfoProfile.LastName?.Trim();
            Email = userinfoProfile.Email?.Trim();
            PhoneNumber = userinfoProfile.PhoneNumber?.Trim();
            PostalCode = userinfoProfile.PostalCode?.Trim();
            PostalCity = userinfoProfile.PostalCity?.Trim();
            AllowCommercialContentOnSMS = userinfoProfile.AllowCommercialContentOnSMS;
            Address = userinfoProfile.Address?.Trim();
            Gender = userinfoProfile.Gender;
            Birthdate = userinfoProfile.Birthdate;
            VehicleRegistrationPlates = userinfoProfile.VehicleRegistrationPlates?.Split(',').Select(plate => plate.Trim()).ToArray();
            HomeAirport = userinfoProfile.HomeAirport;
            EmailVerified = userinfoProfile.EmailVerified;
            PhoneNumberVerified = userinfoProfile.PhoneNumberVerified;
        }

        /// <summary>
        /// Plates are rejoined without spaces, so the example above comes back as "AB1,CD2" rather
        /// than the original text; a null array stays null.
        /// </summary>
        public UserInfoProfile ToUserInfoProfile()
        {
            return new UserInfoProfile
            {
                FirstName = FirstName?.Trim(),
                LastName = LastName?.Trim(),
                Email = Email?.Trim(),
                PhoneNumber = PhoneNumber?.Trim(),
                PostalCode = PostalCode?.Trim(),
                PostalCity = PostalCity?.Trim(),
                AllowCommercialContentOnSMS = AllowCommercialContentOnSMS,
                Address = Address?.Trim(),
                Gender = Gender,
                Birthdate = Birthdate,
                VehicleRegistrationPlates = VehicleRegistrationPlates == null ? null : string.Join(",", VehicleRegistrationPlates),
                HomeAirport = HomeAirport,
                EmailVerified = EmailVerified,
                PhoneNumberVerified = PhoneNumberVerified,
            };
        }
    }
}
