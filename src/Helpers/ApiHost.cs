using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace IxdaLix.Helpers
{
    /// <summary>
    /// Points every request of the app at the host that the environment variable IXDALIX_API_HOST
    /// names, when it is set: https://HOST/path?query is sent to IXDALIX_API_HOST/HOST/path?query.
    /// Unset, addresses stay as they are.
    /// </summary>
    public static class ApiHost
    {
        private static string Host => Environment.GetEnvironmentVariable("IXDALIX_API_HOST")?.TrimEnd('/');

        public static string Rewrite(string url)
        {
            var host = Host;
            if (string.IsNullOrEmpty(host) || !Uri.TryCreate(url, UriKind.Absolute, out var uri) || url.StartsWith(host + "/"))
                return url;

            return $"{host}/{uri.Authority}{uri.PathAndQuery}{uri.Fragment}";
        }

        /// <summary>
        /// Turns a rewritten address back into the one the app asked for.
        /// </summary>
        public static string Original(string url)
        {
            var host = Host;
            if (string.IsNullOrEmpty(host) || url == null || !url.StartsWith(host + "/"))
                return url;

            return "https://" + url.Substring(host.Length + 1);
        }

        /// <summary>
        /// The handler for an HttpClient whose requests are rewritten.
        /// </summary>
        public static HttpMessageHandler Handler() => new RewriteHandler { InnerHandler = new HttpClientHandler() };

        private class RewriteHandler : DelegatingHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                request.RequestUri = new Uri(Rewrite(request.RequestUri.ToString()));
                return base.SendAsync(request, cancellationToken);
            }
        }
    }
}
