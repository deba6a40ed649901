/*
 * Converts between latitude and longitude and pixel positions on a square world map whose side
 * doubles with each zoom level; the two methods are inverses up to whole-pixel rounding.
 */
using System;

namespace RaldaNo.GMap.Net.MapProviders
{
    /// <summary>
    /// Spherical (Web) Mercator projection on 256-pixel tiles: at zoom z the world is 256 * 2^z pixels wide
    /// </summary>
    public class MercatorProjection
    {
        /// <summary>
        /// Latitudes are clamped to this well-known Web Mercator limit, where the world map becomes
        /// square and y reaches 0 or the map size.
        /// </summary>
        private const double MaxLatitude = 85.05112878;

        private static double MapSize(int zoom)
        {
            return 256.0 * Math.Pow(2, zoom);
        }

        public GPoint FromLatLngToPixel(PointLatLng point, int zoom)
        {
            var lat = Math.Max(-MaxLatitude, Math.Min(MaxLatitude, point.Lat));
            var lng = Math.Max(-180, Math.Min(180, point.Lng));
            var size = MapSize(zoom);
            var sinLat = Math.Sin(lat * Math.PI / 180);
            // Worked numbers at zoom 0, where the size is 256: longitude 0 gives x 128, and
            // latitude 0 gives a log of 0 and y 128, the centre.
            var x = (lng + 180) / 360 * size;
            var y = (0.5 - Math.Log((1 + sinLat) / (1 - sinLat)) / (4 * Math.PI)) * size;
            return new GPoint((long) Math.Round(x), (long) Math.Round(y));
        }

        public PointLatLng FromPixelToLatLng(GPoint point, int zoom)
        {
            var size = MapSize(zoom);
            var x = point.X / size - 0.5;
            var y = 0.5 - point.Y / size;
            // There is no clamping on the way back, so pixels outside 0 to the map size give
            // longitudes beyond ±180.
            return new PointLatLng(90 - 360 * Math.Atan(Math.Exp(-y * 2 * Math.PI)) / Math.PI, 360 * x);
        }
    }
}
