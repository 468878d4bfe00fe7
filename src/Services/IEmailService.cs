/*
 * Sends an email to one recipient, reporting the outcome as a bool.
 */
namespace IxdaLix.Services
{
	public interface IEmailService
	{
		Task<bool> SendEmail(string recipient);
	}
}
