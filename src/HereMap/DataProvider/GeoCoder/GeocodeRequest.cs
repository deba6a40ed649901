using System.Collections.Generic;
using RaldaNo.TDMapCore;

namespace RaldaNo.HereMap.DataProvider.GeoCoder
{
    /// <summary>
    /// A geocoding request: what to look for, optionally near a point, with a limit that overrides the provider's
    /// </summary>
    public abstract class GeocodeRequest
    {
        protected GeocodeRequest(IMapLocation near, int? maxResults)
        {
            this.Near = near;
            this.MaxResults = maxResults;
        }

        public IMapLocation Near { get; }

        public int? MaxResults { get; }

        /// <summary>
        /// Adds the query's own parameters
        /// </summary>
        protected internal abstract void AddQuery(IDictionary<string, string> parameters);
    }

    /// <summary>
    /// Looks for a structured address
    /// </summary>
    public class AddressGeocodeRequest : GeocodeRequest
    {
        public AddressGeocodeRequest(IMapAddress address, IMapLocation near = null, int? maxResults = null) : base(near, maxResults)
        {
            this.Address = address;
        }

        public IMapAddress Address { get; }

        protected internal override void AddQuery(IDictionary<string, string> parameters)
        {
            Add(parameters, "housenumber", this.Address.StreetNumber);
            Add(parameters, "street", this.Address.Street);
            Add(parameters, "suburb", this.Address.Suburb);
            Add(parameters, "state", this.Address.State);
            Add(parameters, "postcode", this.Address.Postcode);
            Add(parameters, "country", this.Address.Country);
        }

        private static void Add(IDictionary<string, string> parameters, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                parameters[name] = value;
            }
        }
    }

    /// <summary>
    /// Looks for a free-text address
    /// </summary>
    public class StringGeocodeRequest : GeocodeRequest
    {
        public StringGeocodeRequest(string text, IMapLocation near = null, int? maxResults = null) : base(near, maxResults)
        {
            this.Text = text;
        }

        public string Text { get; }

        protected internal override void AddQuery(IDictionary<string, string> parameters)
        {
            parameters["q"] = this.Text ?? "";
        }
    }

    /// <summary>
    /// Looks for the addresses nearest a location, within radius metres when given
    /// </summary>
    public class ReverseGeocodeRequest
    {
        public ReverseGeocodeRequest(IMapLocation location, int maxResults, int? radius = null)
        {
            this.Location = location;
            this.MaxResults = maxResults;
            this.Radius = radius;
        }

        public IMapLocation Location { get; }

        public int MaxResults { get; }

        public int? Radius { get; }
    }
}
