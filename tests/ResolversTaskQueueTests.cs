/*
 * Exercises the geocoding pieces behind the resolver queue. ResolversTaskQueue runs ResolverTask
 * items and raises OnResolvingCompleted, and one test disposes the queue while a request hangs.
 * AddressMatch merges chosen parts of results into an original address, and GeocodeProvider
 * reports failures inside its response. Tests call StandIn.Use first to get a working base URL and
 * key before changing HereSettings themselves. Completion is awaited with a two-signal
 * CountdownEvent and a 20 second limit.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using RaldaNo.HereMap.DataProvider;
using RaldaNo.HereMap.DataProvider.GeoCoder;
using RaldaNo.HereMap.DataProvider.Queues;
using RaldaNo.TDMapCore;
using Xunit;

namespace RaldaNo.Tests
{
    public class ResolversTaskQueueTests
    {
        /// <summary>
        /// Builds an Australian address with no coordinates, used both as queue input and as the
        /// AddressMatch original.
        /// </summary>
        private static MapAddress Address(string number, string street, string suburb, string state, string postcode)
        {
            return new MapAddress(null, false)
            {
                StreetNumber = number, Street = street, Suburb = suburb, State = state, Postcode = postcode, Country = "Australia"
            };
        }

        [Fact]
        public void QueueCorrectsTheSuburbThroughTheFallbackAndLeavesUnknownAddressesEmpty()
        {
            StandIn.Use();
            var wrongSuburb = new ResolverTask(Address("12", "Smith Street", "Glebe", "NSW", "2042"));
            var unknown = new ResolverTask(Address("7", "Nowhere Road", "Faketown", "NSW", "2999"));
            var completed = new List<IResolverTask>();
            using (var done = new CountdownEvent(2))
            using (var queue = new ResolversTaskQueue(2))
            {
                // The list is locked in case two completions arrive at once; each completion
                // signals once, so Wait returns after both tasks finish.
                queue.OnResolvingCompleted += task =>
                {
                    lock (completed)
                    {
                        completed.Add(task);
                    }
                    done.Signal();
                };
                queue.EnqueueTask(wrongSuburb);
                queue.EnqueueTask(unknown);
                Assert.True(done.Wait(20000));
            }

            Assert.Equal(2, completed.Count);
            // The suburb does not match the postcode, so the expected single guess carries the
            // corrected suburb at probability 97, while OutputAddress takes that suburb at
            // probability 100.
            var guess = Assert.Single(wrongSuburb.GuessList);
            Assert.Equal("12 Smith Street, Newtown NSW 2042, Australia", guess.ToString());
            Assert.Equal(97, guess.Probability);
            Assert.Equal(-33.8969, guess.Latitude);
            Assert.Equal("Newtown", wrongSuburb.OutputAddress.Suburb);
            Assert.Equal(100, wrongSuburb.OutputAddress.Probability);
            // An address the service cannot find ends with no guesses and a null OutputAddress,
            // yet it still raised the completed event counted above.
            Assert.Empty(unknown.GuessList);
            Assert.Null(unknown.OutputAddress);
        }

        [Fact]
        public void WorkStillQueuedWhenDisposeTimesOutGoesOnToTheEnd()
        {
            StandIn.Use();
            // A listener that accepts connections but never replies, on a free loopback port,
            // holds the first request open.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            HereSettings.BaseUrl = $"http://127.0.0.1:{((IPEndPoint) silent.LocalEndpoint).Port}/";
            var slow = new ResolverTask(Address("12", "Smith Street", "Glebe", "NSW", "2042"));
            var next = new ResolverTask(Address("7", "Nowhere Road", "Faketown", "NSW", "2999"));
            var completed = new List<IResolverTask>();
            using (var done = new CountdownEvent(2))
            {
                // Not in a using block, because Dispose has to be called while the silent
                // connection is still held.
                var queue = new ResolversTaskQueue(1);
                queue.OnResolvingCompleted += task =>
                {
                    completed.Add(task);
                    done.Signal();
                };
                queue.EnqueueTask(slow);
                queue.EnqueueTask(next);
                using (var unanswered = silent.AcceptTcpClient())
                {
                    // Waits out its thirty seconds with both tasks unfinished
                    queue.Dispose();
                    // Restores the working base URL so that work carrying on after Dispose can
                    // succeed.
                    StandIn.Use();
                }
                silent.Stop();
                Assert.True(done.Wait(20000));
            }

            // Both tasks are expected to complete in enqueue order, with the first one still
            // resolved once the silent listener has gone.
            Assert.Equal(new[] { slow, next }, completed);
            Assert.Equal("Newtown", slow.OutputAddress.Suburb);
        }

        [Fact]
        public void AddressMatchTakesExactlyTheFlaggedPartsAndDropsWeakResults()
        {
            var original = Address("12", "Smith St", "Glebe", "QLD", "4000");
            var result = new MapAddressMatch(Address("14", "Smith Street", "Newtown", "NSW", "2042"))
            {
                Latitude = -33.9, Longitude = 151.2, Probability = 90
            };
            var weak = new MapAddressMatch(result) { Probability = 50 };

            // Original plus StreetFullname and Suburb with a minimum of 60 drops the
            // probability-50 result. The street name and suburb come from the probability-90
            // result, while the number, state and postcode stay from the original; probability and
            // latitude also come from the result.
            var match = new AddressMatch(original, EnumAddrPart.Original | EnumAddrPart.StreetFullname | EnumAddrPart.Suburb, 60);
            match.AddResult(weak);
            match.AddResult(result);
            var single = Assert.Single(match.GetResult());
            Assert.Equal("12 Smith Street, Newtown QLD 4000, Australia", single.ToString());
            Assert.Equal(90, single.Probability);
            Assert.Equal(-33.9, single.Latitude);

            // With StreetAll and FillPolygonNames at a minimum of 0, both results are kept and
            // ordered 90 then 50, though they were added the other way round. The expected text
            // takes number, street, state and postcode from the result and has no suburb.
            match = new AddressMatch(original, EnumAddrPart.StreetAll | EnumAddrPart.FillPolygonNames, 0);
            match.AddResult(weak);
            match.AddResult(result);
            var all = match.GetResult();
            Assert.Equal(new[] { 90, 50 }, all.Select(m => m.Probability));
            Assert.Equal("14 Smith Street, NSW 2042, Australia", all[0].ToString());
        }

        [Fact]
        public async Task ProviderErrorsComeBackInTheResponse()
        {
            StandIn.Use();
            var request = new StringGeocodeRequest("12 Smith Street Newtown");
            // A null key makes the provider answer Unauthorized, with the cause in InnerException
            // and no response, instead of throwing.
            HereSettings.DefaultApiKey = null;
            var refused = await GeocodeProvider.GetInstance("Tests").ResolveAsync(request, CancellationToken.None);
            Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
            Assert.NotNull(refused.InnerException);
            Assert.False(refused.HasResponse);

            HereSettings.DefaultApiKey = "test-key";
            // An unreachable base URL also comes back as a response, with a non-OK status and an
            // inner exception, rather than as an exception from the await.
            HereSettings.BaseUrl = "http://127.0.0.1:9/";
            var unreachable = await GeocodeProvider.GetInstance("Tests").ResolveAsync(request, CancellationToken.None);
            Assert.NotEqual(HttpStatusCode.OK, unreachable.StatusCode);
            Assert.NotNull(unreachable.InnerException);
        }
    }
}
