using System.Linq;
using RaldaNo.TDMapCore;

namespace RaldaNo.HereMap.DataProvider.RouteCalculation
{
    /// <summary>
    /// A route through the waypoints in order, sent as a POST body; a null transport mode means car
    /// </summary>
    public class SimpleRoutePostRequest
    {
        public SimpleRoutePostRequest(IMapLocation[] wayPoints, string transportMode = null, int routes = 1)
        {
            this.WayPoints = wayPoints;
            this.TransportMode = transportMode ?? "car";
            this.Routes = routes;
        }

        public IMapLocation[] WayPoints { get; }

        public string TransportMode { get; }

        public int Routes { get; }

        internal object ToBody()
        {
            return new
            {
                waypoints = this.WayPoints.Select(point => new { lat = point.Latitude, lng = point.Longitude }),
                transportMode = this.TransportMode,
                routes = this.Routes
            };
        }
    }
}
