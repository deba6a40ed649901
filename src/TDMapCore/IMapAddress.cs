namespace RaldaNo.TDMapCore
{
    /// <summary>
    /// The parts of a postal address
    /// </summary>
    public interface IMapAddress
    {
        string StreetNumber { get; }

        string Street { get; }

        string Suburb { get; }

        string State { get; }

        string Postcode { get; }

        string Country { get; }
    }
}
