using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using RaldaNo.TDMapCore;

namespace RaldaNo.HereMap.DataProvider.GeoCoder
{
    public interface IGeocodeResponse
    {
        HttpStatusCode StatusCode { get; }

        bool HasResponse { get; }

        Exception InnerException { get; }

        /// <summary>
        /// The addresses found, ranked score x 100: only those ranked at least minRank when minRank &gt;= 1,
        /// at most maxGuesses when maxGuesses &gt; 0, at the access point when useNavigationPosition and it has one.
        /// </summary>
        List<MapAddressMatch> GetAddressList(bool useNavigationPosition, int maxGuesses, int minRank);
    }

    public interface IReverseGeocodeResponse
    {
        HttpStatusCode StatusCode { get; }

        Exception InnerException { get; }

        /// <summary>
        /// The first address found, or null
        /// </summary>
        MapAddress GetAddress(bool useNavigationPosition);
    }

    /// <summary>
    /// The items that a geocoding or reverse geocoding request found
    /// </summary>
    public class GeocodeResponse : HereResponse, IGeocodeResponse, IReverseGeocodeResponse
    {
        private JArray m_Items;

        public bool HasResponse => m_Items != null;

        protected internal override void Read(string json)
        {
            m_Items = (JArray) JObject.Parse(json)["items"];
        }

        public List<MapAddressMatch> GetAddressList(bool useNavigationPosition, int maxGuesses, int minRank)
        {
            var list = (m_Items ?? new JArray()).Select(item => ToMatch(item, useNavigationPosition))
                                                .Where(match => minRank < 1 || match.Probability >= minRank);
            return (maxGuesses > 0 ? list.Take(maxGuesses) : list).ToList();
        }

        public MapAddress GetAddress(bool useNavigationPosition)
        {
            return GetAddressList(useNavigationPosition, 1, 0).FirstOrDefault();
        }

        private static MapAddressMatch ToMatch(JToken item, bool useNavigationPosition)
        {
            var address = item["address"];
            var position = useNavigationPosition && item["access"] is JObject ? item["access"] : item["position"];
            return new MapAddressMatch
            {
                StreetNumber = (string) address["housenumber"],
                Street = (string) address["street"],
                Suburb = (string) address["suburb"],
                State = (string) address["state"],
                Postcode = (string) address["postcode"],
                Country = (string) address["country"],
                Latitude = (double) position["lat"],
                Longitude = (double) position["lng"],
                Probability = (int) Math.Round((double) item["score"] * 100)
            };
        }
    }
}
