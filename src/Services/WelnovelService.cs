using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using IxdaLix.Services.Models;
using Newtonsoft.Json;

namespace IxdaLix.Services
{
    /// <summary>
    /// AI suggestions for a trip from the Welnovel text service: the answer streams in as plain
    /// text, and each piece is handed on as soon as it arrives.
    /// </summary>
    public class WelnovelService : BaseRestService, IWelnovelService
    {
        private const string baseUrl = "https://api.welnovel.example/v1/suggestions";

        private const int TimeoutSeconds = 60;

        public IAsyncEnumerable<string> GetActivity(bool english, TravelMetaData travel, string previousSuggestion) => Stream("activity", english, travel, previousSuggestion);

        public IAsyncEnumerable<string> GetBook(bool english, TravelMetaData travel, string previousSuggestion) => Stream("book", english, travel, previousSuggestion);

        public IAsyncEnumerable<string> GetFood(bool english, TravelMetaData travel, string previousSuggestion) => Stream("food", english, travel, previousSuggestion);

        public IAsyncEnumerable<string> GetMovie(bool english, TravelMetaData travel, string previousSuggestion) => Stream("movie", english, travel, previousSuggestion);

        public IAsyncEnumerable<string> GetFunFact(bool english, TravelMetaData travel, string previousSuggestion) => Stream("funfact", english, travel, previousSuggestion);

        private async IAsyncEnumerable<string> Stream(string kind, bool english, TravelMetaData travel, string previousSuggestion, [EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            var body = JsonConvert.SerializeObject(new
            {
                language = english ? "en" : "no",
                travel,
                previousSuggestion
            });

            using var client = await GetChangerClient_WithCustomTimeout(null, false, TimeoutSeconds);
            using var request = new HttpRequestMessage(HttpMethod.Post, $"{baseUrl}/{kind}")
            {
                Content = new StringContent(body, Encoding.UTF8, "application/json")
            };
            using var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
            response.EnsureSuccessStatusCode();

            using var reader = new StreamReader(await response.Content.ReadAsStreamAsync(cancellationToken));
            var buffer = new char[256];
            int read;
            while ((read = await reader.ReadAsync(buffer, cancellationToken)) > 0)
            {
                yield return new string(buffer, 0, read);
            }
        }
    }
}
