namespace RaldaNo.TDMapCore
{
    /// <summary>
    /// An area on the map between its left-top and right-bottom corners
    /// </summary>
    public class MapArea
    {
        public MapArea(double leftLongitude, double topLatitude, double rightLongitude, double bottomLatitude)
        {
            this.LeftTop = new MapLocation(topLatitude, leftLongitude);
            this.RightBottom = new MapLocation(bottomLatitude, rightLongitude);
        }

        public IMapLocation LeftTop { get; }

        public IMapLocation RightBottom { get; }
    }
}
