/*
 * Fetches assistant information asynchronously in one call with no parameters.
 */
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
	public interface IAssistantService
	{
		Task<Assistant> GetAssistantInfo();
	}
}
