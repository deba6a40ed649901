namespace RaldaNo.TDMapCore
{
    /// <summary>
    /// A location on the map in degrees
    /// </summary>
    public interface IMapLocation
    {
        double Latitude { get; }

        double Longitude { get; }
    }
}
