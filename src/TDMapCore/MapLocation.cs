/*
 * A mutable latitude and longitude pair in degrees, with a culture-independent text form.
 */
using System.Globalization;

namespace RaldaNo.TDMapCore
{
    public class MapLocation : IMapLocation
    {
        public MapLocation(double latitude, double longitude)
        {
            this.Latitude = latitude;
            this.Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public override string ToString()
        {
            // Invariant culture always gives "." as the decimal separator, e.g. "-33.87, 151.21".
            return string.Format(CultureInfo.InvariantCulture, "{0}, {1}", this.Latitude, this.Longitude);
        }
    }
}
