// Shared transport of the UnityWebRequest and WWW stand-ins: one synchronous request through a
// shared HttpClient (10 s timeout); file:// URLs read the file instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine.Networking
{
    sealed class HttpResult
    {
        public long code;
        public string status = "";
        public byte[] data = new byte[0];
        public string networkError;
        public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    static class Http
    {
        /// <summary>
        /// Requests give up after 10 s here, while Unity's UnityWebRequest waits with no time limit
        /// unless its timeout is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public static HttpResult Fetch(HttpMethod method, string url, HttpContent content)
        {
            var r = new HttpResult();
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    r.data = File.ReadAllBytes(url.Substring(7));
                    r.code = 200;
                    return r;
                }
                using var request = new HttpRequestMessage(method, url) { Content = content };
                using HttpResponseMessage response = client.Send(request);
                r.code = (int)response.StatusCode;
                r.status = r.code + " " + response.ReasonPhrase;
                r.headers["STATUS"] = "HTTP/" + response.Version + " " + r.status;
                foreach (var h in response.Headers) r.headers[h.Key] = string.Join(", ", h.Value);
                foreach (var h in response.Content.Headers) r.headers[h.Key] = string.Join(", ", h.Value);
                r.data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException || e is IOException || e is InvalidOperationException || e is UriFormatException || e is UnauthorizedAccessException)
            {
                r.networkError = e is OperationCanceledException ? "Request timeout" : e.Message;
            }
            return r;
        }
    }
}
