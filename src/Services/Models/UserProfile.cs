/*
 * Editable user profile with conversion and comparison helpers. ToApiProfile maps it through a
 * UserInfoProfile into ApiProfile, and DeepCopy takes a snapshot. Equals compares two snapshots by
 * formatted text, while ChangedProps compares them field by field through reflection. Equality and
 * hashing both rest on ToString.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdaLix.Services.Models
{
    public class UserProfile : IEquatable<UserProfile>
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string FullName => FirstName + " " + LastName;

        public string Email { get; set; }

        public bool EmailVerified { get; set; }

        public string PostalCode { get; set; }

        public string PhoneNumber { get; set; }

        public bool PhoneNumberVerified { get; set; }

        public bool? AllowCommercialContentOnSMS { get; set; }

        public string AcceptedTerms { get; set; }

        public string VehicleRegistrationPlates { get; set; }

        public string HomeIata { get; set; }

        /// <summary>
        /// Spaces are removed from the phone number, so "12 34 56" becomes "123456". Address, city,
        /// gender and birthdate stay null, and AcceptedTerms is not carried over.
        /// </summary>
        public ApiProfile ToApiProfile()
        {
            return new ApiProfile(new UserInfoProfile
            {
                FirstName = FirstName?.Trim(),
                LastName = LastName?.Trim(),
                PostalCode = PostalCode?.Trim(),
                Email = Email?.Trim(),
                EmailVerified = EmailVerified,
                PhoneNumber = PhoneNumber?.Replace(" ", ""),
                PhoneNumberVerified = PhoneNumberVerified,
                AllowCommercialContentOnSMS = AllowCommercialContentOnSMS,
                VehicleRegistrationPlates = VehicleRegistrationPlates,
                HomeAirport = HomeIata,
            });
        }

        /// <summary>
        /// Every field is a string, bool or nullable bool, so the member-wise clone shares no state
        /// that can change underneath the copy.
        /// </summary>
        public UserProfile DeepCopy()
        {
            return (UserProfile)MemberwiseClone();
        }

        /// <summary>
        /// Compares formatted text ignoring case, so profiles differing only in
        /// VehicleRegistrationPlates or HomeIata, which ToString leaves out, count as equal.
        /// </summary>
        public bool Equals(UserProfile other)
        {
            return ToString().Equals(other?.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }

        public IList<string> ChangedProps(UserProfile other)
        {
            var changedProps = new List<string>();

            // The fields read here are the hidden backing fields of the auto-properties; FullName
            // has none, so it is never reported.
            foreach (var fieldInfo in GetType().GetTypeInfo().DeclaredFields)
            {
                var thisValue = fieldInfo.GetValue(this);
                var otherValue = fieldInfo.GetValue(other);

                // A field counts as changed when the values differ by Equals or exactly one side
                // is null; two nulls count as unchanged.
                if ((thisValue != null && !thisValue.Equals(otherValue))
                    || (thisValue == null && otherValue != null))
                {
                    // For a backing field named "<FirstName>k__BackingField", '<' is at 0 and '>'
                    // at 10, so Substring(1, 9) yields "FirstName"; this relies on '<' being
                    // first.
                    var name = fieldInfo.Name.Substring(fieldInfo.Name.IndexOf('<') + 1, fieldInfo.Name.IndexOf('>') - 1);
                    changedProps.Add(name);
                }
            }
            return changedProps;
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("[UserProfile: FirstName={0}, LastName={1}, FullName={2}, Email={3}, EmailVerified={4}, PostalCode={5}, PhoneNumber={6}, PhoneNumberVerified={7}, AllowCommercialContentOnSMS={8}, AcceptedTerms={9}]", FirstName, LastName, FullName, Email, EmailVerified, PostalCode, PhoneNumber, PhoneNumberVerified, AllowCommercialContentOnSMS, AcceptedTerms);
        }
    }
}
