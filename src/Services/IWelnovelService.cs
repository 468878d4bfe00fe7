/*
 * Each call streams its text as an IAsyncEnumerable of strings, read with await foreach; all five
 * calls take an English flag, travel metadata and the previous suggestion.
 */
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
	public interface IWelnovelService
	{
		IAsyncEnumerable<string> GetActivity(bool english, TravelMetaData travel, string previousSuggestion);
		IAsyncEnumerable<string> GetBook(bool english, TravelMetaData travel, string previousSuggestion);
		IAsyncEnumerable<string> GetFood(bool english, TravelMetaData travel, string previousSuggestion);
		IAsyncEnumerable<string> GetMovie(bool english, TravelMetaData travel, string previousSuggestion);
		IAsyncEnumerable<string> GetFunFact(bool english, TravelMetaData travel, string previousSuggestion);
	}
}
