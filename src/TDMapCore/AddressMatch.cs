/*
 * AddressMatch collects the matches found for one original address through AddResult. GetResult
 * then drops those ranked below the minimum, sorts the rest best first and copies each into a new
 * MapAddressMatch that holds only the address parts the flags choose. Coordinates and probability
 * are always copied. When Original is set, the copy starts from the original address and the
 * chosen parts of the result overwrite it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RaldaNo.TDMapCore
{
    [Flags]
    public enum ResolvingParametersEnum
    {
        GT5CorrectSuburb = 1,
        FillPolygonName = 2,
        FillStreetPolygonNames = 4
    }

    /// <summary>
    /// The parts of an address that a match takes
    /// </summary>
    [Flags]
    public enum EnumAddrPart
    {
        Original = 1,
        StreetFullname = 2,
        StreetAll = 4,
        Suburb = 8,
        FillPolygonNames = 16
    }

    /// <summary>
    /// Builds ranked matches for an original address from the results found for it
    /// </summary>
    public class AddressMatch
    {
        private readonly IMapAddress m_Original;
        private readonly EnumAddrPart m_Parts;
        private readonly int m_MinRank;
        /// <summary>
        /// Results are kept in the order they were added. OrderByDescending is a stable sort, so
        /// results with equal probability keep that order.
        /// </summary>
        private readonly List<MapAddressMatch> m_Results = new List<MapAddressMatch>();

        public AddressMatch(IMapAddress original, EnumAddrPart parts, int minRank)
        {
            m_Original = original;
            m_Parts = parts;
            m_MinRank = minRank;
        }

        public void AddResult(MapAddressMatch result)
        {
            m_Results.Add(result);
        }

        /// <summary>
        /// One new match per result ranked at least minRank (every result when minRank &lt; 1), best first
        /// </summary>
        public List<MapAddressMatch> GetResult()
        {
            // E.g. results ranked 95, 70 and 85: minRank 80 gives 95 then 85, while minRank 0
            // gives 95, 85, 70.
            return m_Results.Where(result => m_MinRank < 1 || result.Probability >= m_MinRank)
                            .OrderByDescending(result => result.Probability)
                            .Select(Match)
                            .ToList();
        }

        private MapAddressMatch Match(MapAddressMatch result)
        {
            // With Original, the new match starts as a copy of the original's parts, without
            // coordinates since withLocation is false, and the steps below replace single parts.
            // Without it, every part that is not chosen stays null.
            var match = new MapAddressMatch(Has(EnumAddrPart.Original) ? m_Original : null)
            {
                Latitude = result.Latitude,
                Longitude = result.Longitude,
                Probability = result.Probability
            };
            // StreetAll takes the street name as well; StreetFullname alone takes the street
            // without its house number.
            if (Has(EnumAddrPart.StreetFullname) || Has(EnumAddrPart.StreetAll))
            {
                match.Street = result.Street;
            }
            if (Has(EnumAddrPart.StreetAll))
            {
                match.StreetNumber = result.StreetNumber;
            }
            if (Has(EnumAddrPart.Suburb))
            {
                match.Suburb = result.Suburb;
            }
            if (Has(EnumAddrPart.FillPolygonNames))
            {
                match.State = result.State;
                match.Postcode = result.Postcode;
                match.Country = result.Country;
            }
            return match;
        }

        private bool Has(EnumAddrPart part)
        {
            // Every bit of part must be set. E.g. parts = StreetFullname | Suburb = 10:
            // Has(Suburb) is 10 & 8 == 8, true, while Has(StreetAll) is 10 & 4 == 0, false.
            return (m_Parts & part) == part;
        }
    }
}
