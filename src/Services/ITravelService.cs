using IxdaLix.Models;

namespace IxdaLix.Services
{
	public interface ITravelService
	{
		/// <summary>
		/// Raised after Sync completes.
		/// </summary>
		event EventHandler Synced;

		/// <summary>
		/// Add, Update and Delete are synchronous and report success as a bool. Changes reach the
		/// server only through Sync.
		/// </summary>
		bool Add(Travel travel);

		bool Update(Travel travel);

		bool Delete(Travel travel);

		/// <summary>
		/// Syncs the Travels that are stored in the database with the server
		/// </summary>
		Task Sync();

		/// <summary>
		/// Gets the follow list for the user, if available, from the database.
		/// </summary>
		/// <returns>List of saved travels</returns>
		List<Travel> Get();

		/// <summary>
		/// How many travels have been added to the user account
		/// </summary>
		int TravelsCount();
	}
}
