/*
 * RouteProvider posts a SimpleRoutePostRequest as a JSON body to the "routes" path with the
 * default key, and RouteResult deserializes a successful body into a RouteResponse. After a failed
 * call Response stays null and InnerException is set, so callers check them before calling
 * FirstRoute.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RaldaNo.HereMap.DataProvider.RouteCalculation;
using RaldaNo.HereMap.DataProvider.Topology;

namespace RaldaNo.HereMap.DataProvider
{
    public class RouteResult : HereResponse
    {
        public RouteResponse Response { get; private set; }

        protected internal override void Read(string json)
        {
            this.Response = JsonConvert.DeserializeObject<RouteResponse>(json);
        }
    }

    /// <summary>
    /// Calculates routes with the default API key
    /// </summary>
    public class RouteProvider
    {
        public static RouteProvider Instance { get; } = new RouteProvider();

        public Task<RouteResult> GetRouteAsync(SimpleRoutePostRequest request, CancellationToken token)
        {
            // The parameter dictionary is empty because everything travels in the body; the query
            // holds only the apiKey.
            return HereClient.SendAsync<RouteResult>(HttpMethod.Post, "routes", null, new Dictionary<string, string>(), request.ToBody(), token);
        }
    }
}
