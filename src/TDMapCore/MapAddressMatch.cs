namespace RaldaNo.TDMapCore
{
    /// <summary>
    /// An address found for a request, with how well it matches (0-100)
    /// </summary>
    public class MapAddressMatch : MapAddress
    {
        public MapAddressMatch(IMapAddress source = null, bool withLocation = false) : base(source, withLocation)
        {
        }

        public int Probability { get; set; }
    }

    /// <summary>
    /// A copy of a match made for a task's output and guess list, so later changes to the match do not reach it
    /// </summary>
    public class MapAddressView : MapAddressMatch
    {
        public MapAddressView(MapAddressMatch match) : base(match, true)
        {
            this.Probability = match.Probability;
        }
    }
}
