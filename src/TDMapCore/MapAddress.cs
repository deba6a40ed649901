using System.Linq;

namespace RaldaNo.TDMapCore
{
    /// <summary>
    /// A postal address; a resolved one carries its coordinates
    /// </summary>
    public class MapAddress : IMapAddress, IMapLocation
    {
        public MapAddress(IMapAddress source, bool withLocation)
        {
            Init(source, withLocation);
        }

        public string StreetNumber { get; set; }

        public string Street { get; set; }

        public string Suburb { get; set; }

        public string State { get; set; }

        public string Postcode { get; set; }

        public string Country { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>
        /// Copies the source's parts, and its coordinates when withLocation and the source has them;
        /// a null source gives a blank address.
        /// </summary>
        public void Init(IMapAddress source, bool withLocation)
        {
            this.StreetNumber = source?.StreetNumber;
            this.Street = source?.Street;
            this.Suburb = source?.Suburb;
            this.State = source?.State;
            this.Postcode = source?.Postcode;
            this.Country = source?.Country;
            if (withLocation && source is IMapLocation location)
            {
                this.Latitude = location.Latitude;
                this.Longitude = location.Longitude;
            }
        }

        /// <summary>
        /// One-line label, e.g. "12 Smith Street, Newtown NSW 2042, Australia"; empty parts are left out.
        /// </summary>
        public override string ToString()
        {
            return Join(", ", Join(" ", this.StreetNumber, this.Street), Join(" ", this.Suburb, this.State, this.Postcode), this.Country);
        }

        private static string Join(string separator, params string[] parts)
        {
            return string.Join(separator, parts.Where(part => !string.IsNullOrEmpty(part)));
        }
    }
}
