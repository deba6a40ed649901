using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace RaldaNo.HereMap.DataProvider.Topology
{
    /// <summary>
    /// A route found: its length in metres and travel time in seconds
    /// </summary>
    public class RouteType
    {
        [JsonProperty("distance")]
        public double Distance { get; set; }

        [JsonProperty("duration")]
        public double TravelTime { get; set; }
    }

    /// <summary>
    /// The routes that a route request found
    /// </summary>
    public class RouteResponse
    {
        [JsonProperty("routes")]
        public List<RouteType> Routes { get; set; }

        public RouteType FirstRoute()
        {
            return this.Routes?.FirstOrDefault();
        }
    }
}
