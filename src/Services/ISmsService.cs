/*
 * Sends an SMS, taking the body text first and the receiving number second.
 */
namespace IxdaLix.Services
{
	public interface ISmsService
	{
		Task<bool> SendSms(string bodyText, string reciverPhoneNumber);
	}
}
