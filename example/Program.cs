/*
 * Runs one job chosen by the first command-line argument on the remaining arguments and writes
 * what it gets back to the console. Items are parsed as free text, pipe-separated addresses,
 * "lat,lng" locations or "x,y" pixel points. They are then handed to BatchResolver, a
 * ResolversTaskQueue, a DrawTask or the pin edit dialog. A missing or unknown job prints the usage
 * text and returns 2. A finished job returns 0, and an item that does not parse throws out of
 * Main.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using log4net.Config;
using RaldaNo.GMap.Net;
using RaldaNo.GMap.Net.MapProviders;
using RaldaNo.HereMap.DataProvider;
using RaldaNo.HereMap.DataProvider.GeoCoder;
using RaldaNo.HereMap.DataProvider.Queues;
using RaldaNo.TDMapCore;

namespace RaldaNo.Example
{
    /// <summary>
    /// Does the calling map program's part: runs one job of the library on the items given and prints what it returns
    /// </summary>
    internal static class Program
    {
        private const string Usage = "Example.exe texts|addresses|locations|route|queue|draw ZOOM|pin ITEM...";

        /// <summary>
        /// The pin job shows a WinForms dialog, which needs the main thread to be a single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // Sets up log4net with its basic console configuration, so the library's log lines
            // appear beside the results.
            BasicConfigurator.Configure();
            // Every job needs at least one item; "draw" uses its first item as the zoom, and "pin"
            // its first as the location.
            if (args.Length < 2)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            var items = args.Skip(1).ToList();
            switch (args[0])
            {
                case "texts":
                    PrintAddresses(items, BatchResolver.ResolveAddresses(items));
                    break;
                case "addresses":
                    // The same lookup as "texts", but each item is first split into structured
                    // address fields by ParseAddress.
                    PrintAddresses(items, BatchResolver.ResolveAddresses(items.Select(ParseAddress).ToList()));
                    break;
                case "locations":
                    var locations = items.Select(ParseLocation).ToList<IMapLocation>();
                    var found = new Dictionary<IMapLocation, MapAddress>();
                    // Results come back through the callback rather than as an array, so they are
                    // keyed by the same location objects and printed afterwards in input order; a
                    // location never reported prints "not found".
                    BatchResolver.ResolveLocations(locations, (location, address) => found[location] = address);
                    foreach (var location in locations)
                    {
                        Console.WriteLine($"{location} => {(found.TryGetValue(location, out var address) ? address.ToString() : "not found")}");
                    }
                    break;
                case "route":
                    var route = BatchResolver.CalculateDistance(items.Select(ParseLocation).ToArray());
                    // Distance is printed in whole metres and TravelTime is taken as seconds, so a
                    // travel time of 3725 prints as 01:02:05.
                    Console.WriteLine(route == null ? "no route" : $"{route.Distance:0} m, {TimeSpan.FromSeconds(route.TravelTime)}");
                    break;
                case "queue":
                    RunQueue(items);
                    break;
                case "draw":
                    Draw(int.Parse(items[0]), items.Skip(1));
                    break;
                case "pin":
                    EditPin(items);
                    break;
                default:
                    Console.Error.WriteLine(Usage);
                    return 2;
            }
            return 0;
        }

        private static void PrintAddresses(List<string> items, MapAddress[] found)
        {
            for (var i = 0; i < items.Count; i++)
            {
                // A null array from the resolver prints every item as "not found"; otherwise the
                // array is read by the items' positions, as one result per item in the same order.
                Console.WriteLine($"{items[i]} => {Describe(found?[i])}");
            }
        }

        private static string Describe(MapAddress address)
        {
            return address == null ? "not found" : $"{address} ({new MapLocation(address.Latitude, address.Longitude)})";
        }

        /// <summary>
        /// number|street|suburb|state|postcode|country
        /// </summary>
        private static MapAddress ParseAddress(string text)
        {
            // Appending six empty strings means missing trailing fields become "" instead of
            // throwing: "12|King St" gives number 12, street King St and empty suburb, state,
            // postcode and country; fields past the sixth are ignored.
            var parts = text.Split('|').Concat(Enumerable.Repeat("", 6)).ToArray();
            return new MapAddress(null, false)
            {
                StreetNumber = parts[0], Street = parts[1], Suburb = parts[2], State = parts[3], Postcode = parts[4], Country = parts[5]
            };
        }

        /// <summary>
        /// lat,lng
        /// </summary>
        private static MapLocation ParseLocation(string text)
        {
            // Invariant culture makes the decimal point "." whatever the machine's locale, so
            // "-33.9,151.2" parses the same everywhere; text with fewer than two numbers throws.
            var values = text.Split(',').Select(value => double.Parse(value, CultureInfo.InvariantCulture)).ToArray();
            return new MapLocation(values[0], values[1]);
        }

        private static void RunQueue(List<string> items)
        {
            var printed = new object();
            // The countdown starts at the item count and is signalled once per completed task, so
            // Wait below returns only after every task has reported, before the queue is disposed.
            using (var done = new CountdownEvent(items.Count))
            using (var queue = new ResolversTaskQueue(2))
            {
                // Subscribed before any task is enqueued so that no completion can be missed.
                queue.OnResolvingCompleted += task =>
                {
                    // The lock keeps each task's result line and its guess lines together should
                    // completions be raised at the same time.
                    lock (printed)
                    {
                        Console.WriteLine($"{task.InputAddress} => {Describe(task.OutputAddress)}");
                        foreach (var guess in task.GuessList)
                        {
                            Console.WriteLine($"  guess {guess} ({guess.Probability})");
                        }
                    }
                    done.Signal();
                };
                foreach (var item in items)
                {
                    queue.EnqueueTask(new ResolverTask(ParseAddress(item)));
                }
                done.Wait();
            }
        }

        /// <summary>
        /// An 800x600 view centred on Newtown at the zoom given
        /// </summary>
        private static void Draw(int zoom, IEnumerable<string> points)
        {
            var provider = new MercatorMapProvider();
            // The view is 800x600 pixels, so its corners lie 400 pixels left and right and 300 up
            // and down from the centre pixel at this zoom.
            var centre = provider.Projection.FromLatLngToPixel(new PointLatLng(-33.8970, 151.1790), zoom);
            var leftTop = provider.Projection.FromPixelToLatLng(new GPoint(centre.X - 400, centre.Y - 300), zoom);
            var rightBottom = provider.Projection.FromPixelToLatLng(new GPoint(centre.X + 400, centre.Y + 300), zoom);
            // Width runs from the left to the right longitude, and height from the top latitude
            // down to the bottom one, which is positive because pixel y grows southwards.
            var mapRect = new RectLatLng(leftTop.Lat, leftTop.Lng, rightBottom.Lng - leftTop.Lng, leftTop.Lat - rightBottom.Lat);
            var task = new DrawTask(provider, mapRect, new Size(800, 600), zoom, new GPoint(0, 0), new GPoint(centre.X - 400, centre.Y - 300));
            foreach (var point in points)
            {
                var xy = point.Split(',').Select(int.Parse).ToArray();
                var location = task.ClientToMap(new Point(xy[0], xy[1]));
                var back = task.MapToClient(location);
                // Prints the client point, the map location ClientToMap gives for it and
                // MapToClient of that location, so the round trip can be compared with the input.
                Console.WriteLine($"{point} => {location} => {back.X},{back.Y}");
            }
        }

        private static void EditPin(List<string> items)
        {
            var location = ParseLocation(items[0]);
            // These static settings are made before GetInstance so that the dialog offers the two
            // pin types.
            TDMapPinEditForm.UseMapPinType = true;
            TDMapPinEditForm.MapPinTypeList = new TDList<IMapPinType>
            {
                new MapPinType { Id = 1, Description = "Depot" },
                new MapPinType { Id = 2, Description = "Client" }
            };
            // ElementAtOrDefault leaves the code or notes null when they are not given on the
            // command line.
            var pin = new MapPinView(new MapPin { Code = items.ElementAtOrDefault(1), Notes = items.ElementAtOrDefault(2) }, true)
            {
                Latitude = location.Latitude,
                Longitude = location.Longitude
            };
            using (var form = TDMapPinEditForm.GetInstance(new ReverseGeocodingMap()))
            {
                form.Pin = pin;
                var result = form.ShowDialog();
                // Line breaks in the notes are shown as " / " to keep the result on one console
                // line.
                Console.WriteLine($"{result}: code {pin.MapPin.Code}, notes {pin.MapPin.Notes?.Replace("\r\n", " / ")}, " +
                                  $"type {pin.MapPin.MapPinType?.Description ?? "none"}, temporary {form.IsTemporary}");
            }
        }

        /// <summary>
        /// The map control's part that the pin dialog asks for: the nearest address, from the reverse geocoder
        /// </summary>
        private class ReverseGeocodingMap : IBaseMapControl
        {
            public MapAddress GetAddress(double latitude, double longitude, int radius)
            {
                // Asks for one result within the radius and blocks on Result until the geocoder
                // answers.
                return ReverseGeocodeProvider.Instance.ResolveAsync(new ReverseGeocodeRequest(new MapLocation(latitude, longitude), 1, radius),
                                                                    CancellationToken.None)
                                             .Result.GetAddress(true);
            }
        }
    }
}
