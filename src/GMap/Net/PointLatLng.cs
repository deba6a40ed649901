namespace RaldaNo.GMap.Net
{
    /// <summary>
    /// A point on the map in degrees
    /// </summary>
    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng)
        {
            this.Lat = lat;
            this.Lng = lng;
        }

        public double Lat { get; set; }

        public double Lng { get; set; }

        public override string ToString()
        {
            return $"{{Lat={this.Lat}, Lng={this.Lng}}}";
        }
    }
}
