/*
 * Starts a call to one number, returning a bool result.
 */
namespace IxdaLix.Services
{
	public interface IPhoneService
	{
		bool Call(string reciverPhoneNumber);
	}
}
