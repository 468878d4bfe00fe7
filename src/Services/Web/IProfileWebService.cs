/*
 * Profile web calls: fetch, update or delete the profile, set plates, phone or email, request
 * email or phone changes, confirm an SMS code, and change the password.
 */
using IxdaLix.Services.Models;

namespace IxdaLix.Services.Web
{
	public interface IProfileWebService
	{
		Task<ApiProfile> GetProfile();

		Task<bool> DeleteProfile();

		Task<ApiProfile> UpdateProfile(ApiProfile profile);

		Task UpdateVehicle(string[] vehicleRegistrationPlates);

		Task UpdatePhoneNumber(string phoneNumber);

		Task UpdateEmail(string email);

		Task RequestEmailChange(string email);

		Task RequestPhoneNumberChange(string phoneNumber);

		Task<bool> ConfirmSmsCode(string smsCode);

		Task ChangePassword(string oldPwd, string newPwd);
	}
}
