/*
 * Android preference contract that reads and stores a registration ID and a never-show-rating
 * flag.
 */
namespace IxdaLix.Platforms.Android.Services
{
	public interface IPreferenceManagerService
	{
		string GetRegistrationId();
		void StoreRegistrationId(string token);
		bool GetNeverShowRating();
		void CreateNeverShowRating();
	}
}
