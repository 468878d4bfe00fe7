/*
 * Wraps the profile REST endpoints for the signed-in user, passing Oauth as true on every call
 * through the BaseRestService helpers. Reads go to the OpenID userinfo endpoint and are mapped to
 * ApiProfile, updates send PATCH bodies holding only the changed fields, and email, phone and
 * password changes POST to their endpoints and turn the server's first validation message into an
 * exception or a false result.
 */
using IxdaLix.Exceptions;
using IxdaLix.Extensions;
using IxdaLix.Resources.Strings;
using IxdaLix.Services.Models;
using System;
using System.Threading.Tasks;

namespace IxdaLix.Services.Web
{
    public class ProfileWebService : BaseRestService, IProfileWebService
    {
        private const bool Oauth = true;

        public static readonly string ProfileBaseUrl = $"https://api.airportoperator.example/minprofil-api/v2.0/Profile";

        public async Task<ApiProfile> GetProfile()
        {
            // A null userinfo response yields a null profile.
            var userInfo = await GetJsonAsync<UserInfoProfile>($"https://id.airportoperator.example/YOUR_TENANT_ID/b2c_1a_unify_login/openid/v2.0/userinfo", null, Oauth);

            return userInfo?.ToApiProfile();
        }

        public async Task<bool> DeleteProfile()
        {
            return await DeleteAsync(ProfileBaseUrl, null, Oauth);
        }

        public async Task<ApiProfile> UpdateProfile(ApiProfile apiProfile)
        {
            // The PATCH response is not read; the caller gets back the same object it passed in.
            await PatchDataAsync<ApiProfile>(ProfileBaseUrl, apiProfile, null, Oauth);

            return apiProfile;
        }

        public async Task UpdateVehicle(string[] vehicleRegistrationPlates)
        {
            // Each anonymous object carries a single property, so the PATCH body holds only that
            // one field.
            await PatchDataAsync<ApiProfile>(ProfileBaseUrl, new { VehicleRegistrationPlates = vehicleRegistrationPlates }, null, Oauth);
        }

        public async Task UpdatePhoneNumber(string phoneNumber)
        {
            await PatchDataAsync<ApiProfile>(ProfileBaseUrl, new { phoneNumber }, null, Oauth);
        }

        public async Task UpdateEmail(string email)
        {
            await PatchDataAsync<ApiProfile>(ProfileBaseUrl, new { email }, null, Oauth);
        }

        public async Task RequestEmailChange(string email)
        {
            var emailChange = await PostDataAsync<ValidationErrorMessage>(ProfileBaseUrl + "/changeEmail/request", new { Email = email }, null, Oauth, true);
            // Only the first validation message is checked; an exact match with the server's
            // "already in use" text becomes an UnauthorizedException with the user-facing text,
            // and any other non-blank message a generic save error.
            if (emailChange != null && emailChange.ValidationErrorMessages != null && !string.IsNullOrWhiteSpace(emailChange.ValidationErrorMessages[0].Message))
            {
                if(string.Equals(emailChange.ValidationErrorMessages[0].Message, Strings.ProfilePage_EmailAlreadyInUseServerError))
                {
                    throw new UnauthorizedException(Strings.ProfilePage_EmailAlreadyInUse);
                }
                throw new Exception(Strings.ProfilePage_SaveError);
            }
        }

        public async Task RequestPhoneNumberChange(string phoneNumber)
        {
            var phoneNumberRequest = await PostDataAsync<ValidationErrorMessage>(ProfileBaseUrl + "/changePhoneNumber/request", new { PhoneNumber = phoneNumber }, null, Oauth, true);
            // Here the first message is matched with Contains rather than exact equality, and a
            // null first entry counts as success.
            if (phoneNumberRequest != null && phoneNumberRequest.ValidationErrorMessages != null)
            {
                if (!string.IsNullOrWhiteSpace(phoneNumberRequest.ValidationErrorMessages[0]?.Message))
                {
                    if (phoneNumberRequest.ValidationErrorMessages[0].Message.Contains(Strings.ProfilePage_PhoneAlreadyInUseServerError))
                        throw new UnauthorizedException(Strings.ProfilePage_PhoneAlreadyInUse);

                    throw new Exception(Strings.ProfilePage_SaveError);
                }
            }

        }

        public async Task<bool> ConfirmSmsCode(string smsCode)
        {
            var confirmUpdate = await PostDataAsync<ValidationErrorMessage>(ProfileBaseUrl + "/changePhoneNumber/confirm", new { smsCode }, null, Oauth, true);
            // False only when the first validation message is non-blank; a null response or null
            // message list counts as confirmed.
            if (confirmUpdate != null && confirmUpdate.ValidationErrorMessages != null && !string.IsNullOrWhiteSpace(confirmUpdate.ValidationErrorMessages[0].Message))

                return false;
            return true;
        }

        public async Task ChangePassword(string oldPwd, string newPwd)
        {
            var response = new ServerErrorMessage();

            // Transport or parsing failures are reported with the original exception nested, then
            // rethrown as the generic save error so callers see a single message.
            try
            {
                response = await PostDataAsync<ServerErrorMessage>(ProfileBaseUrl + "/Password/change", new { OldPassword = oldPwd, NewPassword = newPwd }, null, Oauth, true);
            }
            catch (Exception ex)
            {
                this.AppCenterCrashReport(nameof(ChangePassword), new Exception(nameof(ChangePassword), ex), new System.Collections.Generic.Dictionary<string, string> {
                    { "Message", $"Got exception while updating password {ex}" }
                });

                throw new Exception(Strings.ProfilePage_SaveError);
            }

            // A non-blank server message means the change failed: text containing the
            // invalid-password marker becomes an UnauthorizedException about the current password,
            // anything else a generic save error, each reported before throwing.
            if (response != null && response.Message.IsPresent())
            {
                if (response.Message.Contains(Strings.ProfilePage_NewPassword_ServerValidation_Invalid))
                {
                    this.AppCenterCrashReport(nameof(ChangePassword), new Exception(nameof(ChangePassword)), new System.Collections.Generic.Dictionary<string, string> {
                    { "Message", $"Got error message while updating password, password incorrect {response}" }
                });

                    throw new UnauthorizedException(Strings.ProfilePage_NewPassword_IncorrectCurrentPassword);
                }

                this.AppCenterCrashReport(nameof(ChangePassword), new Exception(nameof(ChangePassword)), new System.Collections.Generic.Dictionary<string, string> {
                    { "Message", $"Got error message while updating password {response}" }
                });

                throw new Exception(Strings.ProfilePage_SaveError);
            }
        }
    }
}
