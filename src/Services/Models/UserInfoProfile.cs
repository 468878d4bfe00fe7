/*
 * Profile read from JSON claims: each property maps to a claim key through JsonProperty, several
 * of them full schema URIs. The vehicle plates arrive as one comma-separated string, and
 * ToApiProfile converts the whole profile to the ApiProfile shape.
 */
using System;
using Newtonsoft.Json;

namespace IxdaLix.Services.Models
{
    public class UserInfoProfile
    {
        [JsonProperty("given_name")]
        public string FirstName { get; set; }

        [JsonProperty("family_name")]
        public string LastName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("email_verified")]
        public bool EmailVerified { get; set; }

        [JsonProperty("phone_number")]
        public string PhoneNumber { get; set; }

        [JsonProperty("phone_number_verified")]
        public bool PhoneNumberVerified { get; set; }

        /// <summary>
        /// These keys must match the claim names exactly; Address, Gender and Birthdate have no
        /// attribute and use default matching on their property names.
        /// </summary>
        [JsonProperty("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/postalcode")]
        public string PostalCode { get; set; }

        [JsonProperty("http://schemas.alrevel.no/minprofil/2017/03/claims/postal_city")]
        public string PostalCity { get; set; }

        [JsonProperty("http://schemas.alrevel.no/minprofil/2016/12/claims/allowcommercialcontentonsms")]
        public bool? AllowCommercialContentOnSMS { get; set; }

        public string Address { get; set; }

        public string Gender { get; set; }

        public DateTime? Birthdate { get; set; }

        /// <summary>
        /// Plates are one comma-separated string; ApiProfile splits and trims it into an array.
        /// </summary>
        [JsonProperty("http://schemas.alrevel.no/minprofil/2017/03/claims/vehicleregistrationplates")]
        public string VehicleRegistrationPlates { get; set; }

        [JsonProperty("http://schemas.alrevel.no/minprofil/2017/08/claims/homeairport")]
        public string HomeAirport { get; set; }

        /// <summary>
        /// Delegates to the ApiProfile constructor, which trims text fields and splits the plates.
        /// </summary>
        public ApiProfile ToApiProfile()
        {
            return new ApiProfile(this);
        }
    }
}
