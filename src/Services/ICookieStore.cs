namespace IxdaLix.Services
{
	public interface ICookieStore
	{
		/// <summary>
		/// Writes all stored cookies to the log.
		/// </summary>
		void DumpAllCookiesToLog();
		void DeleteAllCookiesForSite(string url);
		/// <summary>
		/// Clears cookies for the Alrevel sites in one call, so no URL is needed.
		/// </summary>
		void DeleteAllCookiesForAlrevel();
	}
}
