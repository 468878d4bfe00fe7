using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
	public interface IConsentsService
	{
		/// <summary>
		/// Fetch all user consents
		/// </summary>
		/// <returns><see cref="List{ConsentsGrouped}"/></returns>
		Task<List<ConsentsGrouped>> GetUserConsents();

		/// <summary>
		/// Update user consent
		/// </summary>
		/// <returns><see cref="bool"/></returns>
		Task<bool> UpdateConsent(bool hasConsented, long consentKey);


        /// <summary>
        /// Returns the same grouped shape as GetUserConsents.
        /// </summary>
        Task<List<ConsentsGrouped>> Check();
	}
}
