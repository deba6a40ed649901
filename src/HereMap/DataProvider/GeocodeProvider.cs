/*
 * Two providers turn geocoding requests into query parameters for the HERE "geocode" and
 * "revgeocode" paths and hand them to HereClient.SendAsync, which gives back a GeocodeResponse
 * typed as the interface the caller reads. GeocodeProvider instances are cached in a shared
 * concurrent dictionary, one per key name and result limit. ReverseGeocodeProvider is a single
 * instance and passes no key name. Resolve wraps ResolveAsync for synchronous callers, blocking
 * the calling thread until the call finishes, and reports through a callback.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using RaldaNo.HereMap.DataProvider.GeoCoder;

namespace RaldaNo.HereMap.DataProvider
{
    /// <summary>
    /// Geocodes addresses with the API key of its name, returning at most MaxResults results
    /// </summary>
    public class GeocodeProvider
    {
        /// <summary>
        /// Keyed by key name and limit joined with "|", e.g. "keyA|10". Under contention GetOrAdd
        /// may run the factory more than once, but only one instance is stored and returned.
        /// </summary>
        private static readonly ConcurrentDictionary<string, GeocodeProvider> m_Instances = new ConcurrentDictionary<string, GeocodeProvider>();

        private GeocodeProvider(string keyName, int maxResults)
        {
            this.KeyName = keyName;
            this.MaxResults = maxResults;
        }

        public string KeyName { get; }

        public int MaxResults { get; }

        /// <summary>
        /// One instance per key name and limit
        /// </summary>
        public static GeocodeProvider GetInstance(string keyName, int maxResults = 10)
        {
            return m_Instances.GetOrAdd(keyName + "|" + maxResults, _ => new GeocodeProvider(keyName, maxResults));
        }

        public async Task<IGeocodeResponse> ResolveAsync(GeocodeRequest request, CancellationToken token)
        {
            // A limit set on the request wins over the provider's own; e.g. a provider made with
            // 10 and a request with MaxResults 3 sends limit=3.
            var parameters = new Dictionary<string, string> { ["limit"] = (request.MaxResults ?? this.MaxResults).ToString() };
            if (request.Near != null)
            {
                // Format writes "lat,lng" in invariant culture, so a culture with a comma decimal
                // separator cannot break the pair apart.
                parameters["at"] = HereClient.Format(request.Near);
            }
            // The request adds its own query parameters to the same dictionary that SendAsync
            // turns into the query string.
            request.AddQuery(parameters);
            return await HereClient.SendAsync<GeocodeResponse>(HttpMethod.Get, "geocode", this.KeyName, parameters, null, token)
                                   .ConfigureAwait(false);
        }

        /// <summary>
        /// Resolves the request and calls the callback before it returns; a thrown exception goes to the callback.
        /// </summary>
        public void Resolve(GeocodeRequest request, Action<IGeocodeResponse, Exception> callback, CancellationToken token)
        {
            IGeocodeResponse response;
            try
            {
                // HereClient stores failed HTTP calls inside the response rather than throwing, so
                // what reaches the catch is mostly a cancellation or an error raised while
                // building the query. GetResult rethrows the original exception, not an
                // AggregateException.
                response = ResolveAsync(request, token).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                callback(null, ex);
                return;
            }
            // This call sits outside the try, so an exception thrown by the callback itself is not
            // handed back to the same callback as a failed resolve.
            callback(response, null);
        }
    }

    /// <summary>
    /// Finds the addresses nearest a location, with the default API key
    /// </summary>
    public class ReverseGeocodeProvider
    {
        public static ReverseGeocodeProvider Instance { get; } = new ReverseGeocodeProvider();

        public async Task<IReverseGeocodeResponse> ResolveAsync(ReverseGeocodeRequest request, CancellationToken token)
        {
            var parameters = new Dictionary<string, string>
            {
                ["at"] = HereClient.Format(request.Location),
                ["limit"] = request.MaxResults.ToString()
            };
            if (request.Radius != null)
            {
                parameters["radius"] = request.Radius.ToString();
            }
            // No key name is passed here, so HereClient asks ApiKeys for the key of a null name.
            return await HereClient.SendAsync<GeocodeResponse>(HttpMethod.Get, "revgeocode", null, parameters, null, token)
                                   .ConfigureAwait(false);
        }
    }
}
