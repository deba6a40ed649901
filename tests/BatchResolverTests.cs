/*
 * Checks BatchResolver's free-text and structured address lookups, its reverse lookups of
 * locations, and its route distance and time. Each call runs through Sta.Run, on an STA thread
 * with no synchronization context. The constructor calls StandIn.Use before every test, so
 * HereSettings point at the local server and carry a key again, even after the location test
 * clears the key. Route results are compared with a spherical great-circle distance computed in
 * this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RaldaNo.GMap.Net;
using RaldaNo.HereMap.DataProvider;
using RaldaNo.HereMap.DataProvider.Topology;
using RaldaNo.TDMapCore;
using Xunit;

namespace RaldaNo.Tests
{
    public class BatchResolverTests
    {
        public BatchResolverTests()
        {
            StandIn.Use();
        }

        [Fact]
        public void FreeTextAddressesComeBackInInputOrder()
        {
            MapAddress[] found = null;
            // Starts as a non-null empty array, so the later Assert.Null proves that an empty
            // input list gives null, not an empty result.
            MapAddress[] none = new MapAddress[0];
            Sta.Run(() =>
            {
                // The unresolvable middle entry keeps its slot as null, so results line up index
                // by index with the input.
                found = BatchResolver.ResolveAddresses(new List<string> { "12 Smith Street Newtown", "zzz qqq", "9 Canal Way Marrickville" });
                none = BatchResolver.ResolveAddresses(new List<string>());
            });
            Assert.Equal(3, found.Length);
            Assert.Equal("12 Smith Street, Newtown NSW 2042, Australia", found[0].ToString());
            Assert.Null(found[1]);
            Assert.Equal("9 Canal Way, Marrickville NSW 2204, Australia", found[2].ToString());
            Assert.Null(none);
        }

        [Fact]
        public void StructuredAddressResolvesToItsCoordinates()
        {
            var address = new MapAddress(null, false)
            {
                StreetNumber = "40", Street = "Harbour Road", Suburb = "Glebe", State = "NSW", Postcode = "2037", Country = "Australia"
            };
            MapAddress[] found = null;
            // The structured input carries no coordinates of its own, so the asserted latitude and
            // longitude must come from the lookup.
            Sta.Run(() => found = BatchResolver.ResolveAddresses(new List<MapAddress> { address }));
            Assert.Equal(-33.8799, found[0].Latitude);
            Assert.Equal(151.1882, found[0].Longitude);
        }

        [Fact]
        public void LocationsResolveUnlessTheServiceRefuses()
        {
            var locations = new List<IMapLocation> { new MapLocation(-33.9131, 151.1589), new MapLocation(-37.7981, 144.9781) };
            var found = new Dictionary<IMapLocation, MapAddress>();
            Sta.Run(() => BatchResolver.ResolveLocations(locations, (location, address) => found[location] = address));
            Assert.Equal("9 Canal Way, Marrickville NSW 2204, Australia", found[locations[0]].ToString());
            Assert.Equal("2 Bell Street, Fitzroy VIC 3065, Australia", found[locations[1]].ToString());

            found.Clear();
            // With no API key the service refuses, and the callback is expected never to run, so
            // the dictionary stays empty instead of holding null addresses.
            HereSettings.DefaultApiKey = null;
            Sta.Run(() => BatchResolver.ResolveLocations(locations, (location, address) => found[location] = address));
            Assert.Empty(found);
        }

        [Fact]
        public void RouteDistanceAndTimeFollowTheWaypoints()
        {
            var points = new IMapLocation[] { new MapLocation(-33.897, 151.179), new MapLocation(-33.879, 151.186), new MapLocation(-33.911, 151.155) };
            RouteType two = null, three = null, single = new RouteType();
            Sta.Run(() =>
            {
                two = BatchResolver.CalculateDistance(points[0], points[1]);
                three = BatchResolver.CalculateDistance(points);
                single = BatchResolver.CalculateDistance(points[0]);
            });
            // Each leg gets one metre of slack; the first leg is roughly 2.1 km, so the expected
            // travel time is about round(2100 / 13.9) = 151.
            var first = GreatCircle(points[0], points[1]);
            Assert.InRange(two.Distance, first - 1, first + 1);
            Assert.Equal(Math.Round(first / 13.9), two.TravelTime);
            // Three waypoints give the sum of two legs, not the straight line from first to last.
            var whole = first + GreatCircle(points[1], points[2]);
            Assert.InRange(three.Distance, whole - 1, whole + 1);
            Assert.Equal(Math.Round(whole / 13.9), three.TravelTime);
            // A single waypoint gives no route, so the result is null even though the variable
            // started non-null.
            Assert.Null(single);
        }

        private static double GreatCircle(IMapLocation from, IMapLocation to)
        {
            var rad = Math.PI / 180;
            var cos = Math.Sin(from.Latitude * rad) * Math.Sin(to.Latitude * rad) +
                      Math.Cos(from.Latitude * rad) * Math.Cos(to.Latitude * rad) * Math.Cos((to.Longitude - from.Longitude) * rad);
            // Spherical law of cosines with a 6371000 metre radius, so distances come out in
            // metres.
            return 6371000 * Math.Acos(cos);
        }
    }
}
