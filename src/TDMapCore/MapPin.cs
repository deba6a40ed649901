using System;

namespace RaldaNo.TDMapCore
{
    [Flags]
    public enum MapPinObjectState
    {
        Temporary = 1,
        Generale = 2,
        Permanent = 4
    }

    /// <summary>
    /// A kind of map pin
    /// </summary>
    public interface IMapPinType : IHasId
    {
        string Description { get; }
    }

    public class MapPinType : IMapPinType
    {
        public int? Id { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// What a map pin holds
    /// </summary>
    public class MapPin
    {
        public string Code { get; set; }

        public string Notes { get; set; }

        public int? RefMapPinType { get; set; }

        public IMapPinType MapPinType { get; set; }
    }

    /// <summary>
    /// A map pin where it stands on the map
    /// </summary>
    public interface IMapPinObject
    {
        double Latitude { get; set; }

        double Longitude { get; set; }

        MapPin MapPin { get; }

        MapPinObjectState State { get; }

        /// <summary>
        /// Tells whoever shows the pin that it changed
        /// </summary>
        void Refresh();
    }

    public class MapPinView : IMapPinObject
    {
        /// <summary>
        /// A null pin gives a blank one; a pin that is not temporary is permanent
        /// </summary>
        public MapPinView(MapPin mapPin, bool isTemporary)
        {
            this.MapPin = mapPin ?? new MapPin();
            this.State = isTemporary ? MapPinObjectState.Temporary : MapPinObjectState.Permanent;
        }

        public event EventHandler Refreshed;

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public MapPin MapPin { get; }

        public MapPinObjectState State { get; }

        public void Refresh()
        {
            Refreshed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The map control of the calling program
    /// </summary>
    public interface IBaseMapControl
    {
        /// <summary>
        /// The nearest address within radius metres, or null
        /// </summary>
        MapAddress GetAddress(double latitude, double longitude, int radius);
    }
}
