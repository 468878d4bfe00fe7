/*
 * Stores accounts keyed by a service ID: find all of them, save one, or delete one.
 */
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
	public interface IAccountStore
	{
		IEnumerable<Account> FindAccountsForService(string serviceId);

		void Save(Account account, string serviceId);
		void Delete(Account account, string serviceId);

	}
}
