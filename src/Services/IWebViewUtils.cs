/*
 * A single call that clears the web view cache.
 */
namespace IxdaLix.Services
{
	public interface IWebViewUtils
	{
		void ClearCache();
	}
}
