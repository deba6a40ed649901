namespace RaldaNo.GMap.Net.MapObjects
{
    /// <summary>
    /// An object drawn on the map
    /// </summary>
    public interface IMapObject
    {
    }
}
