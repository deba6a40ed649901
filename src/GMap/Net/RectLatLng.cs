using System;

namespace RaldaNo.GMap.Net
{
    /// <summary>
    /// A rectangle on the map in degrees: the top-left corner with its width and height
    /// </summary>
    public class RectLatLng : IEquatable<RectLatLng>, ICloneable
    {
        public RectLatLng(double lat, double lng, double widthLng, double heightLat)
        {
            this.Lat = lat;
            this.Lng = lng;
            this.WidthLng = widthLng;
            this.HeightLat = heightLat;
        }

        /// <summary>
        /// Latitude of the top edge
        /// </summary>
        public double Lat { get; set; }

        /// <summary>
        /// Longitude of the left edge
        /// </summary>
        public double Lng { get; set; }

        public double WidthLng { get; set; }

        public double HeightLat { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public bool Equals(RectLatLng other)
        {
            return !ReferenceEquals(null, other) && this.Lat.Equals(other.Lat) && this.Lng.Equals(other.Lng) &&
                   this.WidthLng.Equals(other.WidthLng) && this.HeightLat.Equals(other.HeightLat);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as RectLatLng);
        }

        public override int GetHashCode()
        {
            return (this.Lat, this.Lng, this.WidthLng, this.HeightLat).GetHashCode();
        }

        public override string ToString()
        {
            return $"{{Lat={this.Lat}, Lng={this.Lng}, WidthLng={this.WidthLng}, HeightLat={this.HeightLat}}}";
        }
    }
}
