/*
 * Reads the access token, requests tokens with a code, refreshes expired tokens, and fetches
 * claims.
 */
namespace IxdaLix.Services
{
	public interface ILoginService
	{
		string GetAccessToken();
		Task<bool> RequestRefreshToken(string code);
		Task UpdateTokensIfExpired();
		Task<bool> GetClaims();
	}
}
