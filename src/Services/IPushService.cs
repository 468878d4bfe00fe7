/*
 * Push subscriptions per travel, token replacement from old to new, and device registration.
 */
using IxdaLix.Models;

namespace IxdaLix.Services
{
	public interface IPushService
	{
		Task Subscribe(Travel travel);

		Task Unsubscribe(Travel travel);

		Task ChangeToken(string oldToken, string newToken);

		Task RegisterForPushNotification();
	}
}
