/*
 * SendAsync is the one path every HERE call takes. It builds the URL from HereSettings.BaseUrl,
 * the path, the key from ApiKeys and the escaped parameters, attaches a JSON body when one is
 * given, and sends it through a shared HttpClient. The response object is created first and filled
 * in place: a success status lets the subclass parse the body through Read, while any other status
 * or caught exception is stored in InnerException. Callers therefore check StatusCode and
 * InnerException instead of catching; only exceptions raised once the token is cancelled
 * propagate.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RaldaNo.HereMap.DataProvider.ApiKeyManager;
using RaldaNo.TDMapCore;

namespace RaldaNo.HereMap.DataProvider
{
    /// <summary>
    /// A response of the HERE service: its status, the error of a failed call, and what it holds
    /// </summary>
    public abstract class HereResponse
    {
        public HttpStatusCode StatusCode { get; set; }

        public Exception InnerException { get; set; }

        protected internal abstract void Read(string json);
    }

    /// <summary>
    /// Sends the requests of the HERE REST service; a failed call comes back in the response, not thrown
    /// </summary>
    internal static class HereClient
    {
        /// <summary>
        /// One client shared by all calls, so connections are reused instead of being opened per
        /// request.
        /// </summary>
        private static readonly HttpClient m_Client = new HttpClient();

        public static string Format(IMapLocation location)
        {
            // Invariant culture keeps "." as the decimal separator; e.g. 51.5 and -0.12 give
            // "51.5,-0.12" even under a culture that writes "51,5".
            return string.Format(CultureInfo.InvariantCulture, "{0},{1}", location.Latitude, location.Longitude);
        }

        public static async Task<TResponse> SendAsync<TResponse>(HttpMethod method,
                                                                 string path,
                                                                 string keyName,
                                                                 IDictionary<string, string> parameters,
                                                                 object body,
                                                                 CancellationToken token) where TResponse : HereResponse, new()
        {
            var response = new TResponse();
            try
            {
                // apiKey is always the first parameter, and a missing key is sent as an empty
                // value. Only values are escaped, not names, so parameter names must already be
                // URL-safe.
                var query = new[] { "apiKey=" + Uri.EscapeDataString(ApiKeys.GetKey(keyName) ?? "") }
                    .Concat(parameters.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value)));
                var request = new HttpRequestMessage(method, HereSettings.BaseUrl + path + "?" + string.Join("&", query));
                if (body != null)
                {
                    request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                }
                using (var http = await m_Client.SendAsync(request, token).ConfigureAwait(false))
                {
                    // The status is recorded before the body is read, so it stays set even when
                    // reading or parsing throws below.
                    response.StatusCode = http.StatusCode;
                    var text = await http.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (http.IsSuccessStatusCode)
                    {
                        // A Read that throws, e.g. on malformed JSON, is caught below, leaving a
                        // success StatusCode together with an InnerException.
                        response.Read(text);
                    }
                    else
                    {
                        response.InnerException = new HttpRequestException($"{(int) http.StatusCode} {http.ReasonPhrase}: {text}");
                    }
                }
            }
            catch (Exception ex) when (!token.IsCancellationRequested)
            {
                // The filter lets exceptions pass once the token is cancelled, so cancellation
                // reaches the caller as an exception. Every other failure, including an HttpClient
                // timeout while the token is not cancelled, is returned in the response.
                response.InnerException = ex;
            }
            return response;
        }
    }
}
