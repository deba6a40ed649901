namespace RaldaNo.GMap.Net.MapProviders
{
    /// <summary>
    /// Map data provider: says how the map is projected onto the screen
    /// </summary>
    public abstract class GMapProvider
    {
        public MercatorProjection Projection { get; } = new MercatorProjection();
    }

    /// <summary>
    /// A provider of the spherical (Web) Mercator map on 256-pixel tiles
    /// </summary>
    public class MercatorMapProvider : GMapProvider
    {
    }
}
