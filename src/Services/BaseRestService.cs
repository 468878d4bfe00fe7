using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using IxdaLix.Exceptions;
using IxdaLix.Helpers;
using Newtonsoft.Json;
using Prism.Ioc;

namespace IxdaLix.Services
{
    /// <summary>
    /// JSON over HTTP for the app's web services. With oauth the signed-in user's access token is
    /// sent as a bearer token. Failures come back as the exceptions of IxdaLix.Exceptions: no
    /// connection or a timeout as NoInternetException, 401 as UnauthorizedException, 403 and 405
    /// as NotAllowedException, 404 as DataNotFoundException, any other error status as
    /// RestException.
    /// </summary>
    public abstract class BaseRestService
    {
        private const int DefaultTimeoutSeconds = 30;
        private const string UserAgent = "IxdaLix/1.0 (airport travel app; app@airport.example)";

        protected async Task<T> GetJsonAsync<T>(string url, Dictionary<string, string> headers = null, bool oauth = false, int timeoutSeconds = default)
        {
            using var client = await CreateClient(headers, oauth, timeoutSeconds);
            return await Deserialize<T>(await Send(() => client.GetAsync(url)));
        }

        /// <summary>
        /// With returnBodyOnError the error body is read as T instead of being thrown.
        /// </summary>
        protected async Task<T> PostDataAsync<T>(string url, object data, Dictionary<string, string> headers = null, bool oauth = false, bool returnBodyOnError = false, int timeoutSeconds = default)
        {
            using var client = await CreateClient(headers, oauth, timeoutSeconds);
            return await Deserialize<T>(await Send(() => client.PostAsync(url, JsonContent(data)), returnBodyOnError));
        }

        protected async Task<bool> PutDataAsync(string url, object data, Dictionary<string, string> headers = null, bool oauth = false, int timeoutSeconds = default)
        {
            using var client = await CreateClient(headers, oauth, timeoutSeconds);
            return (await Send(() => client.PutAsync(url, JsonContent(data)))).IsSuccessStatusCode;
        }

        protected async Task<T> PatchDataAsync<T>(string url, object data, Dictionary<string, string> headers = null, bool oauth = false, int timeoutSeconds = default)
        {
            using var client = await CreateClient(headers, oauth, timeoutSeconds);
            return await Deserialize<T>(await Send(() => client.PatchAsync(url, JsonContent(data))));
        }

        protected async Task<bool> DeleteAsync(string url, Dictionary<string, string> headers = null, bool oauth = false, int timeoutSeconds = default)
        {
            using var client = await CreateClient(headers, oauth, timeoutSeconds);
            return (await Send(() => client.DeleteAsync(url))).IsSuccessStatusCode;
        }

        /// <summary>
        /// A client for calls the caller sends itself; the caller disposes it.
        /// </summary>
        protected async Task<HttpClient> GetChangerClient_WithCustomTimeout(string baseAddress, bool oauth, int timeoutSeconds)
        {
            var client = await CreateClient(null, oauth, timeoutSeconds);
            if (!string.IsNullOrEmpty(baseAddress))
                client.BaseAddress = new Uri(baseAddress);
            return client;
        }

        protected async Task<T> Deserialize<T>(HttpResponseMessage response)
        {
            var json = await response.Content.ReadAsStringAsync();
            return string.IsNullOrWhiteSpace(json) ? default : JsonConvert.DeserializeObject<T>(json);
        }

        private static async Task<HttpClient> CreateClient(Dictionary<string, string> headers, bool oauth, int timeoutSeconds)
        {
            var client = new HttpClient(ApiHost.Handler())
            {
                Timeout = TimeSpan.FromSeconds(timeoutSeconds > 0 ? timeoutSeconds : DefaultTimeoutSeconds)
            };
            client.DefaultRequestHeaders.UserAgent.ParseAdd(UserAgent);
            foreach (var header in headers ?? new Dictionary<string, string>())
                client.DefaultRequestHeaders.TryAddWithoutValidation(header.Key, header.Value);

            if (oauth)
            {
                var loginService = ContainerLocator.Container.Resolve<ILoginService>();
                // Only a signed-in account has tokens to refresh; without one the refresh would log
                // out, and the airport overview would fall back to the nearest airport.
                if (loginService.GetAccessToken() != null)
                    await loginService.UpdateTokensIfExpired();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", loginService.GetAccessToken());
            }

            return client;
        }

        private static StringContent JsonContent(object data) =>
            new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");

        private static async Task<HttpResponseMessage> Send(Func<Task<HttpResponseMessage>> request, bool returnBodyOnError = false)
        {
            HttpResponseMessage response;
            try
            {
                response = await request();
            }
            catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
            {
                throw new NoInternetException(ex.Message, ex);
            }

            if (response.IsSuccessStatusCode || returnBodyOnError)
                return response;

            var body = await response.Content.ReadAsStringAsync();
            throw response.StatusCode switch
            {
                HttpStatusCode.Unauthorized => new UnauthorizedException(body),
                HttpStatusCode.Forbidden or HttpStatusCode.MethodNotAllowed => new NotAllowedException(body),
                HttpStatusCode.NotFound => new DataNotFoundException(body),
                _ => new RestException(response.StatusCode, body)
            };
        }
    }
}
